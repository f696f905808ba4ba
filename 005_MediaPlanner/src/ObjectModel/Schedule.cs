/*
 * A serializable entity with a name, path, user name and nullable Disabled value. The copy
 * constructor and Clone both produce a new Schedule with the same Id and the same four values. The
 * strings start as empty rather than null, and ToString returns the name.
 */
using System;

namespace MediaPlanner.ObjectModel
{
    [Serializable]
    public class Schedule : BusinessEntity, ICloneable
    {
        #region Фields

        private string name = string.Empty;
        private string path = string.Empty;
        private string userName = string.Empty;
        private int? disabled;

        #endregion

        #region Construcrors

        public Schedule()
        {
        }

        public Schedule(int id)
            : base(id)
        {
        }

        /// <summary>
        /// Produces the same result as Clone, but as a constructor.
        /// </summary>
        public Schedule(Schedule schedule)
            : base(schedule.Id)
        {
            Name = schedule.Name;
            UserName = schedule.UserName;
            Path = schedule.Path;
            Disabled = schedule.Disabled;
        }

        #endregion

        #region Propertyes

        public string Name
        {
            get { return name; }
            set { name = value; }
        }

        public string Path
        {
            get { return path; }
            set { path = value; }
        }

        public string UserName
        {
            get { return userName; }
            set { userName = value; }
        }

        public int? Disabled
        {
            get { return disabled; }
            set { disabled = value; }
        }

        #endregion

        #region Methods

        public override string ToString()
        {
            return name;
        }

        #endregion

        #region ICloneable Members

        public object Clone()
        {
            return new Schedule(Id) { Name = this.Name, UserName = this.UserName, Path = this.Path, Disabled = this.Disabled };
        }

        #endregion
    }
}
