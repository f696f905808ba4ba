/*
 * Keeps this client's activity record in the data store up to date and polls for sync events. The
 * constructor builds the owner string, starts a Windows Forms timer and writes the first state at
 * once. Each tick writes the state again, then reads pending events, raises OnSyncEventsAppear and
 * clears them. Dispose stops the timer and removes the activity record, so it must be called when
 * the planner closes.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Net;

namespace MediaPlanner.ObjectModel {

    public class SyncContext {
        private MediaPlannerControl component;

        public event UpdateContext OnUpdateContext;
        public event SyncEventsAppear OnSyncEventsAppear;

        private Timer updateTimer;
        private string owner = string.Empty;

        private ActiveMediaplan activeMediaplan = new ActiveMediaplan();

        public ActiveMediaplan ActiveMediaplan {
            get { return activeMediaplan; }
        }

        public SyncContext(MediaPlannerControl control) {
            component = control;
            User user = component.GetCurrentUser();
            string computerName = string.Format("{0}:{1}", Properties.Resources.Str_Computer, Dns.GetHostName());

            // Example: for login "ivan" the owner is "ivan (" + the Str_Computer resource + ":" +
            // host name + ")". When there is no user, only the computer part is used.
            activeMediaplan.Owner = user != null ? string.Format("{0} ({1})", user.Login, computerName) : computerName;
            activeMediaplan.UpdateTimeOffset = 60;

            updateTimer = new Timer();
            // The offset is in seconds and the timer takes milliseconds: 60 * 1000 = 60000, which
            // gives one tick per minute.
            updateTimer.Interval = activeMediaplan.UpdateTimeOffset * 1000;
            updateTimer.Tick += TimeTick;
            updateTimer.Start();
            // The state is written right away so the record exists before the first tick, 60
            // seconds later.
            UpdateContext();
        }

        /// <summary>
        /// A Windows Forms timer raises Tick on the UI thread, so the event handlers raised from
        /// here also run on the UI thread.
        /// </summary>
        private void TimeTick(object sender, System.EventArgs e) {
            UpdateContext();
            ReadSyncEvents();
        }

        private void UpdateContext() {
            component.DataAccessor.UpdateActiveState(activeMediaplan);
            if (this.OnUpdateContext != null) {
                OnUpdateContext();
            }
        }

        public void AddSyncEvent(SyncEvent evt) {
            component.DataAccessor.GenerateSyncEvent(activeMediaplan, evt);
        }
        
        private void ReadSyncEvents() {
            List<SyncEvent> events = component.DataAccessor.GetSyncEvents(activeMediaplan);
            if (events.Count == 0) {
                return;
            }
            if (this.OnSyncEventsAppear != null) {
                OnSyncEventsAppear(events);
            }
            // Events are cleared only when at least one was read, and only after the handlers have
            // run. This happens even when no handler is attached.
            component.DataAccessor.ResetSyncEventsAppear(activeMediaplan);
        }
        
        /// <summary>
        /// SyncContext does not implement IDisposable, so a using statement cannot call this
        /// method; it has to be called directly.
        /// </summary>
        public void Dispose() {
            updateTimer.Stop();
            updateTimer.Dispose();
            component.DataAccessor.ResetActiveState(activeMediaplan);
        }
    }
}
