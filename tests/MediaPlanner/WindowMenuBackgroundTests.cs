using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using MediaPlanner.DataAccess;
using MediaPlanner.Forms;
using MediaPlanner.ObjectModel;
using Xunit;
using W = Tests.MediaPlanner.MediaPlannerWindow;

namespace Tests.MediaPlanner
{
    // The main menu's schedule, transform, day and check commands, and the control's timers,
    // through the window as the host's shell opens it.
    public class WindowMenuBackgroundTests
    {
        // A second schedule of the network and a multi-local plan on the first, as the host and
        // MediaPlanForm enter them; the window reloads and selects the plan.
        static MediaPlan AddMultiLocalPlan(W w)
        {
            MediaPlanDBAccessor db = w.Db;
            db.ExecuteNonQuery("INSERT INTO schedules (name, path, disabled, network_id) VALUES ('Radio One city', '{ROOT}\\Schedules\\City', 0, 1)");
            db.SetDefaultPayments();
            User manager = db.GetUser(1);
            var covenantee = new Covenantee { Name = "Бакалея", Contacts = "тел. 123", ResponsibleManager = manager };
            covenantee.Id = db.AddCovenantee(covenantee);
            Network network = db.GetNetworks().First();
            var scale = new TariffScale { Name = "Базовая", Network = network, BeginDate = new DateTime(2026, 1, 1) };
            scale.Id = db.AddTariffScale(scale);
            var plan = new MediaPlan(db, false)
            {
                Name = "МП-1", BeginDate = new DateTime(2026, 12, 1), EndDate = new DateTime(2026, 12, 31), ModifyDate = DateTime.Now,
                Covenantee = covenantee, Schedule = new Schedule(-1), TariffScale = scale, UserCreator = manager,
                Payment = db.GetPaymentTypes().First(), Network = network, Cost = 1500m, PlanType = MediaPlanType.MultiLocal
            };
            plan.ScheduleItems[network.Id] = new List<Schedule> { db.GetSchedules().First() };
            plan.Id = db.AddMediaPlan(plan);
            db.AddMediaPlanSchedule(plan);
            w.Click("refreshToolStripMenuItem");
            return plan;
        }

        static List<string> PlanSchedules(W w, int planId)
        {
            return w.Db.GetMediaplanSchedules(planId).Select(s => s.Name).OrderBy(n => n).ToList();
        }

        // Checks only the schedules of those names in ExtractSchedule and presses its button.
        static void CheckSchedules(ExtractSchedule form, params string[] names)
        {
            var list = W.Field<CheckedListBox>(form, "schedulesListBox");
            for (int i = 0; i < list.Items.Count; i++)
                list.SetItemChecked(i, names.Contains(((Schedule)list.Items[i]).Name));
            W.Field<Button>(form, "okButton").PerformClick();
        }

        [Fact]
        public void ScheduleIsAddedToAMultiLocalPlanThenExtractedAndChanged()
        {
            using (var w = new W())
            {
                MediaPlan plan = AddMultiLocalPlan(w);
                W.WhenShown<SelectScheduleForm>(f => W.Field<Button>(f, "okButton").PerformClick());
                w.Click("addScheduleMenuItem");
                Assert.Equal(new[] { "Radio One air", "Radio One city" }, PlanSchedules(w, plan.Id));

                W.WhenShown<ExtractSchedule>(f => CheckSchedules(f, "Radio One city"));
                w.Click("extractScheduleMenuItem");
                Assert.Equal(new[] { "Radio One air" }, PlanSchedules(w, plan.Id));
                MediaPlan extracted = w.Db.GetMediaPlans().Single(p => p.Id != plan.Id);
                Assert.Equal(MediaPlanType.MultiLocal, extracted.PlanType);
                Assert.Equal(new[] { "Radio One city" }, PlanSchedules(w, extracted.Id));

                W.WhenShown<ExtractSchedule>(f => { W.AnswerMessageBox(DialogResult.OK); CheckSchedules(f, "Radio One city"); });
                w.Click("ChangeSchedulesMenuItem");
                Assert.Equal(new[] { "Radio One city" }, PlanSchedules(w, plan.Id));
                Assert.Empty(w.Errors);
            }
        }
    }
}
