using System;

namespace CommonAttributes.PropertyEditor
{
    /// <summary>
    /// Признак, что свойство показывается в специальной группе.
    /// Не влияет на сортировку
    /// </summary>
    [AttributeUsage(AttributeTargets.Property, AllowMultiple = true)]
    public class GroupForItemAttribute : Attribute
    {
        /// <summary>
        /// Several groups may be attached to one property, because AllowMultiple is true.
        /// </summary>
        public string GroupUID { get; private set; }

        public GroupForItemAttribute(string groupUid)
        {
            GroupUID = groupUid;
        }
    }
}
