// Stand-in plumbing: makes real COM objects (an IUnknown block with a vtable of managed delegates), so
// that Mono hands the service stand-in's objects to their callers as runtime callable wrappers.
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;

namespace PlaceEngineServiceLib
{
    static class ComStub
    {
        static readonly Guid IID_IUnknown = new Guid("00000000-0000-0000-C000-000000000046");
        const int E_NOINTERFACE = unchecked((int)0x80004002);

        delegate int QueryInterfaceFn(IntPtr self, ref Guid iid, out IntPtr obj);
        delegate int RefCountFn(IntPtr self);

        // Getters: HRESULT get_X([out, retval] ...).
        public delegate int OutPtr(IntPtr self, out IntPtr value);
        public delegate int OutInt(IntPtr self, out int value);
        public delegate int OutDouble(IntPtr self, out double value);
        public delegate int InPtr(IntPtr self, IntPtr value);
        public delegate int InInt(IntPtr self, int value);
        public delegate int PtrOutPtr(IntPtr self, IntPtr arg, out IntPtr value);
        public delegate int PtrPtrOutBool(IntPtr self, IntPtr arg1, IntPtr arg2, out short value);
        public delegate int NoArgs(IntPtr self);

        /// <summary>Delegates of each live object, kept from the collector until its last Release.</summary>
        static readonly Dictionary<IntPtr, Delegate[]> alive = new Dictionary<IntPtr, Delegate[]>();

        /// <summary>
        /// A new COM object with one reference, answering IUnknown and iid, whose vtable slots after
        /// IUnknown's three are the given methods in order.
        /// </summary>
        public static IntPtr Make(Guid iid, params Delegate[] methods)
        {
            int refs = 1;
            IntPtr obj = Marshal.AllocHGlobal(IntPtr.Size);
            IntPtr vtbl = Marshal.AllocHGlobal(IntPtr.Size * (3 + methods.Length));
            Delegate[] slots = new Delegate[3 + methods.Length];
            slots[0] = new QueryInterfaceFn((IntPtr self, ref Guid asked, out IntPtr result) => {
                if (asked == iid || asked == IID_IUnknown) {
                    refs++;
                    result = self;
                    return 0;
                }
                result = IntPtr.Zero;
                return E_NOINTERFACE;
            });
            slots[1] = new RefCountFn(self => ++refs);
            slots[2] = new RefCountFn(self => {
                if (--refs == 0) {
                    lock (alive) alive.Remove(self);
                    Marshal.FreeHGlobal(vtbl);
                    Marshal.FreeHGlobal(self);
                }
                return refs;
            });
            Array.Copy(methods, 0, slots, 3, methods.Length);
            for (int i = 0; i < slots.Length; i++) {
                Marshal.WriteIntPtr(vtbl, i * IntPtr.Size, Marshal.GetFunctionPointerForDelegate(slots[i]));
            }
            Marshal.WriteIntPtr(obj, vtbl);
            lock (alive) alive[obj] = slots;
            return obj;
        }

        [DllImport("__Internal")]
        static extern void mono_add_internal_call(string name, IntPtr method);

        delegate void NoOp();
        static readonly NoOp noOp = delegate { };

        /// <summary>
        /// Mono looks for the body of a type-library coclass's constructor among its internal calls,
        /// and prints a warning when there is none, before it makes the object through COM interop
        /// all the same: this gives it one that does nothing.
        /// </summary>
        public static void RegisterConstructor(Type coclass)
        {
            mono_add_internal_call(coclass.FullName + "::.ctor", Marshal.GetFunctionPointerForDelegate(noOp));
        }

        public static OutPtr Str(Func<string> get)
        {
            return (IntPtr self, out IntPtr value) => { value = Marshal.StringToBSTR(get()); return 0; };
        }
    }
}
