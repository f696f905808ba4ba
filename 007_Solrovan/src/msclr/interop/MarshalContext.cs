/*
 * Manages unmanaged memory created while marshalling strings. marshal_context keeps a list of
 * nodes and, when disposed, disposes each node that implements IDisposable. NativeAnsiString and
 * NativeUnicodeString each own one native buffer and free it either in Dispose or in their
 * finalizer. Dispose suppresses the finalizer, so a disposed object does not free its buffer a
 * second time through finalization.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using Solrovan;

namespace msclr.interop {
    class context_node_base {
        public context_node_base() {
        }

        public static bool _Needs_Context = true;
    }

    class marshal_context : IDisposable {
        /// <summary>
        /// Nodes are disposed in list order, and entries that are not IDisposable are skipped.
        /// </summary>
        internal readonly LinkedList<object> _clean_up_list = new LinkedList<object>();

        public marshal_context() {
        }

        /// <summary>
        /// The list is not cleared, so a second Dispose call visits the same nodes again.
        /// </summary>
        private void DisposeNodes() {
            foreach(object node in _clean_up_list) {
                IDisposable disposable = node as IDisposable;
                if(disposable != null) {
                    disposable.Dispose();
                }
            }
        }

        /// <summary>
        /// No finalizer calls this with false, so the nodes are disposed only through an explicit
        /// Dispose.
        /// </summary>
        protected virtual void Dispose(bool disposing) {
            if(disposing) {
                DisposeNodes();
            }
        }

        public void Dispose() {
            Dispose(true);
            GC.SuppressFinalize(this);
        }
    }

    unsafe class NativeAnsiString : context_node_base, IDisposable {
        private sbyte* _ptr;

        private void DestroyInstance() {
            FinalizeInstance();
        }

        /// <summary>
        /// Both dispose paths free the buffer through NativeApp.DeleteArray.
        /// </summary>
        private void FinalizeInstance() {
            NativeApp.DeleteArray(_ptr);
        }

        [System.Runtime.ExceptionServices.HandleProcessCorruptedStateExceptions]
        protected virtual void Dispose(bool disposing) {
            if(disposing) {
                DestroyInstance();
            }
            else {
                FinalizeInstance();
            }
        }

        public void Dispose() {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        ~NativeAnsiString() {
            Dispose(false);
        }
    }

    unsafe class NativeUnicodeString : context_node_base, IDisposable {
        private IntPtr _ip;

        /// <summary>
        /// StringToHGlobalUni copies the string into a null-terminated UTF-16 block in unmanaged
        /// memory, and that pointer is written into the caller's slot. The pointer becomes invalid
        /// once this object is disposed or finalized. A null string yields IntPtr.Zero, which the
        /// free step skips.
        /// </summary>
        public NativeUnicodeString(char** _to_object, string _from_object) {
            _ip = Marshal.StringToHGlobalUni(_from_object);
            *_to_object = (char*)_ip.ToPointer();
        }

        private void DestroyInstance() {
            FinalizeInstance();
        }

        private void FinalizeInstance() {
            if(_ip != IntPtr.Zero) {
                Marshal.FreeHGlobal(_ip);
            }
        }

        [System.Runtime.ExceptionServices.HandleProcessCorruptedStateExceptions]
        protected virtual void Dispose(bool disposing) {
            if(disposing) {
                DestroyInstance();
            }
            else {
                FinalizeInstance();
            }
        }

        public void Dispose() {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        ~NativeUnicodeString() {
            Dispose(false);
        }
    }
}
