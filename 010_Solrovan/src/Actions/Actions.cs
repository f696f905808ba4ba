/*
 * Contracts for actions and their providers. An action carries a unique description, is checked
 * with CanDo and run with Do against a target and arguments, and an extender lists the actions it
 * offers for a target. Progress and cancellation interfaces let long work report and be stopped.
 */
using System;
using System.Collections.Generic;

namespace Solrovan.Actions
{
    public interface ICancellable
    {
        void Cancel();
        bool IsCancelRequested { get; }
    }

    public interface IProgressCallback
    {
        string Status { get; set; }
        string Title { get; set; }
        string Text { get; set; }
        double From { get; set; }
        double To { get; set; }
        double Position { get; set; }
        double Progress { get; }
        ICancellable Cancellable { get; set; }
    }

    public interface IActionDescription : IUnique
    {
        string Title { get; }
        string Description { get; }
    }

    public interface IAction
    {
        IActionDescription Info { get; }
        bool CanDo(object target, object args);
        void Do(object target, object args);
    }

    /// <summary>
    /// A plug-in that offers actions for a target (for menus: "Extenders").
    /// </summary>
    public interface IActionExtender
    {
        IEnumerable<IAction> GetActionsFor(object target);
    }
}
