/*
 * Models named mouse actions, each holding a list of click details that is written back into a
 * bound property. MouseActionItem owns a DetailList whose changing members call RefreshContent
 * after every change. MouseClickActionItem implements that callback by rebuilding an
 * ImmutableList<MouseClickInfo> from the details and setting it on the bound object through
 * reflection. BindToProperty fills the list from the property's current value while a flag blocks
 * that writeback. MouseActionItemDetail is a value-like triple of double-click flag, modifier keys
 * and buttons, compared field by field and shown as localized text.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Windows.Forms;
using storm.controls.planningGrid;
using System.Reflection;
using D3API.Common.Generic;
using storm.controls;

namespace MediaPlanner {
	abstract class MouseActionItem {
		private readonly DetailList clicks;
		private readonly string name;

		public MouseActionItem(string name) {
			this.name = name;
			// The list keeps a reference back to this item so that each change it makes can call
			// RefreshContent.
			clicks = new DetailList(this);
		}

		/// <summary>
		/// DetailList calls this after Insert, RemoveAt, Clear and a changing indexer set; Add and
		/// Remove go through Insert and RemoveAt, so each change triggers one call.
		/// </summary>
		protected abstract void RefreshContent();

		public string Name {
			get { return name; }
		}


		public IList<MouseActionItemDetail> Clicks {
			get { return clicks; }
		}

		public abstract bool AllowDoubleClick { get; }

		public override string ToString() {
			return name;
		}

		private class DetailList : IList<MouseActionItemDetail> {
			private readonly MouseActionItem owner;
			private readonly List<MouseActionItemDetail> data = new List<MouseActionItemDetail>();

			public DetailList(MouseActionItem owner) {
				this.owner = owner;
			}

			#region IList<MouseActionItemDetail> Members

			public int IndexOf(MouseActionItemDetail item) {
				return data.IndexOf(item);
			}

			public void Insert(int index, MouseActionItemDetail item) {
				data.Insert(index, item);
				owner.RefreshContent();
			}

			public void RemoveAt(int index) {
				data.RemoveAt(index);
				owner.RefreshContent();
			}

			public MouseActionItemDetail this[int index] {
				get {
					return data[index];
				}
				set {
					// This uses MouseActionItemDetail's field-wise ==, so assigning an equal
					// detail (same flag, keys and buttons) changes nothing and skips the refresh.
					if(data[index] == value) {
						return;
					}
					data[index] = value;
					owner.RefreshContent();
				}
			}

			#endregion

			#region ICollection<MouseActionItemDetail> Members

			public void Add(MouseActionItemDetail item) {
				// Appending is an insert at Count, so the refresh happens once, inside Insert.
				Insert(Count, item);
			}

			public void Clear() {
				data.Clear();
				owner.RefreshContent();
			}

			public bool Contains(MouseActionItemDetail item) {
				return data.Contains(item);
			}

			public void CopyTo(MouseActionItemDetail[] array, int arrayIndex) {
				data.CopyTo(array, arrayIndex);
			}

			public int Count {
				get { return data.Count; }
			}

			public bool IsReadOnly {
				get { return false; }
			}

			public bool Remove(MouseActionItemDetail item) {
				// List.IndexOf uses the overridden Equals, so the first detail equal by fields is
				// removed, not necessarily the same instance.
				int index = IndexOf(item);
				if(index == -1) {
					return false;
				}
				RemoveAt(index);
				return true;
			}

			#endregion

			#region IEnumerable<MouseActionItemDetail> Members

			public IEnumerator<MouseActionItemDetail> GetEnumerator() {
				return data.GetEnumerator();
			}

			#endregion

			#region IEnumerable Members

			System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator() {
				return GetEnumerator();
			}

			#endregion
		}
	}

	class MouseClickActionItem : MouseActionItem {
		private object editingObject;
		private PropertyInfo editingProperty;
		/// <summary>
		/// True only while BindToProperty repopulates Clicks, so its Clear and Add calls don't
		/// write a partial list back into the property.
		/// </summary>
		private bool suppressRefreshContent = false;

		public MouseClickActionItem(string name) : base(name) { }

		/// <summary>
		/// The property is found by name, and its value must be an
		/// ImmutableList&lt;MouseClickInfo&gt; for the cast to succeed; the target is stored before
		/// the list is rebuilt.
		/// </summary>
		public void BindToProperty(object editingObject, string name) {
			this.suppressRefreshContent = true;
			this.editingObject = editingObject;
			this.editingProperty = editingObject.GetType().GetProperty(name);

			this.Clicks.Clear();

			var values = (ImmutableList<MouseClickInfo>) editingProperty.GetValue(editingObject, new object[0]);
			
			foreach(var value in values) {
				this.Clicks.Add(new MouseActionItemDetail( value.IsDoubleClick, value.ModifierKeys, value.MouseButtons));
			}

			this.suppressRefreshContent = false;
		}

		protected override void RefreshContent() {
			// Does nothing until BindToProperty has set a target, and nothing while it is
			// repopulating.
			if(this.editingObject == null || this.editingProperty == null || this.suppressRefreshContent) {
				return;
			}
			var info = new List<MouseClickInfo>();
			foreach(var click in Clicks) {
				// Buttons are passed here before modifier keys, the reverse of the order
				// MouseActionItemDetail's constructor takes.
				info.Add(new MouseClickInfo(click.IsDoubleClick, click.Buttons, click.ModifierKeys));
			}

			
			// Each change replaces the property value with a new immutable list holding the whole
			// current set of clicks.
			editingProperty.SetValue(editingObject, new ImmutableList<MouseClickInfo>(info), new object[0]);
		}

		public override bool AllowDoubleClick {
			get {
				return true;
			}
		}
	}

	class MouseActionItemDetail {
		public readonly bool IsDoubleClick;
		public readonly Keys ModifierKeys;
		public readonly MouseButtons Buttons;

		public MouseActionItemDetail(bool isDoubleClick, Keys modifierKeys, MouseButtons buttons) {
			this.IsDoubleClick = isDoubleClick;
			this.ModifierKeys = modifierKeys;
			this.Buttons = buttons;
		}

		/// <summary>
		/// Details are equal when all three fields match; null equals only null.
		/// </summary>
		public static bool operator==(MouseActionItemDetail a, MouseActionItemDetail b) {
			if(object.ReferenceEquals(a, b)) {
				return true;
			} else if(object.ReferenceEquals(a, null) || object.ReferenceEquals(b, null)) {
				return false;
			} else {
				return a.IsDoubleClick == b.IsDoubleClick && a.ModifierKeys == b.ModifierKeys && a.Buttons == b.Buttons;
			}
		}
		public static bool operator !=(MouseActionItemDetail a, MouseActionItemDetail b) {
			return !(a == b);
		}

		public override bool Equals(object obj) {
			return obj is MouseActionItemDetail && ((MouseActionItemDetail) obj) == this;
		}


		public override int GetHashCode() {
			// Every instance returns the same hash, which stays consistent with field-based
			// equality.
			return 0;
		}

		/// <summary>
		/// Modifiers always appear in Ctrl, Alt, Shift order, then the click kind, a space and the
		/// button name; for example, Control|Shift with a double left click gives "Ctrl + Shift +
		/// ", the double-click text, a space and the left-button text. A button value other than
		/// exactly left, right or middle adds no button text.
		/// </summary>
		public override string ToString() {
			var builder = new StringBuilder();
			if(this.ModifierKeys != Keys.None) {
				if((this.ModifierKeys & Keys.Control) != 0) {
					builder.Append("Ctrl + ");
				}
				if((this.ModifierKeys & Keys.Alt) != 0) {
					builder.Append("Alt + ");
				}
				if((this.ModifierKeys & Keys.Shift) != 0) {
					builder.Append("Shift + ");
				}
			}

			if(this.IsDoubleClick) {
				builder.Append(Properties.Resources.Str_DoubleClick);
			}  else {
				builder.Append(Properties.Resources.Str_SingleClick);
			}

			builder.Append(" ");

			if(this.Buttons == MouseButtons.Left) {
				builder.Append(Properties.Resources.Str_LeftMouseButton);
			}
			else if(this.Buttons == MouseButtons.Right) {
				builder.Append(Properties.Resources.Str_RightMouseButton);
			}
			else if(this.Buttons == MouseButtons.Middle) {
				builder.Append(Properties.Resources.Str_MiddleMouseButton);
			}

			return builder.ToString();
		}
	}

}
