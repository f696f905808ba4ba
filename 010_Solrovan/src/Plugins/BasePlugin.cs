using Solrovan.Plugins;

namespace Plugin
{
    /// <summary>
    /// Base of a plug-in that only needs to keep the site the host gives it.
    /// </summary>
    public class BasePlugin : IBasePlugin
    {
        protected IPluginSite Site { get; private set; }

        public virtual void SetSite(IPluginSite environment)
        {
            Site = environment;
        }

        public virtual void Shutdown()
        {
            Site = null;
        }
    }
}
