using System;

namespace CommonAttributes.PropertyEditor
{
    /// <summary>
    /// Flags enum with distinct bits, so both contexts can be combined as PropertyEditor |
    /// TreeColumn, which equals 3.
    /// </summary>
    [Flags]
    public enum UsageContextEnum : int
    {
        PropertyEditor = 1,
        TreeColumn = 2,
        /// <summary>
        /// The editing GUI, that is the property editor.
        /// </summary>
        ContextGui = PropertyEditor,
    }
}
