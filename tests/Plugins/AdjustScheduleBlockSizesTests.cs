/*
 * Checks the schedule block-size adjustment plugin through the action its main-menu extender
 * offers, driving the modal forms with timed `UiSteps` sequences. Batches go through
 * `ScheduleBatchSerializer` into the plugin's personal settings, and the action reads them back
 * from there. One test writes two schedule files, runs every stored batch over one day, and checks
 * how the main schedule's blocks were resized. Other tests cover round-trips of a bare batch,
 * saving from the list and reloading, and rejection of a duplicate batch name.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Solrovan;
using Solrovan.Actions;
using Solrovan.AirSchedule;
using Solrovan.Plugins;
using Solrovan.Plugins.AdjustScheduleBlockSizes;
using SolrovanHost;
using TaskProgressIndication.Helpers;
using Tests.Host;
using Xunit;

namespace Tests.Plugins
{
    public class AdjustScheduleBlockSizesTests
    {
        // The action as the shell gets it: from the "MainMenu" extenders, for "Extenders".
        private static IExtenderSet MainMenu(out IAction action)
        {
            // The extenders are created for the "MainMenu" extension point. Each caller shuts down
            // the returned set once its forms have closed.
            IExtenderSet set = TestHost.Environment.PluginManager.DefineExtensionPoint("MainMenu", typeof(IActionExtender)).CreateExtenders("MainMenu");
            // Exactly one action is expected for "Extenders", and it is checked by its `UID`.
            action = set.OfType<AdjustScheduleBlocksExtender>().Single().GetActionsFor("Extenders").Single();
            Assert.Equal("AdjustScheduleBlocksEdit", action.Info.UID);
            return set;
        }

        private static IEnumerable<ListViewItem> Items(BatchListForm list)
        {
            return UiSteps.Field<ListView>(list, "BatchesView").Items.Cast<ListViewItem>();
        }

        /// <summary>
        /// Checks only "Reserve", makes "Main" the main schedule and always turns on plan-size
        /// changes. Pausing is set from `pauses`. The OK click is posted, so the step counts as
        /// done before the form reacts.
        /// </summary>
        private static bool FillAndOk(EditBatchForm form, string name, bool pauses)
        {
            UiSteps.Field<TextBox>(form, "UserNameTB").Text = name;
            var schedules = UiSteps.Field<CheckedListBox>(form, "SchedulesList");
            schedules.SetItemChecked(schedules.Items.IndexOf("Reserve"), true);
            UiSteps.Field<ComboBox>(form, "MainScheduleCombo").SelectedItem = "Main";
            UiSteps.Field<CheckBox>(form, "IncreaseBlockDurWPauseCheck").Checked = pauses;
            UiSteps.Field<CheckBox>(form, "ModifyBlockPlanSizeCheck").Checked = true;
            return UiSteps.Click(form, "OKBtn");
        }

        [Fact]
        public void Action_RunsABatchOverADay_AndAdjustsTheMainSchedule()
        {
            HostEnvironment env = TestHost.Environment;
            var date = new DateTime(2031, 3, 4);
            // Block times and sizes in the files below are in milliseconds. For example, 3600000
            // is one hour past the start of the day.
            var main = (ScheduleFolder)ScheduleManager.GetScheduleFolder("Main");
            var regional = (ScheduleFolder)ScheduleManager.GetScheduleFolder("Reserve");
            // Main: a 50 s commercial block planned for 60 s, followed without a gap by music.
            File.WriteAllText(main.FileFor(date), "<schedule date='2031-03-04'>" +
                "<block type='1' time='3600000' size='60000' name='Ads' file='ads.blk'><element id='1' plansize='50000' name='Spot' /></block>" +
                "<block type='0' time='3660000' size='600000' realsize='590000' name='Music' file='music.blk' />" +
                "</schedule>");
            // The regional schedule's block at that time runs 80 s.
            File.WriteAllText(regional.FileFor(date), "<schedule date='2031-03-04'>" +
                "<block type='1' time='3600000' size='90000' realsize='80000' name='Ads' file='ads.blk' />" +
                "<block type='0' time='3690000' size='600000' realsize='600000' name='Music' file='music.blk' />" +
                "</schedule>");
            // "Main" is listed as well as "Reserve", and `ProcSetup` names it as the main
            // schedule.
            var batch = new ScheduleBatch
            {
                Name = "Regions",
                Schedules = new List<string> { "Reserve", "Main" },
                ProcSetup = new ProcessingSetup { MainSchedule = "Main", IncreaseCommBlkWithPauses = true, ModifyBlockPlanSizes = true }
            };
            var site = new PluginSite(env, typeof(AdjustScheduleBlocksExtender));
            IValueContainer settings = site.GetSettingsNode(SettingsScope.PluginPersonal);
            ((IValueContainerEditable)settings.CreateNode("Batches")).DeleteAllNodes();
            ScheduleBatchSerializer.SaveBatch(batch, settings.CreateNode("Batches\\Regions"));
            // A batch of no secondary schedules finds no block to grow and leaves the main schedule as it is.
            batch.Name = "Main only";
            batch.Schedules.Clear();
            ScheduleBatchSerializer.SaveBatch(batch, settings.CreateNode("Batches\\Main only"));
            // `From` and `To` are the same day in ticks, so the run covers that one date.
            settings.SetValue("ExecParams\\DateTimeRange.From", date.Ticks);
            settings.SetValue("ExecParams\\DateTimeRange.To", date.Ticks);
            site.OnShutdownPlugin();

            IExtenderSet set = MainMenu(out IAction action);
            BatchListForm list = null;
            bool progress_closed = false;
            // The steps run in this order. First, wait for the list, select every batch and press
            // Execute. Next, accept the parameters. Then wait until the parameters form is gone
            // and Execute is enabled again. Finally, read the state of the progress window and
            // close it and the list.
            UiSteps.Run(() => action.Do("Extenders", null),
                () =>
                {
                    list = UiSteps.Visible<BatchListForm>();
                    if (list == null) return false;
                    foreach (ListViewItem i in Items(list)) i.Selected = true;
                    return UiSteps.Click(list, "ExecuteBtn");
                },
                () => UiSteps.Visible<ExecParamsForm>() != null && UiSteps.Click(UiSteps.Visible<ExecParamsForm>(), "OKBtn"),
                () => UiSteps.Visible<ExecParamsForm>() == null && UiSteps.Field<Button>(list, "ExecuteBtn").Enabled,
                () =>
                {
                    // The progress window closes by itself only when no batch ended in an error.
                    progress_closed = !Application.OpenForms.Cast<Form>().Any(f => f.Visible && f.Text == "Task Progress");
                    TaskProgressHelper.CloseProgressWindow();
                    list.Close();
                    return true;
                });
            // The set is shut down after its forms have closed, and `progress_closed` is checked
            // after that.
            set.Shutdown();
            Assert.True(progress_closed);

            using (ISchedule sch = main.OpenSchedule(date))
            {
                List<IScheduleBlock> blocks = sch.Blocks.Cast<IScheduleBlock>().ToList();
                // The regional block runs 80000 ms, so the main block grows from 60000 to 80000.
                // Its 50000 ms spot leaves 80000 − 50000 = 30000 ms, which is filled by the pause
                // checked below.
                Assert.Equal(80000, blocks[0].Size);
                Assert.Equal(80000, blocks[0].RealSize);
                IMediaElem pause = blocks[0].Elements.Cast<IMediaElem>().First();
                Assert.Equal(PhonoTypes.PHONO_PAUSE, pause.PhonoType);
                Assert.Equal(30000, pause.PlanSize);
                // The music now starts where the grown block ends, and ends where it did.
                Assert.Equal(3680000, blocks[1].Time);
                Assert.Equal(580000, blocks[1].Size);
            }
        }

        [Fact]
        public void SaveBatch_WritesABatchLoadedWithoutScheduleOrProcessingNodes()
        {
            var stored = new SettingsNode("Bare");
            stored.SetValue("Name", "Bare");
            // The node has only a name, so loading gives null `Schedules` and a null `ProcSetup`.
            ScheduleBatch batch = ScheduleBatchSerializer.LoadBatch(stored);
            var saved = new SettingsNode("Bare");
            ScheduleBatchSerializer.SaveBatch(batch, saved);
            // Saving and reloading keep both values null rather than turning them into empty ones,
            // and `Clone` does the same.
            ScheduleBatch back = ScheduleBatchSerializer.LoadBatch(saved);
            Assert.Equal("Bare", back.Name);
            Assert.Null(back.Schedules);
            Assert.Null(back.ProcSetup);
            var copy = (ScheduleBatch)batch.Clone();
            Assert.Equal("Bare", copy.Name);
            Assert.Null(copy.Schedules);
            Assert.Null(copy.ProcSetup);
        }

        [Fact]
        public void Batches_SurviveTheListsSaveAndAReload()
        {
            // The random suffix keeps this name apart from batches that earlier runs left stored,
            // so the `Single` lookup below finds only this one.
            string name = "Batch " + Guid.NewGuid().ToString("N").Substring(0, 8);
            IExtenderSet set = MainMenu(out IAction action);
            BatchListForm list = null;
            UiSteps.Run(() => action.Do("Extenders", null),
                () => (list = UiSteps.Visible<BatchListForm>()) != null && UiSteps.Click(list, "AddBatchBtn"),
                () => UiSteps.Visible<EditBatchForm>() != null && FillAndOk(UiSteps.Visible<EditBatchForm>(), name, false),
                () => UiSteps.Visible<EditBatchForm>() == null && Items(list).Any(i => i.Text == name),
                () => { list.Close(); return true; });
            set.Shutdown();

            // A fresh extender set opens a new list, so the batch is read back from the stored
            // settings rather than from the first list.
            set = MainMenu(out action);
            ScheduleBatch back = null;
            UiSteps.Run(() => action.Do("Extenders", null),
                () =>
                {
                    list = UiSteps.Visible<BatchListForm>();
                    if (list == null) return false;
                    back = Items(list).Select(i => (ScheduleBatch)i.Tag).Single(b => b.Name == name);
                    list.Close();
                    return true;
                });
            set.Shutdown();
            // `FillAndOk` checked only "Reserve" and passed false for pauses, and these are the
            // values reloaded here.
            Assert.Equal(new[] { "Reserve" }, back.Schedules);
            Assert.Equal("Main", back.ProcSetup.MainSchedule);
            Assert.False(back.ProcSetup.IncreaseCommBlkWithPauses);
            Assert.True(back.ProcSetup.ModifyBlockPlanSizes);
        }

        [Fact]
        public void EditBatch_RefusesANameAlreadyInTheList()
        {
            EditBatchForm form = null;
            // "Morning" is given as a name already in the list. OK is expected to show a message
            // box and keep the form open, and the steps close the box and then cancel.
            UiSteps.Run(() => { using (form = new EditBatchForm(new HashSet<string> { "Morning" })) form.ShowDialog(); },
                () => UiSteps.Visible<EditBatchForm>() != null && FillAndOk(form, "Morning", true),
                () =>
                {
                    Form box = UiSteps.VisibleMessageBox();
                    if (box == null) return false;
                    box.Close();
                    return true;
                },
                () => UiSteps.VisibleMessageBox() == null && UiSteps.Visible<EditBatchForm>() != null && UiSteps.Click(form, "CancelBtn"));
            Assert.Equal(DialogResult.Cancel, form.DialogResult);
            // The refused name is never stored on the batch, so `Name` stays null after Cancel.
            Assert.Null(form.Batch.Name);
        }
    }
}
