/*
 * Marks one property with a localized column title and a hidden flag, both given at construction;
 * the attribute is not inherited.
 */
using NetHelpers.Localized;
using System;

namespace CommonAttributes.PropertyEditor
{
    /// <summary>
    /// атрибут для упрощения формирования дефолтного DataTemplate для TreeListView
    /// </summary>
    [AttributeUsage(AttributeTargets.Property, AllowMultiple = false, Inherited = false)]
    public class GridColumnAttribute : LocalizedDisplayNameAttribute
    {
        /// <summary>
        /// The constructor never sets this, so it stays null unless assigned as a named argument.
        /// </summary>
        public string GridColName { get; set; }

        public bool IsHidden { get; set; }

        public GridColumnAttribute(string resourceName, Type tRres, bool hidden) :
                base(resourceName, tRres)
        {
            IsHidden = hidden;
        }
    }
}
