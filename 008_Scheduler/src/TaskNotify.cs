/*
 * Builds and queues notification mails for a finished task step or a whole finished task. Each
 * public SendOnEnd first runs BaseCheck, then builds a replacer that maps placeholder names to
 * values, then asks CheckMail for a recipient based on the success result and the send flags.
 * BaseSend then fills the subject and body templates from the settings and queues the message. The
 * sender is read from the environment when the object is created, so if it is null every call only
 * logs an error.
 */
using System;
using Solrovan.Email;

namespace Scheduler
{
    /// <summary>
    /// Implement logic of sending notifications.
    /// </summary>
    internal class TaskNotify
    {
        /// <summary>
        /// Task sender.
        /// </summary>
        private readonly Solrovan.Email.IEmailSender _mailSender = Solrovan.SolrovanEnvironment.EmailSenderImpl;

        /// <summary>
        /// The replacers rebuild "%" + name + "%" and compare it with these tokens, so the name
        /// they receive carries no percent signs.
        /// </summary>
        public const string ACTION = "%ACTION%";
        public const string ACTION_NAME = "%ACTION_NAME%";
        public const string DATETIME = "%DATETIME%";
        public const string RESULT = "%RESULT%";

        /// <summary>
        /// Check setting before/
        /// </summary>
        private bool BaseCheck( TaskSettings settings )
        {
            // Both failures log an error and return false, and callers then stop before building
            // any mail.
            if ( _mailSender == null )
            {
                Solrovan.Sys.DebugLog.DoDbgLog( "TaskScheduler+", "TaskNotify", "IEmailSender is null", Solrovan.Sys.EVT_LOG_TYPE.LOG_ERROR );
                return false;
            }

            if ( settings == null )
            {
                Solrovan.Sys.DebugLog.DoDbgLog( "TaskScheduler+", "TaskNotify", "TaskSettings is null", Solrovan.Sys.EVT_LOG_TYPE.LOG_ERROR );
                return false;
            }

            return true;
        }

        /// <summary>
        /// Do base send.
        /// </summary>
        private void BaseSend( TaskSettings settings, string mail, Func<string, string, string> replacer_func, Func<string, string, string> body_replacer_func = null )
        {
            // CheckMail returns null when sending is switched off or no address is set, so that
            // case ends here without queuing anything.
            if ( string.IsNullOrEmpty( mail ) ) return;

            string subject = D3API.Helpers.StringHelper.Replace( settings.MailSubject, replacer_func );
            // Only the whole-task report passes a separate body replacer; otherwise the subject
            // and body share one replacer.
            string body = D3API.Helpers.StringHelper.Replace( settings.MailBody, body_replacer_func ?? replacer_func );

            _mailSender.Queue( mail, subject, body );
        }

        /// <summary>
        /// Check settings for send mails logic.
        /// </summary>
        private string CheckMail( TaskSettings settings, bool result, bool send_on_success, bool send_on_failed )
        {
            string mail;
            // The result picks which flag and address apply. For example, if the result is true
            // and send_on_success is true but MailAddressOnSuccess is empty, the method logs an
            // error and returns null.
            if ( result )
            {
                // Successful result, but we disabled sending on success.
                if ( !send_on_success ) return null;
                if ( string.IsNullOrEmpty( settings.MailAddressOnSuccess ) )
                {
                    Solrovan.Sys.DebugLog.DoDbgLog( "TaskScheduler+", "TaskNotify", "Sending success mail is enabled, but no address is specified.", Solrovan.Sys.EVT_LOG_TYPE.LOG_ERROR );
                    return null;
                }
                mail = settings.MailAddressOnSuccess;
            }
            else
            {
                // Failed result, but we disabled sending on fail.
                if ( !send_on_failed ) return null;
                if ( string.IsNullOrEmpty( settings.MailAddressOnFail ) )
                {
                    Solrovan.Sys.DebugLog.DoDbgLog( "TaskScheduler+", "TaskNotify", "Sending failed mail is enabled, but no address is specified.", Solrovan.Sys.EVT_LOG_TYPE.LOG_ERROR );
                    return null;
                }
                mail = settings.MailAddressOnFail;
            }

            return mail;
        }

        /// <summary>
        /// Send report on end of step of task.
        /// </summary>
        public void SendOnEnd( ActionStep step, TaskSettings settings )
        {
            if ( !BaseCheck( settings ) ) return;

            Func<string, string, string> replace = ( string s, string fmt ) =>
            {
                // An unknown name falls through to return the rebuilt "%name%", so that
                // placeholder stays in the text as written.
                string key = "%" + s + "%";
                switch( key )
                {
                    case ACTION: return Properties.Scheduler.repl_Step + " " + step.Type;
                    case ACTION_NAME: return step.Title;
                    // "G" is the general date and long time pattern of the current culture.
                    case DATETIME: return step.SourceStep.LastDoneTime.ToString( "G" );
                    case RESULT: return step.SourceStep.LastResult.ToString();
                }

                return key;
            };

            // The send flags come from the step, but the address and templates come from the task
            // settings.
            string mail = CheckMail( settings, step.SourceStep.LastResult.Success, step.MailSendOnSuccess, step.MailSendOnFail );
            BaseSend( settings, mail, replace );
        }

        /// <summary>
        /// Send report of end of all task.
        /// </summary>
        public void SendOnEnd ( TaskInProgress task, TaskSettings settings )
        {
            if ( !BaseCheck( settings ) ) return;

            Func<string, string, string> replace = ( s, fmt ) =>
                {
                    string key = "%" + s + "%";
                    switch ( key )
                    {
                        case ACTION: return Properties.Scheduler.repl_Task + " Steps count [" + task.StepCount + "] ";
                        case ACTION_NAME: return task.SourceTask.Title;
                        // The task report stamps the time when the mail is built, not a time
                        // stored on the task.
                        case DATETIME: return DateTime.Now.ToString( "G" );
                        case RESULT: return task.SourceTask.LastResultCol;
                    }

                    return key;
                };

            Func<string, string, string> body_replace = ( s, fmt ) =>
                {
                    string key = "%" + s + "%";
                    switch ( key )
                    {
                        case ACTION: return Properties.Scheduler.repl_Task + " Steps count [" + task.StepCount + "] ";
                        case ACTION_NAME:
                            // In the body only, ACTION_NAME expands to the title followed by one
                            // line per step, with its title, type and last result, while the
                            // subject keeps just the title.
                            var builder = new System.Text.StringBuilder(task.SourceTask.Title);
                            builder.AppendLine();
                            foreach (var step in task.GetSteps())
                            {
                                builder.AppendFormat("Step[{0}-{1}]:{2}\r\n", step.Title, step.Type, step.LastResult);
                            }
                            return builder.ToString();
                        case DATETIME: return DateTime.Now.ToString( "G" );
                        case RESULT: return task.SourceTask.LastResultCol;
                    }

                    return key;
                };

            // Unlike the step report, the send flags here come from the task settings.
            string mail = CheckMail( settings, task.Successed, settings.MailSendOnSuccess, settings.MailSendOnFail );
            BaseSend( settings, mail, replace, body_replace );
        }
    }
}
