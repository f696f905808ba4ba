/*
 * An extender maps an action to a UI command, which supplies its group and a target's display
 * name.
 */
using System;
using Solrovan.Actions;

namespace Solrovan.UICommands
{
    public interface IUICommand
    {
        string Group { get; }
        string GetDisplayNameForActionTarget(Object target, Object arguments);
    }

    public interface IUICommandExtender : IActionExtender
    {
        IUICommand GetUICommandForAction(IAction action);
    }
}
