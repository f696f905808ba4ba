// Stand-in for System.DirectoryServices.AccountManagement (absent in Mono): a search by example in
// the directory file a PrincipalContext has read. The filter's kind (user or group) selects; the
// callers set no other filter property.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace System.DirectoryServices.AccountManagement
{
    public class PrincipalSearcher : IDisposable
    {
        readonly Principal _filter;

        public PrincipalSearcher(Principal queryFilter)
        {
            _filter = queryFilter;
        }

        public PrincipalSearchResult<Principal> FindAll()
        {
            return new PrincipalSearchResult<Principal>(_filter.Context.All.Where(p => p.GetType() == _filter.GetType()));
        }

        public void Dispose() { }
    }

    public class PrincipalSearchResult<T> : IEnumerable<T>, IDisposable
    {
        readonly List<T> _found;

        internal PrincipalSearchResult(IEnumerable<T> found)
        {
            _found = found.ToList();
        }

        public IEnumerator<T> GetEnumerator()
        {
            return _found.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }

        public void Dispose() { }
    }
}
