using System;
using Solrovan;using System.Linq;
using System.Windows.Forms;
using System.Runtime.InteropServices;

namespace Solrovan.Unisex
{    
    public static class WindowRelator
    {
        [DllImport("user32.dll")]
        static extern IntPtr SetParent(IntPtr child, IntPtr newParent);

        /// <summary>
        /// A Control parent uses WinForms parenting; a boxed Int32 is treated as a native window
        /// handle; any other type is ignored. A null parent throws at GetType.
        /// </summary>
        public static void SetParent(System.Windows.Forms.Control window,object parent)
        {
            if (parent is System.Windows.Forms.Control)
            {
                window.Parent = parent as System.Windows.Forms.Control; return;
            }
            else if (parent.GetType() == typeof(System.Int32))
            {
                IntPtr hwnd = (IntPtr)((Int32)parent);
                // A handle of a WinForms window of this process is parented the WinForms way,
                // which also works where user32 is absent (Mono on Linux).
                Control host = Control.FromHandle(hwnd);
                if (host != null) { window.Parent = host; return; }
                // Native reparenting; WinForms is not told, so window.Parent stays unchanged.
                SetParent(window.Handle, hwnd);
            }
        }

    } // end of class WindowRelator
}  // end of namespace Unisex
