using System;
using System.Collections.Generic;
using Solrovan.Actions;
using Solrovan.AirSchedule;
using Solrovan.Helpers;
using Solrovan.Sys;
using NetHelpers.Localized;

namespace Solrovan.Plugins.AdjustScheduleBlockSizes
{
    /// <summary>
    /// Plugin's extender
    /// </summary>
    [LocalizedDisplayName("ComponentTitle", typeof(Resource))]
    [ResourceImage("ComponentImage", typeof(Resource))]
    [LocalizedDescription("ComponentDescription", typeof(Resource))]
    [Extender("MainMenu")]
    [LocalizedHelpURI("HelpUri",typeof(Resource))]
    public class AdjustScheduleBlocksExtender : IBasePlugin, IActionExtender
    {
        /// <summary>
        /// Extender's site
        /// </summary>
        IPluginSite PluginSite;

        /// <summary>
        /// Set extender's site
        /// </summary>
        /// <param name="site">Extender's site</param>
        public void SetSite(IPluginSite site)
        {
            // Kept so actions created later can reach user settings through the site.
            PluginSite = site;
        }

        /// <summary>
        /// Shutdown extender
        /// </summary>
        public void Shutdown()
        {
            // Actions created after this get a null site, and their Do then opens the list without
            // settings.
            PluginSite = null;
        }

        /// <summary>
        /// Get all actions for the extender 
        /// </summary>
        /// <param name="any_object">The object should be the string "Extenders" to add extender's actions to the menu, any other string/object will not add action to the Solrovanter's menu</param>
        /// <returns>Enumeration of available actions or empty list if no actions should be added to the menu</returns>
        public IEnumerable<IAction> GetActionsFor(object any_object)
        {
            // Always returns a list, empty when nothing applies, never null.
            List<IAction> actions = new List<IAction>();
            // Compared through ToString, so any object whose text is exactly "Extenders" adds the
            // action. Null adds nothing.
            if (any_object != null && any_object.ToString() == "Extenders")
            {
                actions.Add(new BatchScheduleProcessingEdit(PluginSite));
            }

            return actions;
        }
    }


    /// <summary>
    /// Batch schedules processing list UI action
    /// </summary>
    class BatchScheduleProcessingEdit : IAction, IActionDescription
    {
        /// <summary>
        /// Site from a plugin
        /// </summary>
        IPluginSite ExtenderSite;

        /// <summary>
        /// UID for the action
        /// </summary>
        string _UID = "AdjustScheduleBlocksEdit";

        /// <summary>
        /// Title for the action
        /// </summary>
        string _Title = "Adjust schedule block sizes";

        /// <summary>
        /// Description for the action
        /// </summary>
        string _Description = "DESCRIPTION";

        /// <summary>
        /// Create and initialize the action
        /// </summary>
        /// <param name="site">Plugin's site</param>
        public BatchScheduleProcessingEdit(IPluginSite site)
        {
            ExtenderSite = site;
        }

        #region action's interface

        /// <summary>
        /// Get information about teh action
        /// </summary>
        public IActionDescription Info { get { return this; } }

        /// <summary>
        /// Can do action with target and arguments
        /// </summary>
        /// <param name="target">Target for action</param>
        /// <param name="arguments">Arguments for action</param>
        /// <returns>True if it is possible to act with target and arguments, false otherwise</returns>
        public bool CanDo(object target, object arguments)
        {
            // The action is offered regardless of target or arguments.
            return true;
        }


        /// <summary>
        /// Do action with target and arguments
        /// </summary>
        /// <param name="target">Target for action</param>
        /// <param name="arguments">Arguments for action</param>
        public void Do(object target, object arguments)
        {
            // Any failure is logged and not rethrown, so an error in the dialog does not propagate
            // into the host's menu handling.
            try
            {
                IValueContainer user_settings = null;
                // A direct cast of a null site gives null, which leaves user_settings null. A
                // non-null site that lacks the interface throws, and the catch below handles it.
                IPluginSitePersist sp = (IPluginSitePersist)ExtenderSite;
                if (sp != null)
                {
                    user_settings = sp.GetSettingsNode(SettingsScope.user);
                }

                // show form to edit batches
                BatchListForm gen_form = new BatchListForm(user_settings);
                // Modal, so Do returns only after the batch list form closes.
                gen_form.ShowDialog();
            }
            catch (Exception ex)
            {
                DebugLog.DoDbgLog("MAIN", "AdjustScheduleBlocksEdit", ex.ToString(), EVT_LOG_TYPE.EVT_LOG_ERROR);
            }
        }

        #endregion

        #region action description properties

        /// <summary>
        /// Get or set the action's UID
        /// </summary>
        public virtual string UID
        {
            get { return _UID; }
            set { _UID = value; }
        }

        /// <summary>
        /// Get action's title
        /// </summary>
        public virtual string Title
        {
            get { return _Title; }
        }

        /// <summary>
        /// Get action's description
        /// </summary>
        public virtual string Description
        {
            get { return _Description; }
        }

        #endregion
    }
}
