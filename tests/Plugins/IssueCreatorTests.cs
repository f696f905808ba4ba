/*
 * Tests the issue-creator extender as the host's plugin manager builds it. It offers exactly one
 * action, and only in the Extenders context. When the WPF window cannot open, that action writes
 * the failure to the debug log instead of throwing. Its private settings helpers keep the login
 * and an encrypted password under the current user's personal plugin settings. Both tests get the
 * action and the settings node from one PluginSite, so they read what the action wrote.
 */
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using Solrovan;
using Solrovan.Actions;
using Solrovan.Plugins;
using Solrovan.Plugins.IssueCreator.Extenders;
using Solrovan.Sys;
using SolrovanHost;
using Tests.Host;
using Xunit;

namespace Tests.Plugins
{
    public class IssueCreatorTests
    {
        /// <summary>
        /// Creates the extender through the plugin manager rather than with new, so it is bound to
        /// this site. The site is handed back so tests can open the same settings node the action
        /// uses.
        /// </summary>
        private static IssueCreatorExtender Extender(out PluginSite site)
        {
            site = new PluginSite(TestHost.Environment, typeof(IssueCreatorExtender));
            return (IssueCreatorExtender)TestHost.Environment.PluginManager.CreatePlugin(typeof(IssueCreatorExtender), site);
        }

        [Fact]
        public void Extender_OffersIssuesForExtendersOnly_AndLogsWhereNoWpf()
        {
            IssueCreatorExtender extender = Extender(out PluginSite site);
            Assert.Empty(extender.GetActionsFor("Windows"));
            IAction action = extender.GetActionsFor("Extenders").Single();
            Assert.Equal("IssueCreator", action.Info.UID);
            Assert.Equal("Issues", action.Info.Title);

            // Mono has no WPF: the window cannot open, and the action logs why instead of throwing.
            long logged = new FileInfo(DebugLog.LogFile).Length;
            action.Do("Extenders", null);
            string log;
            // The log is opened with FileShare.ReadWrite because the logger may still hold it open
            // for writing. Reading starts at the length recorded before the call, so entries from
            // earlier tests cannot satisfy the asserts.
            using (var stream = new FileStream(DebugLog.LogFile, FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
            {
                stream.Position = logged;
                log = new StreamReader(stream).ReadToEnd();
            }
            Assert.Contains("MAIN: IssueCreator: System.IO.FileNotFoundException", log);
            Assert.Contains("PresentationFramework", log);
        }

        [Fact]
        public void Password_IsSavedEncryptedAndLoadedBack_ThroughTheActionsSettings()
        {
            IAction action = Extender(out PluginSite site).GetActionsFor("Extenders").Single();
            MethodInfo save = action.GetType().GetMethod("SaveUserInfoToSettings", BindingFlags.NonPublic | BindingFlags.Instance);
            MethodInfo load = action.GetType().GetMethod("GetUserInfoFromSettings", BindingFlags.NonPublic | BindingFlags.Instance);
            // The keys live under a per-login folder, so a different current user would look in a
            // different place.
            string path = "user_infos\\" + Administration.CurrentUser.Login + "\\";
            IValueContainer settings = site.GetSettingsNode(SettingsScope.PluginPersonal);

            // A null login and password must come back as a pair of nulls, not throw or turn into
            // empty strings.
            save.Invoke(action, new object[] { Tuple.Create<string, string>(null, null) });
            Assert.Equal(Tuple.Create<string, string>(null, null), load.Invoke(action, null));

            save.Invoke(action, new object[] { Tuple.Create("reporter", "pa55 wörd") });
            var stored = (string)settings.GetValue(path + "password");
            Assert.NotEqual("pa55 wörd", stored);
            Type logic = typeof(IssueCreatorExtender).Assembly.GetType("Solrovan.Plugins.IssueCreator.Extenders.SecurityLogic");
            string key = (string)logic.GetField("ClientKey").GetValue(null), iv = (string)logic.GetField("ClientIv").GetValue(null);
            Assert.Equal(32, Convert.FromBase64String(iv).Length);
            // Decrypting with the class's own key fields shows the stored text is the password
            // encrypted, not merely a different string.
            Assert.Equal("pa55 wörd", logic.GetMethod("DecryptString", new[] { typeof(string), typeof(string), typeof(string) }).Invoke(null, new object[] { stored, key, iv }));
            Assert.Equal(Tuple.Create("reporter", "pa55 wörd"), load.Invoke(action, null));

            // An empty login removes both keys instead of storing an empty login with a password.
            save.Invoke(action, new object[] { Tuple.Create("", "x") });
            Assert.Null(settings.GetValue(path + "login"));
            Assert.Null(settings.GetValue(path + "password"));
        }
    }
}
