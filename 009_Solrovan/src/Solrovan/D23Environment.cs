using Solrovan.Events;

namespace Solrovan
{
    /// <summary>
    /// The engine environment of the managed side: the host sets EventManagerImpl before
    /// SolrovanEnvironment.Init, which calls Init here to wire the event facade.
    /// </summary>
    public static class D23Environment
    {
        public static IEventManager EventManagerImpl;

        public static void Init()
        {
            EventManager.Implementation = EventManagerImpl;
        }
    }
}
