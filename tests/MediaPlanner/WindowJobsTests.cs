using System.Windows.Forms;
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
    }
}
