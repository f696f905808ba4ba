/*
 * A generic setting holding an enabled flag and a value of T, raising Changed whenever either one
 * is assigned a different value. Name is set only by the constructor that takes an id and a name.
 * The other constructors leave Name null and keep the base entity's default id.
 */
using System;

namespace MediaPlanner.ObjectModel
{
    public class Setting<T> : BusinessEntity
    {
        #region Events

        public event EventHandler Changed;

        #endregion

        #region Fields

        private readonly string name;
        private bool enabled;
        private T value;

        #endregion

        #region Constructors

        public Setting()
            : this(false, default(T))
        {
        }

        public Setting(bool enabled)
            : this(enabled, default(T))
        {
        }

        public Setting(bool enabled, T value)
        {
            this.enabled = enabled;
            this.value = value;
        }

        public Setting(int id, string name)
            : base(id)
        {
            this.name = name;
        }

        #endregion

        #region Properties

        public string Name
        {
            get { return name; }
        }

        public bool Enabled
        {
            get { return enabled; }
            set
            {
                // Assigning the current flag raises no event.
                if (enabled == value)
                    return;

                enabled = value;
                OnChange(EventArgs.Empty);
            }
        }

        public T Value
        {
            get { return value; }
            set
            {
                // A null assignment always stores the value and raises Changed, even when the old
                // value was also null. A non-null value equal to the old one is ignored; for
                // example, setting 5 when the value is 5 raises nothing.
                if (value != null && value.Equals(this.value))
                    return;

                this.value = value;
                OnChange(EventArgs.Empty);
            }
        }

        #endregion

        #region Methods

        protected virtual void OnChange(EventArgs e)
        {
            // Always passes EventArgs.Empty, whatever e is given.
            if (Changed != null)
                Changed(this, EventArgs.Empty);
        }

        #endregion
    }
}
