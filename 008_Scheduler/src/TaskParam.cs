using System;
using System.ComponentModel;

namespace Scheduler
{
    /// <summary>
    /// Settings of a scheduled task.
    /// </summary>
    internal class TaskSettings
        : ICloneable,
        Solrovan.Actions.IMailNotify
    {
        #region Properties

        /// <summary>
        /// Is this task is able to be run in parallel mode.
        /// </summary>
        [NetHelpers.Localized.LocalizedDisplayName( "col_AllowParallele", "Scheduler" )]
        [D3API.PropertyGrid.LocalizedCategory( "Category_Settings", "Scheduler" )]
        [TypeConverter( typeof( D3API.PropertyGrid.BooleanTypeConverter ) )]
        [D3API.PropertyGrid.LocalizedDescription( "desc_AllowParallele", "Scheduler" )]
        public bool AllowParallel { get; set; }

        /// <summary>
        /// Max count of parallel running copies of this task.
        /// </summary>
        [NetHelpers.Localized.LocalizedDisplayName( "col_MaxParallelCount", "Scheduler" )]
        [D3API.PropertyGrid.LocalizedCategory( "Category_Settings", "Scheduler" )]
        [D3API.PropertyGrid.LocalizedDescription( "desc_MaxParallelCount", "Scheduler" )]
        public int MaxParallelCount { get; set; }

        /// <summary>
        /// What we should do with next task launch when MaxParallelCount is reached.
        /// </summary>
        [NetHelpers.Localized.LocalizedDisplayName( "col_OvertaskAction", "Scheduler" )]
        [D3API.PropertyGrid.LocalizedCategory( "Category_Settings", "Scheduler" )]
        [TypeConverter( typeof( D3API.PropertyGrid.LocalizedEnumConverter ) )]
        public QueuePolicy OvertaskAction { get; set; }

        /// <summary>
        /// Is task can be started via scheduler or just by manual run.
        /// </summary>
        [Browsable(false)]
        public bool Enabled { get; set; }

        /// <summary>
        /// Send mail when task succeeds.
        /// </summary>
        [NetHelpers.Localized.LocalizedDisplayName( "col_OnSuccessTask", "Scheduler" )]
        [D3API.PropertyGrid.LocalizedCategory( "mail_Settings", "Scheduler" )]
        [D3API.PropertyGrid.LocalizedDescription( "desc_OnSuccessTask", "Scheduler" )]
        [TypeConverter( typeof( D3API.PropertyGrid.BooleanTypeConverter ) )]
        public bool MailSendOnSuccess { get; set; }


        /// <summary>
        /// Send mail when task fails.
        /// </summary>
        [NetHelpers.Localized.LocalizedDisplayName( "col_OnFailTask", "Scheduler" )]
        [D3API.PropertyGrid.LocalizedCategory( "mail_Settings", "Scheduler" )]
        [D3API.PropertyGrid.LocalizedDescription( "desc_OnFailTask", "Scheduler" )]
        [TypeConverter( typeof( D3API.PropertyGrid.BooleanTypeConverter ) )]
        public bool MailSendOnFail { get; set; }

        /// <summary>
        /// Mail adress to send task success.
        /// </summary>
        [NetHelpers.Localized.LocalizedDisplayName( "col_MailAddressOnSuccess", "Scheduler" )]
        [D3API.PropertyGrid.LocalizedCategory( "mail_Settings", "Scheduler" )]
        [ReadOnly( true )]
        [D3API.PropertyGrid.LocalizedDescription( "desc_MailAddressOnSuccess", "Scheduler" )]
        public string MailAddressOnSuccess { get; set; }

        /// <summary>
        /// Mail adress to send task fails.
        /// </summary>
        [NetHelpers.Localized.LocalizedDisplayName( "col_MailAddressOnFail", "Scheduler" )]
        [D3API.PropertyGrid.LocalizedCategory( "mail_Settings", "Scheduler" )]
        [ReadOnly( true )]
        [D3API.PropertyGrid.LocalizedDescription( "desc_MailAddressOnFail", "Scheduler" )]
        public string MailAddressOnFail { get; set; }

        /// <summary>
        /// Subject of send e-mail messages.
        /// </summary>
        [NetHelpers.Localized.LocalizedDisplayName( "col_MailSubject", "Scheduler" )]
        [D3API.PropertyGrid.LocalizedCategory( "mail_Settings", "Scheduler" )]
        [ReadOnly( true )]
        [D3API.PropertyGrid.LocalizedDescription( "desc_MailSubject", "Scheduler" )]
        public string MailSubject { get; set; }


        /// <summary>
        /// Body of send e-mail messages.
        /// </summary>
        [NetHelpers.Localized.LocalizedDisplayName( "col_MailBody", "Scheduler" )]
        [D3API.PropertyGrid.LocalizedCategory( "mail_Settings", "Scheduler" )]
        [ReadOnly( true )]
        [D3API.PropertyGrid.LocalizedDescription( "desc_MailBody", "Scheduler" )]
        public string MailBody { get; set; }

        /// <summary>
        /// List of action steps.
        /// </summary>
        internal BindingList<ActionStep> Steps = new BindingList<ActionStep>();

        #endregion

        /// <summary>
        /// Create new instance of TaskSettings with default values.
        /// </summary>
        public TaskSettings()
        {
            // Defaults allow parallel runs but cap them at one copy, so a second launch while one
            // runs is handled by OvertaskAction, which queues it.
            AllowParallel = true;
            MaxParallelCount = 1;
            Enabled = true;
            OvertaskAction = QueuePolicy.Queue;
        }

        /// <summary>
        /// Copy constructor.
        /// </summary>
        private TaskSettings( TaskSettings clone_source )
        {
            // Each step is cloned into a new list so edits to the copy never reorder or change the
            // source list.
            BindingList<ActionStep> list = new BindingList<ActionStep>();
            foreach ( ActionStep step in clone_source.Steps )
            {
                ActionStep cloned_step = step.Clone();
                // The clone keeps a link to its original; TaskNotify reads LastDoneTime and
                // LastResult through SourceStep, so a step that reaches SourceStep.LastResult
                // without this link fails there.
                cloned_step.SourceStep = step;
                list.Add( cloned_step );
            }
            Steps = list;

            // Mail addresses, subject and body are strings and are shared by reference, which is
            // harmless since strings are immutable.
            MaxParallelCount = clone_source.MaxParallelCount;
            AllowParallel    = clone_source.AllowParallel;
            Enabled          = clone_source.Enabled;
            OvertaskAction   = clone_source.OvertaskAction;
            MailSendOnSuccess = clone_source.MailSendOnSuccess;
            MailSendOnFail = clone_source.MailSendOnFail;
            MailAddressOnSuccess = clone_source.MailAddressOnSuccess;
            MailAddressOnFail = clone_source.MailAddressOnFail;
            MailSubject = clone_source.MailSubject;
            MailBody = clone_source.MailBody;
        }


        #region Task steps list

        /// <summary>
        /// Create and add new action step to steps list. If step == null then step
        /// will be odded to end of list. If next_step_type == Any, then step will
        /// be carried out always. If step == Success, step will be carried out only
        /// if previous step completed successfully.
        /// </summary>
        public ActionStep AddStep( ActionStep after, ActionInfo action, object args, string step_name, NextStepCondition cond = NextStepCondition.Any )
        {
            ActionStep step = new ActionStep( new ActionWithArgs( action.Action, args ), cond, step_name );
            if ( after == null ) // added to end of list
            {
                Steps.Add( step );
            }
            else // add across target step
            {
                // If after is not in the list, IndexOf gives -1 and the step is inserted at index
                // 0, at the head of the list rather than at the end.
                int idx = Steps.IndexOf( after );
                // Inserting at idx + 1 puts the new step directly after the target; for a target
                // at index 2 the new step lands at index 3.
                Steps.Insert( idx + 1, step );
            }
            return step;
        }

        /// <summary>
        /// Remove step from steps list.
        /// </summary>
        /// <param name="step">Step object reference.</param>
        public void DeleteStep( ActionStep step )
        {
            // Removing a step that is not in the list leaves it unchanged.
            Steps.Remove( step );
        }

        /// <summary>
        /// Move step up in steps list.
        /// </summary>
        /// <param name="step">Step object reference.</param>
        public void StepUp( ActionStep step )
        {
            int idx = Steps.IndexOf( step );
            // The first step (idx 0) cannot move up, and a step not in the list (idx -1) is
            // ignored.
            if ( idx <= 0 ) return;

            // Remove then insert, instead of swapping, raises BindingList change events that bound
            // views can follow.
            Steps.RemoveAt( idx );
            Steps.Insert( idx - 1, step );
        }

        /// <summary>
        /// Move step down in steps list.
        /// </summary>
        /// <param name="step">Step object reference.</param>
        public void StepDown( ActionStep step )
        {
            int idx = Steps.IndexOf( step );
            // The last step (idx Count - 1) cannot move down; with 3 steps only indexes 0 and 1
            // move.
            if ( idx < 0 || idx >= Steps.Count - 1 ) return;

            Steps.RemoveAt( idx );
            Steps.Insert( idx + 1, step );
        }

        #endregion

        #region ICloneable Members

        /// <summary>
        /// Return deep copy of this object.
        /// </summary>
        public object Clone()
        {
            return new TaskSettings( this );
        }

        #endregion
    }


}

namespace Scheduler
{
    /// <summary>
    /// Class to track number of allocated object.
    /// </summary>
    /// <typeparam name="X">Type of allocated object.</typeparam>
    public class ObjectCounter<X> : System.IDisposable
        where X : class
    {
        /// <summary>
        /// Name of X object.
        /// </summary>
        public static string _Name = null;

        /// <summary>
        /// Count of X instances in memory (created but not deleted, i.e. "active" instances).
        /// </summary>
        public static int _Count = 0;

        /// <summary>
        /// Job done, don't need futher count of objects.
        /// </summary>
        private bool disposed = false;

        /// <summary>
        /// Increment number of created X objects.
        /// </summary>
        public ObjectCounter()
        {
            // The name is taken from the first instance and stays the same for the rest of the
            // process, one per closed generic type.
            if ( _Name == null ) _Name = typeof( X ).Name;
            IncrementCount();
        }

        // Count increment.
        private void IncrementCount()
        {
            // The increment is done without a lock, unlike the decrement, so constructors running
            // at once on several threads can lose a count.
            ++ObjectCounter<X>._Count;
        }

        // Synchonize count decrement.
        private void DecrementCount()
        {
            // The lock guards only this instance's disposed flag so that a second Dispose never
            // decrements twice; it does not serialize updates to the shared count across
            // instances.
            lock ( this )
            {
                if ( !this.disposed )
                {
                    --ObjectCounter<X>._Count;
                    disposed = true;
                }
            }
        }

        /// <summary>
        /// Decrement number of X objects in memory.
        /// </summary>
        public void Dispose()
        {
            DecrementCount();
        }
    }
}
