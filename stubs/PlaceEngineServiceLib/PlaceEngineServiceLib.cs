// Stand-in for the location service's COM type library (as a type-library import declares it): the
// interfaces and coclasses that the client (PlaceEngine) and the service settings program
// (PlaceEngineServicePref) call. Each coclass makes its object through ServiceStandIn, which does the
// service's work.
using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace Interop.PlaceEngineServiceLib
{
    public enum PROXY_MODE
    {
        PROXY_DIRECT = 0,
        PROXY_IE = 1,
        PROXY_MANUAL = 2,
    }
}

namespace PlaceEngineServiceLib
{
    [ComImport, Guid("3F1B5C10-6A2E-4C0D-9E51-0A7D2B6C4E01"), InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    public interface ComPEServiceFuncs
    {
        ComPERTagDetailInfo GetCurLanraVioDetailInfo();
    }

    [ComImport, Guid("3F1B5C10-6A2E-4C0D-9E51-0A7D2B6C4E02"), InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    public interface ComPERTagDetailInfo
    {
        /// <summary>0 when the scan found access points, -1 no Wi-Fi, -2 no access point.</summary>
        int Result { get; }
        string RTag { get; }
    }

    [ComImport, Guid("3F1B5C10-6A2E-4C0D-9E51-0A7D2B6C4E03"), InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    public interface ComPEGetLocation
    {
        [return: MarshalAs(UnmanagedType.VariantBool)]
        bool BeginAsync(string rtag, string lang);
        ComPELocInfo EndAsync();
        void AbortAsync();
    }

    [ComImport, Guid("3F1B5C10-6A2E-4C0D-9E51-0A7D2B6C4E04"), InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    public interface ComPELocInfo
    {
        double Lat { get; }
        double Lng { get; }
        int Range { get; }
        string GetOptionalInfoValue(string key);
    }

    [ComImport, Guid("3F1B5C10-6A2E-4C0D-9E51-0A7D2B6C4E05"), InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    public interface ComPEServicePref
    {
        string GPSComPort { get; set; }
        int GPSBaudRate { get; set; }
    }

    [ComImport, Guid("3F1B5C10-6A2E-4C0D-9E51-0A7D2B6C4E11"), ClassInterface(ClassInterfaceType.None)]
    public class ComPEServiceFuncsCoClass : ComPEServiceFuncs
    {
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
        public virtual extern ComPERTagDetailInfo GetCurLanraVioDetailInfo();
    }

    public class ComPEServiceFuncsClass : ComPEServiceFuncsCoClass
    {
        static ComPEServiceFuncsClass()
        {
            ComStub.RegisterConstructor(typeof(ComPEServiceFuncsCoClass));
            // An imported coclass would have COM create the object registered under the class
            // GUID. This stub instead registers a creation callback, so each new instance gets its
            // object from ServiceStandIn. The two Class types below do the same.
            ExtensibleClassFactory.RegisterObjectCreationCallback(aggregator => ServiceStandIn.NewServiceFuncs());
        }
    }

    [ComImport, Guid("3F1B5C10-6A2E-4C0D-9E51-0A7D2B6C4E13"), ClassInterface(ClassInterfaceType.None)]
    public class ComPEGetLocationCoClass : ComPEGetLocation
    {
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
        [return: MarshalAs(UnmanagedType.VariantBool)]
        public virtual extern bool BeginAsync(string rtag, string lang);
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
        public virtual extern ComPELocInfo EndAsync();
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
        public virtual extern void AbortAsync();
    }

    public class ComPEGetLocationClass : ComPEGetLocationCoClass
    {
        static ComPEGetLocationClass()
        {
            ComStub.RegisterConstructor(typeof(ComPEGetLocationCoClass));
            ExtensibleClassFactory.RegisterObjectCreationCallback(aggregator => ServiceStandIn.NewGetLocation());
        }
    }

    [ComImport, Guid("3F1B5C10-6A2E-4C0D-9E51-0A7D2B6C4E15"), ClassInterface(ClassInterfaceType.None)]
    public class ComPEServicePrefCoClass : ComPEServicePref
    {
        public virtual extern string GPSComPort {
            [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)] get;
            [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)] set;
        }
        public virtual extern int GPSBaudRate {
            [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)] get;
            [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)] set;
        }
    }

    public class ComPEServicePrefClass : ComPEServicePrefCoClass
    {
        static ComPEServicePrefClass()
        {
            ComStub.RegisterConstructor(typeof(ComPEServicePrefCoClass));
            ExtensibleClassFactory.RegisterObjectCreationCallback(aggregator => ServiceStandIn.NewServicePref());
        }
    }
}
