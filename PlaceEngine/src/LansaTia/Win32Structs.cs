using System;
using System.Runtime.InteropServices;

namespace LansaTia
{
    /// <summary>
    /// Fields follow the native CRYPT_KEY_PROV_INFO order. Both strings marshal as UTF-16 pointers,
    /// so the struct is not blittable.
    /// </summary>
    [StructLayout(LayoutKind.Sequential)]
	public struct CRYPT_KEY_PROV_INFO 
	{
        [MarshalAs(UnmanagedType.LPWStr)]
		public String pwszContainerName; // var cast to WCHAR*
        [MarshalAs(UnmanagedType.LPWStr)]
		public String pwszProvName; // var cast to WCHAR*
		public UInt32 dwProvType;
		public UInt32 dwFlags;
		public UInt32 cProvParam;
		public IntPtr rgProvParam; // default {0,0}: CRYPT_KEY_PROV_PARAM that contains pbData; Data Type PCRYPT_KEY_PROV_PARAM // rgProvParam.cbData, rgProvParam.pbData
		public UInt32 dwKeySpec;
	};
    
	[StructLayout(LayoutKind.Sequential)]
	public struct CERT_NAME_BLOB 
	{
		/// <summary>
		/// Byte count of the buffer at pbData.
		/// </summary>
		public Int32 cbData; // size/length
		public IntPtr pbData; // Data
	};
}
