using System;
using System.Threading;

namespace D3.Core
{
    /// <summary>
    /// A lock taken for the life of a using block: using (new DbgLock(obj)) { ... }.
    /// </summary>
    public sealed class DbgLock : IDisposable
    {
        private readonly object _target;

        public DbgLock(object target)
        {
            _target = target;
            Monitor.Enter(_target);
        }

        public void Dispose()
        {
            Monitor.Exit(_target);
        }
    }
}
