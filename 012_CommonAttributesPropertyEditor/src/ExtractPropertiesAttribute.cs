using NetHelpers.Localized;
using System;

namespace CommonAttributes.PropertyEditor
{
    /// <summary>
    /// Тег для свойств, которые содержат набор собственных свойств для редактирования
    /// </summary>
    [AttributeUsage(AttributeTargets.Property)]
    public class ExtractPropertiesAttribute : LocalizedDisplayNameAttribute
    {
        /// <summary>
        /// Set only through a constructor, so each use of the attribute fixes its context when
        /// declared.
        /// </summary>
        public UsageContextEnum UsageContext { get; private set; }

        /// <summary>
        /// Текст, с которым будут отображаться свойства.
        /// например NotificationEvent => "Свойства события".
        /// Или, если не задано - будет возвращен Resource Key
        /// </summary>
        public string PostfixProperties
        {
            get
            {
                // Falls back to the resource key when the localized caption is null or empty.
                if (!string.IsNullOrEmpty(DisplayName))
                    return DisplayName;
                return ResourceKey;
            }
        }

        /// <summary>
        /// No resource key is passed here, so the caption comes from the base attribute defaults.
        /// </summary>
        public ExtractPropertiesAttribute(UsageContextEnum _context)
        {
            UsageContext = _context;
        }

        /// <summary>
        /// The key is passed to the base for lookup in resourceType, and PostfixProperties returns
        /// it if lookup yields nothing.
        /// </summary>
        public ExtractPropertiesAttribute(string postfixPropertiesResourceKey, Type resourceType, UsageContextEnum _context) :
                base(postfixPropertiesResourceKey, resourceType)
        {
            UsageContext = _context;
        }
    }
}
