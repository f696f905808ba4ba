using System;
using System.Windows.Forms;

namespace MediaPlanner
{
    /// <summary>
    /// Shows the wait cursor while the scope lives; Dispose puts the previous cursor back (a second
    /// Dispose does nothing).
    /// </summary>
    public class HourGlassCursor : IDisposable
    {
        private Cursor previous;
        private bool disposed;

        public HourGlassCursor()
        {
            previous = Cursor.Current;
            Cursor.Current = Cursors.WaitCursor;
        }

        public void Dispose()
        {
            if (disposed) return;
            disposed = true;
            Cursor.Current = previous ?? Cursors.Default;
        }
    }
}
