using System;
using System.Reflection;
using Solrovan;
using Solrovan.Actions;

namespace D3API.Common.Action
{
    /// <summary>
    /// An action made of a delegate: the extender supplies the code, the ids and the texts, and
    /// optionally a factory of the action's arguments. A delegate method marked
    /// [Requirement("Thread", "Main")] must run on the main thread.
    /// </summary>
    public class DelegateAction : IAction, IActionDescription
    {
        private readonly Action<IAction, object, object, IProgressCallback> _Do;
        private readonly Func<IAction, ICloneable> _CreateArgs;

        public DelegateAction(object icon, Action<IAction, object, object> do_action, Func<IAction, ICloneable> create_args,
                              string uid, string title, string description)
            : this(icon, (a, target, args, progress) => do_action(a, target, args), create_args, uid, title, description)
        {
            IsMainThread = RequiresMainThread(do_action.Method);
        }

        public DelegateAction(object icon, Action<IAction, object, object, IProgressCallback> do_action, Func<IAction, ICloneable> create_args,
                              string uid, string title, string description)
        {
            Icon = icon;
            _Do = do_action;
            _CreateArgs = create_args;
            UID = uid;
            Title = title;
            Description = description;
            IsMainThread = RequiresMainThread(do_action.Method);
        }

        private static bool RequiresMainThread(MethodInfo method)
        {
            foreach (Requirement r in method.GetCustomAttributes(typeof(Requirement), true))
                if (r.Name == "Thread" && "Main".Equals(r.Value)) return true;
            return false;
        }

        public object Icon { get; private set; }
        public string UID { get; private set; }
        public string Title { get; private set; }
        public string Description { get; private set; }
        public bool IsMainThread { get; private set; }

        public IActionDescription Info { get { return this; } }

        /// <summary>
        /// A new set of arguments for this action, or null when it takes none.
        /// </summary>
        public ICloneable CreateArgs()
        {
            return _CreateArgs == null ? null : _CreateArgs(this);
        }

        public bool CanDo(object target, object args) { return true; }

        public void Do(object target, object args) { Do(target, args, null); }

        public void Do(object target, object args, IProgressCallback progress)
        {
            _Do(this, target, args, progress);
        }
    }
}
