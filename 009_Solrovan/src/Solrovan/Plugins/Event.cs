/*
 * Delegate for a handler that receives an incoming IEvent and returns an IEvent.
 */
using Solrovan.Events;


namespace Solrovan.Plugins
{
    public delegate IEvent OnEventDelegate (IEvent incoming);
}
