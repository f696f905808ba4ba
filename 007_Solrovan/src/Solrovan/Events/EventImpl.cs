/*
 * Wraps a native event record: Type copies the event name out as a managed string, and Clone
 * deep-copies the event's base node. Both Dispose paths call the same Finalizer routine before
 * base disposal, which runs in a finally block.
 */
using System;

namespace Solrovan.Events
{
	unsafe partial class EventImpl : NcNodeVC, IEvent
	{
		unsafe NativeRecord12A* NativeEvent;
		bool Destroy;

		unsafe public string Type
		{
			get
			{
				return new string(FieldBinder.CUR_DOING_GOOD_ev_name_get(NativeEvent));
			}
		}

		void FinalFree() { Finalizer(); }

		void FreeNative() { Finalizer(); }

		unsafe public virtual object Clone()
		{
			// The clone wraps a deep copy of the event's base node rather than sharing the
			// original native pointer.
			return new EventImpl((NC_NODE*)ModelTool.DeepCopyNCNode(FieldBinder.CUR_DOING_GOOD_p_base_ev_get(this.NativeEvent)));
		}

		protected override void Dispose(bool disposing)
		{
		#region [Workaround VS Performance impact about Finalizable Types in Generics]
		// Explicit and finalizer disposal take the same route, and base.Dispose always runs
		// through finally even if Finalizer throws.
		if (disposing) 
		{
			try
			{
				FreeNative();
			}
			finally
			{
				base.Dispose(true);
			}
		}
		else
		{
			try
			{
				FinalFree();
			}
			finally
			{
				base.Dispose(false);
			}
		}
		#endregion //[Workaround VS Performance impact about Finalizable Types in Generics]
		}
	}
}
