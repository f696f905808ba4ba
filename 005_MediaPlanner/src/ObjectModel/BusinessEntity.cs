/*
 * Base for persisted entities identified by an integer id, where a negative id means not yet
 * saved. Equality compares ids unless both sides are new, in which case only the same instance is
 * equal; Equals also requires identical runtime types.
 */
using System;

namespace MediaPlanner.ObjectModel
{
	[Serializable]
	public abstract class BusinessEntity
	{
		private int id;

		public BusinessEntity() : this(-1)
		{
		}

		public BusinessEntity(int id)
		{
			this.id = id;
		}

		public int Id
		{
			get { return id; }
			set { id = value; }
		}

		public bool IsNew()
		{
			return id < 0;
		}

		public override bool Equals(object obj)
		{
			if (object.ReferenceEquals(this, obj))
			{
				return true;
			}

			if (obj != null && GetType() == obj.GetType())
			{
				BusinessEntity other = (BusinessEntity)obj;
				return this == other;
			}

			return false;
		}

		/// <summary>
		/// An id of -1 falls back to the instance hash, matching reference equality for new
		/// entities; any other id combines the type's hash with the id.
		/// </summary>
		public override int GetHashCode()
		{
			if (id == -1)
			{
				return base.GetHashCode();
			}

			return GetType().GetHashCode() ^ Id;
		}

		public static bool operator ==(BusinessEntity entity1, BusinessEntity entity2)
		{
			if ((object)entity1 != null && (object)entity2 != null)
			{
				// Example: ids 5 and 5 are equal, ids 5 and -1 are not, and two entities with id
				// -1 are equal only if they are the same object. This operator itself does not
				// compare types.
				if (!entity1.IsNew() || !entity2.IsNew())
				{
					return entity1.id == entity2.id;
				}

				return object.ReferenceEquals(entity1, entity2);
			}

			return (object)entity1 == null && (object)entity2 == null;
		}

		public static bool operator !=(BusinessEntity entity1, BusinessEntity entity2)
		{
			return !(entity1 == entity2);
		}
	}
}
