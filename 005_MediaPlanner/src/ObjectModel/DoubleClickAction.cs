/*
 * Serializable pair of a DoubleClickActions value and a flag saying whether it is in use; the
 * parameterless constructor leaves both at their defaults.
 */
using System;

namespace MediaPlanner.ObjectModel
{
	[Serializable]
	public class DoubleClickAction
	{
		private bool useAction;
		private DoubleClickActions action;

		public DoubleClickAction()
		{
		}

		public DoubleClickAction(DoubleClickActions action, bool useAction)
		{
			this.action = action;
			this.useAction = useAction;
		}

		public DoubleClickActions Action
		{
			get { return action; }
			set { action = value; }
		}

		public bool UseAction
		{
			get { return useAction; }
			set { useAction = value; }
		}
	}
}
