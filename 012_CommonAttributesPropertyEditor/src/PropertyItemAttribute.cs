using NetHelpers.Localized;
using System;

namespace CommonAttributes.PropertyEditor
{
    [AttributeUsage(AttributeTargets.Property, AllowMultiple = false, Inherited = false)]
    public class PropertyItemAttribute : LocalizedDisplayNameAttribute
    {
        /// <summary>
        /// Только для чтения 
        /// </summary>
        public bool IsReadOnly { get; set; }

        /// <summary>
        /// Not set by the constructor, so it stays 0 unless given in the attribute usage.
        /// </summary>
        public int Order { get; set; }

        /// <summary>
        /// Идентификатор редактора.
        /// Используется в Factory.
        /// Как правило - имя класса
        /// </summary>
        public string EditorId { get; set; }

        /// <summary>
        /// Параметр конструкции
        /// </summary>
        public object FactoryParameter { get; set; }

        /// <summary>
        /// Идентификатор свойства
        /// По умолчанию - ключ ресурса
        /// Если указано - должно быть уникальным в пределах одного объекта (сущности, представленной в карточе)
        /// </summary>
        public string PropertyUID { get; set; }

        /// <summary>
        /// When PropertyUID is replaced by a custom value, that value is the fallback caption
        /// instead of the resource key.
        /// </summary>
        public override string DisplayName
        {
            get
            {
                if (!string.IsNullOrEmpty(base.DisplayName))
                    return base.DisplayName;
                return PropertyUID;
            }
        }

        /// <summary>
        /// The property UID defaults to the resource name, which should stay unique within one
        /// object when set explicitly.
        /// </summary>
        public PropertyItemAttribute(string resourceName,Type tRres) :
                base(resourceName,tRres)
        {
            PropertyUID = resourceName;
        }

    }
}
