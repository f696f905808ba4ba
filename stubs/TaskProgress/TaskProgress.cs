// Stand-in for the outside TaskProgress library (task progress records shown in a progress
// window). It needs Solrovan.Actions.IProgressCallback, so it is compiled into Solrovan.csproj.
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using Solrovan.Actions;

namespace TaskProgress
{
    /// <summary>
    /// The progress of one task, as shown in one row of the progress window.
    /// </summary>
    public interface ITaskProgress : IProgressCallback
    {
    }

    /// <summary>
    /// The tasks of one run; the progress window follows its changes.
    /// </summary>
    public interface ITaskBatch : IList<ITaskProgress>, INotifyCollectionChanged
    {
    }

    /// <summary>
    /// A task's progress, written by the task's thread and read by the window.
    /// </summary>
    public class TaskProgressImpl : ITaskProgress
    {
        public string Status { get; set; }
        public string Title { get; set; }
        public string Text { get; set; }
        public double From { get; set; }
        public double To { get; set; }
        public double Position { get; set; }
        public ICancellable Cancellable { get; set; }

        /// <summary>
        /// Position within From..To as 0..1.
        /// </summary>
        public double Progress
        {
            get
            {
                double range = To - From;
                return range <= 0 ? 0 : Math.Max(0, Math.Min(1, (Position - From) / range));
            }
        }
    }
}
