using NetHelpers.Localized;
using System;

namespace CommonAttributes.PropertyEditor
{
    /// <summary>
    /// Тег для помещения группы в закладку. Закладки обязательны
    /// </summary>
    [AttributeUsage(AttributeTargets.Class | AttributeTargets.Interface, AllowMultiple = true)]
    public class GroupForTabAttribute : LocalizedDisplayNameAttribute
    {
        /// <summary>
        /// Orders groups within a tab; it is never set by the constructor, so it stays 0 unless
        /// given.
        /// </summary>
        public int Order { get; set; }

        /// <summary>
        /// Код закладки, в которой располагается группа
        /// </summary>
        public string ParentTabUID { get; private set; }

        public override string DisplayName
        {
            get
            {
                // An empty localized caption falls back to GroupUID, which by default is the
                // resource key.
                if (!string.IsNullOrEmpty(base.DisplayName))
                    return base.DisplayName;
                return GroupUID;
            }
        }

        /// <summary>
        /// Код группы свойств.
        /// По умолчанию ключ ресурса
        /// </summary>
        public string GroupUID { get; set; }

        /// <summary>
        /// GroupUID starts as the resource key, but it has a public setter and may be overridden.
        /// </summary>
        public GroupForTabAttribute(string resource, Type t, string parentTabUid)
            : base(resource,t)
        {
            GroupUID = resource;
            ParentTabUID = parentTabUid;
        }
    }
}
