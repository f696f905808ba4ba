/*
 * Adds an issue-creator action to the host's main menu. The site given in SetSite is cleared in
 * Shutdown, and it is passed to each new action as that action's settings store.
 */
using System.Collections.Generic;
using Solrovan.Actions;
using Solrovan.Helpers;
using Solrovan.Plugins.IssueCreator.Extenders;
using Solrovan.Plugins.IssueCreator;
using Solrovan.Plugins.IssueCreator.Properties;
using NetHelpers.Localized;

namespace Solrovan.Plugins.IssueCreator.Extenders
{
    [Extender("MainMenu")]
    [LocalizedHelpURI("url_Help", typeof(Resources))]
    [LocalizedDescriptionAttribute("txt_IssueCreatorExtender_descr", typeof(Resources))]
    [LocalizedDisplayName("txt_IssueCreatorExtender", typeof(Resources))]
    public class IssueCreatorExtender : IBasePlugin, IActionExtender
    {
       private IPluginSite PluginSite;

       public void SetSite(IPluginSite site)
       {
          PluginSite = site;
       }

       public void Shutdown()
       {
          PluginSite = null;
       }

       public IEnumerable<IAction> GetActionsFor(object any_object)
       {
          var lst = new List<IAction>();
          // Only an object whose ToString is exactly "Extenders" gets the action; any other
          // object, or null, yields an empty list, never null.
          if (any_object != null && any_object.ToString() == "Extenders")
             lst.Add(new IssueCreatorAction(PluginSite as IPluginSitePersist));
          return lst;
       }
   }
}
