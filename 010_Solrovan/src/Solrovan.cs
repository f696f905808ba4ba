/*
 * Defines shared types for schedules and actions: a static ScheduleManager facade wired by
 * SolrovanEnvironment.Init, exceptions for results and settings, progress and cancellation
 * helpers, and small attribute and data classes. ProgressCallbackProxy forwards each member to an
 * optional inner callback. Its Progress comes from the Percent extension, which reads From, To and
 * Position back through the proxy. CancellableImpl supplies the flag that the IsCancelled and
 * Cancel extensions consult through a callback's Cancellable.
 */
using System;
using System.Windows.Forms;
using System.Xml.Serialization;
using System.Net.Mail;

using D23s = Solrovan.Sys;
using D23Actions = Solrovan.Actions;

namespace Solrovan
{
    /// <summary>
    /// Flags that choose what is written when a schedule is serialized; each one is false until
    /// set.
    /// </summary>
    public class ScheduleSerializeOptions : ISerializeOptions
    {
        public bool PElemSaveID;
        public bool PElemSaveSubjectText;
        public bool BlkSaveFileName;
        public bool SaveForEditLog;
        public bool SaveChildren;
    };
}
namespace Solrovan.AirSchedule
{
    /// <summary>
    /// Static facade over the air-schedule service; Implementation is assigned only by
    /// SolrovanEnvironment.Init, so any call before Init throws a NullReferenceException.
    /// </summary>
    public static class ScheduleManager
    {
        internal static IScheduleManager Implementation;

        public static IScheduleFolder[] GetScheduleFolders(bool only_user_available)
        {
            return Implementation.GetScheduleFolders(only_user_available);
        }

        public static IScheduleFolder GetDefaultSchedule()
        {
            return Implementation.GetDefaultSchedule();
        }

        public static IScheduleFolder GetScheduleFolder(string schedule_folder)
        {
            return Implementation.GetScheduleFolder(schedule_folder);
        }
    }

    public class FileEditInfo
    {
        public String Operation;
        public String Reason;
        public String Comment;
    };

}  // end of namespace  Solrovan.AirSchedule

namespace Solrovan
{
    /// <summary>
    /// Pairs a success flag with the message, so an action can end through an exception and still
    /// report success. The constructor taking only a message and an inner exception always marks
    /// failure.
    /// </summary>
    public class ActionResultException : Exception
    {
        private bool _Success = true;
        public ActionResultException(string message,Exception inner_exception) : base(message, inner_exception)
        {
            _Success = false;
        }
        public ActionResultException(bool success, string message) : base(message)
        {
            _Success = success;
        }
        public ActionResultException(bool success, string message, Exception inner_exception) : base(message, inner_exception)
        {
            _Success = success;
        }

        public bool Success { get { return _Success; } }

        /// <summary>
        /// A success prints only "OK". A failure prints "Failed : " followed by the standard
        /// exception text with type, message and stack trace.
        /// </summary>
        public override string ToString()        
        {
            string msg = Success ? "OK" : "Failed";
            if (!Success) msg += " : " + base.ToString();
            return msg;
        }
    };

    public class DigiTunableSettingsException : System.Exception
    {
        public DigiTunableSettingsException(string message) : base(message) { }
    }
}

namespace Solrovan.Actions
{
    public static class ProgressCallbackExtension
    {
        /// <summary>
        /// Zero when From equals To, which Percent treats as 0% to avoid dividing by zero.
        /// </summary>
        public static double Range(this IProgressCallback progress)
        {
            return progress.To - progress.From;
        }

        /// <summary>
        /// Example: From 10, To 30, Position 15 gives (15-10)*100/20 = 25. The result is not
        /// clamped, so a Position outside the range gives a value below 0 or above 100.
        /// </summary>
        public static double Percent(this IProgressCallback progress)
        {
            if (Range(progress) == 0) return 0;
            return (progress.Position - progress.From)*100/ Range(progress);
        }
        
        /// <summary>
        /// A callback without a Cancellable counts as not cancelled.
        /// </summary>
        public static bool IsCancelled(this IProgressCallback progress)
        {
            ICancellable cancellable = progress.Cancellable;
            if (cancellable == null) return false;
            return cancellable.IsCancelRequested;
        }

        /// <summary>
        /// Returns false when there is nothing to cancel; otherwise it requests cancellation and
        /// returns the resulting IsCancelRequested, which CancellableImpl reports as true.
        /// </summary>
        public static bool Cancel(this IProgressCallback progress)
        {
            ICancellable cancellable = progress.Cancellable;
            if (cancellable == null) return false;
            cancellable.Cancel();
            return cancellable.IsCancelRequested;
        }
    };

    /// <summary>
    /// Cancel only acts on the first call. The flag is set before OnCancelAction runs, so the
    /// callback already sees IsCancelRequested as true, and re-entrant calls from inside the
    /// callback return at once.
    /// </summary>
    public class CancellableImpl : ICancellable
    {
        private bool Cancelled = false;
        public Action OnCancelAction;

        public CancellableImpl() { }
        public CancellableImpl(Action on_cancel) { OnCancelAction = on_cancel; }

        public void Cancel()
        {
            if (Cancelled) return;
            Cancelled = true;
            if (OnCancelAction != null) OnCancelAction();
        }

        public bool IsCancelRequested
        {
            get
            {
                return Cancelled;
            }
        }
    };

    public class ProgressCallbackProxy : IProgressCallback
    {
        /// <summary>
        /// Can be replaced at any time. With no inner callback, reads give an empty string, 0 or
        /// null and writes are dropped.
        /// </summary>
        public IProgressCallback ProxyCallback { get; set; }

        public ProgressCallbackProxy(IProgressCallback ipc)
        {
            ProxyCallback = ipc;
        }

       #region IProgressCallback implementation
       public string Status
       {
           get
           {
               if (ProxyCallback != null)
                   return ProxyCallback.Status;
               return String.Empty;
           }
           set
           {
               if (ProxyCallback != null)
                   ProxyCallback.Status = value;
           }
       }

       public string Title
       {
           get
           {
               if (ProxyCallback != null)
                   return ProxyCallback.Title;
               return String.Empty;
           }
           set
           {
               if (ProxyCallback != null)
                   ProxyCallback.Title = value;
           }
       }

       public string Text
       {
           get
           {
               if (ProxyCallback != null)
                   return ProxyCallback.Text;
               return String.Empty;
           }
           set
           {
               if (ProxyCallback != null)
                   ProxyCallback.Text = value;
           }
       }

       public double From
       {
           get
           {
               if (ProxyCallback != null)
                   return ProxyCallback.From;
               return 0;
           }
           set
           {
               if (ProxyCallback != null)
                   ProxyCallback.From = value;
           }
       }

       public double To
       {
           get
           {
               if (ProxyCallback != null)
                   return ProxyCallback.To;
               return 0;
           }
           set
           {
               if (ProxyCallback != null)
                   ProxyCallback.To = value;
           }
       }

       public double Position
       {
           get
           {
               if (ProxyCallback != null)
                   return ProxyCallback.Position;
               return 0;
           }
           set
           {
               if (ProxyCallback != null)
                   ProxyCallback.Position = value;
           }
       }

       public double Progress
       {
           // Computed from this proxy's From, To and Position rather than from the inner
           // callback's Progress, so it is 0 when no inner callback is set.
           get { return this.Percent(); }
       }

       public ICancellable Cancellable
       {
           get
           {
               if (ProxyCallback != null)
                   return ProxyCallback.Cancellable;
               return null;
            }
           set
           {
               if (ProxyCallback != null)
                   ProxyCallback.Cancellable = value;
           }
       }        
       #endregion
    };
}  // end of namespace  Solrovan.Actions

namespace Solrovan
{
    /// <summary>
    /// A name and value pair attached to a class or method; AllowMultiple lets several be stacked
    /// on one target.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class | AttributeTargets.Method, AllowMultiple = true)]
    public class Requirement : System.Attribute
    {
        public string Name;
        public object Value;

        public Requirement(string name, object value)
        {
            Name = name;
            Value = value;
        }            
    }

    /// <summary>
    /// Row holder for tree data: an int id and its parent id, a string id, a timestamp and an XML
    /// payload, each settable without checks.
    /// </summary>
    public class DataTreeItem
    {
        private int id;
        private int parentId;
        private string strId;
        private long tmStamp;
        private string xmlVal;

        public int Id
        {
            get { return id; }
            set { id = value; }
        }

        public int ParentId
        {
            get { return parentId; }
            set { parentId = value; }
        }
        
        public string StrId
        {
            get { return strId; }
            set { strId = value; }
        }

        public long TmStamp
        {
            get { return tmStamp; }
            set { tmStamp = value; }
        }

        public string XmlVal
        {
            get { return xmlVal; }
            set { xmlVal = value; }
        }
    }
} // end of Solrovan namespace

namespace Solrovan.Plugins
{
    /// <summary>
    /// Names a type the decorated plugin class requires; the attribute can be repeated to list
    /// several types.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public class DependsFrom : System.Attribute
    {
        private Type _RequiredType;

        public Type RequiredType { get { return _RequiredType; } }

        public DependsFrom(Type required_type)
        {
            _RequiredType = required_type;
        }
    }
} // end of Solrovan.Plugins namespace
