/*
 * Contract exposing a sequence of Type objects through a single read-only property.
 */
using System;
using System.Collections.Generic;
using Solrovan.Events;

namespace Solrovan.Plugins
{
    public interface IKnownTypeSource
    {
        IEnumerable<Type> KnownTypes { get; }
    }
}
