using System.Windows.Forms;
using Solrovan.Events;
using SolrovanHost;
using Tests.Host;
using Xunit;

namespace Tests.MediaPlanner
{
    // MediaPlanner's jobs through its window, as the host's shell opens it, on the SQL stand-in.
    public class WindowJobsTests
    {
        [Fact]
        public void WindowOpensInAShellTabOnTheStandInDatabase()
        {
            using (var window = new MediaPlannerWindow())
            {
                Assert.Empty(window.Errors);
                Assert.True(window.Ui(() => window.Control.Visible && window.Control.Enabled));
                Assert.NotNull(window.Db.GetNetworks());
            }
        }

        [Fact]
        public void HostsUserChangedEventSwitchesTheWindowToTheNewUser()
        {
            using (var window = new MediaPlannerWindow())
            {
                var user = (HostUser)TestHost.Environment.Administration.CurrentUser;
                int before = user.DbId;
                user.DbId = before + 1;
                try
                {
                    MediaPlannerWindow.AnswerMessageBox(DialogResult.OK);
                    IEvent evt = TestHost.Environment.EventServer.CreateDigiEvent();
                    evt.Type = "USER_CHANGED";
                    TestHost.Environment.EventServer.SendEvent(evt);
                    Assert.Equal(before + 1, window.Control.LogginUserId);
                }
                finally { user.DbId = before; }
            }
        }
    }
}
