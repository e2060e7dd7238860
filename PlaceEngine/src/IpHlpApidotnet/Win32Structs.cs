/*
 * Declares table-class enums and row, table and statistics structs for TCP and UDP connection
 * data. The row structs hold managed values, an IPEndPoint per endpoint and strings for state and
 * process name, so they carry decoded rows rather than the native byte layout. Each table struct
 * pairs a count with an array of rows.
 */
using System;
using System.Runtime.InteropServices;
using System.Net;

namespace IpHlpApidotnet
{
	# region APIs Enumerators

	/// <summary>
	/// Members take the numbers 0 to 8 from their order, so inserting or reordering members changes
	/// the value each name stands for.
	/// </summary>
	public enum TCP_TABLE_CLASS: int 
	{
		TCP_TABLE_BASIC_LISTENER,
		TCP_TABLE_BASIC_CONNECTIONS,
		TCP_TABLE_BASIC_ALL,
		TCP_TABLE_OWNER_PID_LISTENER,
		TCP_TABLE_OWNER_PID_CONNECTIONS,
		TCP_TABLE_OWNER_PID_ALL,
		TCP_TABLE_OWNER_MODULE_LISTENER,
		TCP_TABLE_OWNER_MODULE_CONNECTIONS,
		TCP_TABLE_OWNER_MODULE_ALL
	}

	/// <summary>
	/// Numbered 0 to 2 by declaration order.
	/// </summary>
	public enum UDP_TABLE_CLASS: int
	{
		UDP_TABLE_BASIC,
		UDP_TABLE_OWNER_PID,
		UDP_TABLE_OWNER_MODULE
	}
	#endregion

	#region APIs IP Helper Structures

	[StructLayout(LayoutKind.Sequential)]
		public struct MIB_TCPROW_OWNER_PID
		{
			/// <summary>
			/// dwState holds a number and State a string; nothing here keeps the two in step.
			/// </summary>
			public int dwState;
			public IPEndPoint Local;
			public IPEndPoint Remote;
			public int dwOwningPid;
			public string State;
			public string ProcessName;
		}

	[StructLayout(LayoutKind.Sequential)]
		public struct MIB_TCPROW
		{
			/// <summary>
			/// StrgState is a text field beside the numeric iState, and the two are set
			/// independently.
			/// </summary>
			public string StrgState;
			public int iState;
			public IPEndPoint Local;
			public IPEndPoint Remote;
		}

	[StructLayout(LayoutKind.Sequential)]
		public struct MIB_TCPROW_OWNER_MODULE
		{
			/// <summary>
			/// This is only a size constant; OwningModuleInfo is declared without a fixed length,
			/// so its array length is whatever the code building a row gives it.
			/// </summary>
			public const int TCPIP_OWNING_MODULE_SIZE = 16;

			public uint dwState;
			public IPEndPoint Local;			
			public IPEndPoint Remote;
			public uint dwOwningPid;
			public uint liCreateTimestamp;
			public ulong[] OwningModuleInfo;
		}

	[StructLayout(LayoutKind.Sequential)]
		public struct MIB_TCPTABLE_OWNER_PID
		{
			/// <summary>
			/// Nothing here ties dwNumEntries to table.Length; code reading a table has to keep
			/// them consistent itself.
			/// </summary>
			public int dwNumEntries;
			public MIB_TCPROW_OWNER_PID[] table;
		}

	[StructLayout(LayoutKind.Sequential)]
		public struct MIB_TCPTABLE
		{
			public int dwNumEntries;
			public MIB_TCPROW[] table;
		}

	[StructLayout(LayoutKind.Sequential)]
		public struct MIB_TCPTABLE_OWNER_MODULE
		{
			public uint dwNumEntries;
			public MIB_TCPROW_OWNER_MODULE[] table;
		}

	[StructLayout(LayoutKind.Sequential)]
		public struct MIB_UDPROW_OWNER_PID
		{
			public IPEndPoint Local;
			public int dwOwningPid;
			public string ProcessName;
		}

	[StructLayout(LayoutKind.Sequential)]
		public struct MIB_UDPROW
		{
			public IPEndPoint Local;
		}

	[StructLayout(LayoutKind.Sequential)]
		public struct MIB_UDPROW_OWNER_MODULE
		{
			public IPEndPoint Local;
			public uint dwOwningPid;
			public Int64 liCreateTimestamp;
			public UInt64[] OwningModuleInfo;
		}

	[StructLayout(LayoutKind.Sequential)]
		public struct MIB_UDPTABLE_OWNER_PID
		{
			public int dwNumEntries;
			public MIB_UDPROW_OWNER_PID[] table;
		}

	[StructLayout(LayoutKind.Sequential)]
		public struct MIB_UDPTABLE
		{
			public int dwNumEntries;
			public MIB_UDPROW[] table;
		}

	[StructLayout(LayoutKind.Sequential)]
		public struct _MIB_UDPTABLE_OWNER_MODULE
		{
			public uint dwNumEntries;
			public MIB_UDPROW_OWNER_MODULE[] table;
		}

	[StructLayout(LayoutKind.Sequential)]
		public struct MIB_TCPSTATS
		{
			public int dwRtoAlgorithm;
			public int dwRtoMin;
			public int dwRtoMax;
			public int dwMaxConn;
			public int dwActiveOpens;
			public int dwPassiveOpens;
			public int dwAttemptFails;
			public int dwEstabResets;
			public int dwCurrEstab;
			public int dwInSegs;
			public int dwOutSegs;
			public int dwRetransSegs;
			public int dwInErrs;
			public int dwOutRsts;
			public int dwNumConns;
		}

	[StructLayout(LayoutKind.Sequential)]
		public struct MIB_UDPSTATS
		{
			public int dwInDatagrams;
			public int dwNoPorts;
			public int dwInErrors;
			public int dwOutDatagrams;
			public int dwNumAddrs;
		}

	/// <summary>
	/// An extended row holds the state in text and numeric form, both endpoints, and the owning
	/// process id and name.
	/// </summary>
	[StructLayout(LayoutKind.Sequential)]
		public struct MIB_EXTCPROW
		{
			public string StrgState;
			public int iState;
			public IPEndPoint Local;
			public IPEndPoint Remote;
			public int dwProcessId;
			public string ProcessName;
		}

	[StructLayout(LayoutKind.Sequential)]
		public struct MIB_EXTCPTABLE
		{
			public int dwNumEntries;
			public MIB_EXTCPROW[] table;
		}

	[StructLayout(LayoutKind.Sequential)]
		public struct MIB_EXUDPROW
		{
			public IPEndPoint Local;
			public int dwProcessId;
			public string ProcessName;
		}

	[StructLayout(LayoutKind.Sequential)]
		public struct MIB_EXUDPTABLE
		{
			public int dwNumEntries;
			public MIB_EXUDPROW[] table;
		}
	#endregion
}
