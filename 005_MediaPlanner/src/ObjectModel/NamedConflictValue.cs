/*
 * A ConflictValue whose Name is the text Utils.ConflictToString gives for its Conflict; its
 * constructors only forward to the base class.
 */
using MediaPlanner.ObjectModel;

namespace MediaPlanner.ObjectModel
{
	public class NamedConflictValue : ConflictValue
	{

		public NamedConflictValue()
			: base() { }

		public NamedConflictValue(Conflicts conflict)
			: base(conflict) { }

		public NamedConflictValue(Conflicts conflict, bool check)
			: base(conflict, check) { }

		public override string Name
		{
			get { return Utils.ConflictToString(Conflict); }
		}
	}
}
