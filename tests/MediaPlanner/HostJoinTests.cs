using MediaPlanner.ObjectModel;
using Solrovan.Sys;
using Tests.Host;
using Xunit;

namespace Tests.MediaPlanner
{
    // 005's rights checks as the host answers them for its user (Host.exe.config's UserRights).
    public class HostJoinTests
    {
        [Fact]
        public void HostUserMayOpenAndEditPlansButNotSubstituteBlocks()
        {
            Assert.NotNull(TestHost.Environment);
            var engine = new ExternalEngine();
            // Opening a plan: owners need MediaPlan_CanEditAllMediaPlans, an alias of ACC_MP_EDIT_OTHER_MP.
            Assert.True(engine.GetPermission((int)RIGHTS.MediaPlan_CanEditAllMediaPlans));
            Assert.True(engine.GetPermission((int)RIGHTS.MediaPlan_CanReadingAllMediaPlans));
            Assert.False(engine.GetPermission((int)RIGHTS.R_BLOCKSUBST));
        }
    }
}
