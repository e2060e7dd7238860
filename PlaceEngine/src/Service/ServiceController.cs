/*
 * Controls and inspects the Windows service named by PLACEENGINESERVICE on this machine. Start,
 * Stop and GetState each open a fresh System.ServiceProcess.ServiceController, act on the current
 * status and close it. The class keeps no state between calls, and IsRunning builds on GetState.
 * GetConfig goes through advapi32 directly instead: it opens the service control manager, then the
 * service, calls QueryServiceConfig twice to size and then fill a buffer, and maps the start type
 * onto Config. Query failures in GetState and GetConfig are logged and become Stopped or Disable
 * rather than exceptions.
 */
using System;
using System.Runtime.InteropServices;

namespace PlaceEngine.Service
{
	/// <summary>
	/// Windowsサービスを制御するクラス
	/// </summary>
	public class ServiceController
    {
        private const string PLACEENGINESERVICE = "PlaceEngineService";

        /// Return Type: SC_HANDLE->SC_HANDLE__*
        ///lpMachineName: LPCTSTR->TCHAR*
        ///lpDatabaseName: LPCTSTR->TCHAR*
        ///dwDesiredAccess: DWORD->unsigned int
        [DllImport("advapi32.dll", EntryPoint = "OpenSCManager", CharSet = CharSet.Auto, SetLastError = true)]
        private static extern System.IntPtr OpenSCManager([MarshalAs(UnmanagedType.LPTStr)] string machineName, [MarshalAs(UnmanagedType.LPTStr)] string databaseName, UInt32 desiredAccess);

        /// Return Type: SC_HANDLE->SC_HANDLE__*
        ///hSCManager: SC_HANDLE->SC_HANDLE__*
        ///lpServiceName: LPCTSTR->TCHAR*
        ///dwDesiredAccess: DWORD->unsigned int
        [DllImport("advapi32.dll", EntryPoint = "OpenService", CharSet = CharSet.Auto, SetLastError = true)]
        private static extern System.IntPtr OpenService(System.IntPtr scManager, [MarshalAs(UnmanagedType.LPTStr)] string serviceName, int desiredAccess);

        /// Return Type: BOOL->int
        ///hService: SC_HANDLE->SC_HANDLE__*
        ///lpServiceConfig: LPQUERY_SERVICE_CONFIG->_QUERY_SERVICE_CONFIG*
        ///cbBufSize: DWORD->unsigned int
        ///pcbBytesNeeded: LPDWORD->DWORD*
        [DllImport("advapi32.dll", EntryPoint = "QueryServiceConfig", CharSet = CharSet.Auto, SetLastError = true)]
        private static extern int QueryServiceConfig(System.IntPtr service, System.IntPtr queryServiceConfig, int bufferSize, ref int bytesNeeded);

        /// <summary>
        /// Releases handles from both OpenSCManager and OpenService; GetConfig calls it once for
        /// each handle it managed to open.
        /// </summary>
        [DllImport("advapi32.dll", EntryPoint = "CloseServiceHandle", SetLastError = true)]
        private static extern int CloseServiceHandle(System.IntPtr scObject);
        
        /// <summary>
        /// Mirrors the fixed part of QUERY_SERVICE_CONFIG field by field in declaration order,
        /// which PtrToStructure relies on; GetConfig reads only startType.
        /// </summary>
        private struct QueryServiceConfigStruct
        {
            public int serviceType;
            public int startType;
            public int errorControl;
            public IntPtr binaryPathName;
            public IntPtr loadOrderGroup;
            public int tagID;
            public IntPtr dependencies;
            public IntPtr startName;
            public IntPtr displayName;
        }


        /// <summary>
        /// Raw start-type values that GetConfig compares against startType; callers only ever see
        /// them through the Config mapping.
        /// </summary>
        private const int SERVICE_BOOT_START = 0x00000000;
        private const int SERVICE_SYSTEM_START = 0x00000001;
        private const int SERVICE_AUTO_START = 0x00000002;
        private const int SERVICE_DEMAND_START = 0x00000003;
        private const int SERVICE_DISABLED = 0x00000004;


        /// <summary>
        /// Of these, only GENERIC_READ is passed, as the access GetConfig requests from the service
        /// control manager.
        /// </summary>
        private enum SCManagerAccess : uint
        {
            GENERIC_READ = 0x80000000,
            GENERIC_WRITE = 1073741824,
            GENERIC_EXECUTE = 536870912,
            GENERIC_ALL = 268435456,
        }

        private enum ServiceAccess
        {
            QUERY_CONFIG = 0x0001,
            CHANGE_CONFIG = 0x0002
        }

		/// <summary>
		/// 状態
		/// </summary>
        public enum State
        {
            Running,
            Stopped,
            Paused
        };

		/// <summary>
		/// システム設定
		/// </summary>
        public enum Config
        {
            Auto,
            Manual,
            Disable
        };

		/// <summary>
		/// コンストラクタ
		/// </summary>
        public ServiceController()
        {
        }

		/// <summary>
		/// サービスを開始
		/// </summary>
        public void Start()
        {
            System.ServiceProcess.ServiceController sc;
            sc = new System.ServiceProcess.ServiceController(PLACEENGINESERVICE);
            // Start is skipped while the service is running or starting. Exceptions from Status,
            // Start or Stop reach the caller, unlike in GetState; sc is closed either way.
            try
            {
                if (sc.Status != System.ServiceProcess.ServiceControllerStatus.Running &&
                    sc.Status != System.ServiceProcess.ServiceControllerStatus.StartPending)
                {
                    sc.Start();
                }
            }
            finally
            {
                sc.Close();
            }
        }

		/// <summary>
		/// サービスを止める
		/// </summary>
        public void Stop()
        {
            System.ServiceProcess.ServiceController sc;
            sc = new System.ServiceProcess.ServiceController(PLACEENGINESERVICE);
            try
            {
                // Stop is sent only when the service is neither stopped nor stopping; as in Start,
                // exceptions reach the caller and sc is closed in the finally block.
                if (sc.Status != System.ServiceProcess.ServiceControllerStatus.Stopped &&
                    sc.Status != System.ServiceProcess.ServiceControllerStatus.StopPending)
                {
                    sc.Stop();
                }
            }
            finally
            {
                sc.Close();
            }
        }

		/// <summary>
		/// サービスの状態を返す
		/// </summary>
        public State GetState()
        {
            // Stopped is the fallback, returned both when the status says so and when reading it
            // throws, for example because the service is not installed, so callers cannot tell the
            // two apart.
            State state = State.Stopped;
            try
            {
                System.ServiceProcess.ServiceController sc;
                sc = new System.ServiceProcess.ServiceController(PLACEENGINESERVICE);
                // Pending states count as the state being entered: StartPending reads as Running
                // and PausePending as Paused, while StopPending and ContinuePending fall to the
                // default and read as Stopped.
                switch (sc.Status)
                {
                    case System.ServiceProcess.ServiceControllerStatus.StartPending:
                    case System.ServiceProcess.ServiceControllerStatus.Running:
                        state = State.Running;
                        break;
                    case System.ServiceProcess.ServiceControllerStatus.PausePending:
                    case System.ServiceProcess.ServiceControllerStatus.Paused:
                        state = State.Paused;
                        break;
                    case System.ServiceProcess.ServiceControllerStatus.Stopped:
                    default:
                        state = State.Stopped;
                        break;
                }
                Debug.Trace("ServiceController. sc.Status=" + sc.Status);
                sc.Close();
            }
            catch (Exception e)
            {
                Debug.Error("error. ServcieController.", e);
            }
            Debug.Trace("ServiceController.GetState=" + state);
            return state;
        }

		/// <summary>
		/// サービスが動いているかどうか
		/// </summary>
        public bool IsRunning()
        {
            // True for Running and StartPending, false for everything else, including a failed
            // status query.
            if (GetState() == State.Running)
            {
                return true;
            }
            return false;
        }

		/// <summary>
		/// サービスの設定を返す
		/// </summary>
        public Config GetConfig()
        {
            // Disable is the result whenever any step below fails, since the catch only logs and
            // execution falls through to the final return.
            Config cfg = Config.Disable;
            // The handles and the buffer are released in the finally block, on every path.
            System.IntPtr scmHandle = IntPtr.Zero;
            System.IntPtr svcHandle = IntPtr.Zero;
            IntPtr queryServiceConfigPtr = IntPtr.Zero;
            try
            {
                // Null machine and database names open the local machine's active service
                // database, here with read access.
                scmHandle = OpenSCManager(null, null, (uint)SCManagerAccess.GENERIC_READ);
                if (scmHandle == IntPtr.Zero)
                {
                    Debug.Error("error. OpenSCManager = " + scmHandle);
                    Debug.Error("LastError=" + Marshal.GetLastWin32Error());
                    throw new System.ComponentModel.Win32Exception();
                }
                // Query-config access is all that QueryServiceConfig needs on the service handle.
                svcHandle = OpenService(scmHandle, PLACEENGINESERVICE, (int)ServiceAccess.QUERY_CONFIG);
                if (svcHandle == IntPtr.Zero)
                {
                    Debug.Error("error. OpenService = " + svcHandle);
                    Debug.Error("LastError=" + Marshal.GetLastWin32Error());
                    throw new System.ComponentModel.Win32Exception();
                }

                int bufSize = 5; // 最低5byte必要
                QueryServiceConfigStruct queryServiceConfig = new QueryServiceConfigStruct();

                // The first call passes a zero-size buffer so that it fails and reports the size
                // needed through bufSize.
                queryServiceConfigPtr = Marshal.AllocCoTaskMem(0);
                int ret = QueryServiceConfig(svcHandle, queryServiceConfigPtr, 0, ref bufSize);
                // A failing first call is expected here and counts as an error only when no size
                // came back; a reported 300, for example, leads to a 300-byte buffer below.
                if (ret == 0 && bufSize == 0)
                {
                    Debug.Error("error. QueryServiceConfig 1");
                    Debug.Error("LastError=" + Marshal.GetLastWin32Error());
                    throw new System.ComponentModel.Win32Exception();
                }
                // The second call fills the fixed struct and the strings it points to, all within
                // this one block, which takes the zero-size one's place.
                Marshal.FreeCoTaskMem(queryServiceConfigPtr);
                // Clearing the pointer before reallocating keeps the finally block from freeing
                // the old block a second time if AllocCoTaskMem throws.
                queryServiceConfigPtr = IntPtr.Zero;
                queryServiceConfigPtr = Marshal.AllocCoTaskMem(bufSize);
                // bufSize serves both as the size of the buffer passed in and, by reference, as
                // the size the function reports.
                ret = QueryServiceConfig(svcHandle, queryServiceConfigPtr, bufSize, ref bufSize);
                if (ret == 0)
                {
                    Debug.Error("error. QueryServiceConfig 2");
                    Debug.Error("LastError=" + Marshal.GetLastWin32Error());
                    throw new System.ComponentModel.Win32Exception();
                }
                // 構造体に変換
                queryServiceConfig =
                    (QueryServiceConfigStruct)Marshal.PtrToStructure(queryServiceConfigPtr, typeof(QueryServiceConfigStruct));
                // Boot and automatic start count as Auto, system and on-demand start as Manual,
                // and disabled or any unknown value as Disable.
                switch (queryServiceConfig.startType)
                {
                    case SERVICE_BOOT_START:
                    case SERVICE_AUTO_START:
                        cfg = Config.Auto;
                        break;
                    case SERVICE_SYSTEM_START:
                    case SERVICE_DEMAND_START:
                        cfg = Config.Manual;
                        break;
                    case SERVICE_DISABLED:
                    default:
                        cfg = Config.Disable;
                        break;
                }

                // The string pointers in queryServiceConfig point into the block, so they must
                // not be read after the finally block frees it.
                Debug.Trace("ServiceController.GetConfig=" + cfg);
                // Returning here still runs the finally block, which frees the buffer and closes
                // both handles before the caller receives cfg.
                return cfg;
            }
            catch (Exception e)
            {
                // Failures are logged at trace level, not as errors, and are not rethrown.
                Debug.Trace("error. ServiceController.GetConfig.", e);
            }
            finally
            {
                // FreeCoTaskMem accepts IntPtr.Zero, so this runs whether or not a buffer was
                // allocated; the service handle is closed before the manager handle it was opened
                // from.
                Marshal.FreeCoTaskMem(queryServiceConfigPtr);
                if (svcHandle != IntPtr.Zero)
                {
                    CloseServiceHandle(svcHandle);
                }
                if (scmHandle != IntPtr.Zero)
                {
                    CloseServiceHandle(scmHandle);
                }
            }
            // Reached only through the catch block, so cfg still holds Disable for any failing
            // call above.
            Debug.Trace("ServiceController.GetConfig=" + cfg);
            return cfg;
        }
    }
}
