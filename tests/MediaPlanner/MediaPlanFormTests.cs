using System;
using System.Collections.Generic;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using MediaPlanner;
using MediaPlanner.Forms;
using MediaPlanner.ObjectModel;
using storm.controls.planningGrid;
using Tests.Host;
using Xunit;

namespace Tests.MediaPlanner
{
    // MediaPlanForm opened on a plan written through MediaPlanDBAccessor on the SQL stand-in.
    public class MediaPlanFormTests
    {
        [Fact]
        public void FormOpensOnAPlanAndItsPlanningGridShowsOneColumnPerDayAndTheBlocksAsRows()
        {
            using (var fixture = new MediaPlanDBAccessorTests())
            {
                MediaPlannerControl control = fixture.control;
                typeof(MediaPlannerControl).GetField("dataAccessor", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(control, fixture.db);
                typeof(MediaPlannerControl).GetField("userId", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(control, 1);
                control.Settings = new MediaPlannerComponentSettings();
                control.SettingsNode.SetIValueContainer(new SolrovanHost.PluginSite(TestHost.Environment, typeof(MediaPlannerControl)));
                MediaPlan plan = fixture.AddPlan();
                fixture.db.ClearMediaPlanCache();
                var errors = new List<Exception>();
                ThreadExceptionEventHandler onError = (s, e) => errors.Add(e.Exception);
                IMediaPlanSource source = TestHost.OnUiThread(() =>
                {
                    Application.ThreadException += onError;
                    var form = new MediaPlanForm(control, fixture.db.GetMediaPlan(plan.Id), false);
                    form.Show();
                    Application.DoEvents();
                    var grid = (PlanningGrid)typeof(MediaPlanForm).GetField("planningGrid", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(form);
                    Application.ThreadException -= onError;
                    form.Hide();
                    return grid.MediaPlan;
                });

                Assert.Empty(errors);
                Assert.Equal(31, source.ColumnsCount);
                Assert.Equal(new DateTime(2026, 12, 1), source.GetColumnDate(0).Date);
                Assert.True(source.RowsCount > 0);
                Assert.NotNull(TestHost.OnUiThread(() => source.GetMediaBlock(0, 0)));
            }
        }
    }
}
