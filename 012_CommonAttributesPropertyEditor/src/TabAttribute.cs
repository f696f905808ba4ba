/*
 * Declares a tab on a class or interface, several per type and inherited by subclasses, with an
 * Order and a TabUID that starts as the resource key.
 */
using NetHelpers.Localized;
using System;

namespace CommonAttributes.PropertyEditor
{
   /// <summary>
    /// Тег для свойства, используется для упорядочения закладок
    /// </summary>
    [AttributeUsage(AttributeTargets.Class | AttributeTargets.Interface, AllowMultiple = true, Inherited = true)]
    public class TabAttribute : LocalizedDisplayNameAttribute
    {
        public int Order { get; set; }

        public override string DisplayName
        {
            get
            {
                // A null or empty localized name falls back to TabUID, so the tab still shows its
                // key.
                if (!string.IsNullOrEmpty(base.DisplayName))
                    return base.DisplayName;
                return TabUID;
            }
        }

        public string TabUID { get; set; }

        public TabAttribute(string resourceKey, System.Type resourceType) :
            base(resourceKey, resourceType)
        {
            TabUID = resourceKey;
        }
    }
}
