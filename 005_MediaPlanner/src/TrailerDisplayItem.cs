/*
 * Lets the display item editor change a trailer style that lives on another object. Binding reads
 * the style by reflection into the item's fore color and font flags, and each edit writes a new
 * style object back. A replaceable default style supplies the reset values and the default fore
 * color. The item offers fore color and font settings but no back color.
 */
using System;
using System.Drawing;
using System.Reflection;
using storm.controls.planningGrid;

namespace MediaPlanner
{
    internal class TrailerDisplayItem : DisplayItem
    {
        private object editingObject;
        private PropertyInfo editingProperty;

        /// <summary>
        /// Finds the public property by name on the object's runtime type and casts its value to a
        /// trailer style. The property is kept for later writes. A null style leaves the current
        /// color and font flags unchanged.
        /// </summary>
        public void BindToProperty(object editingObject, string name)
        {
            this.editingObject = editingObject;

            object obj = editingObject;

            Type objectType = obj.GetType();

            editingProperty = objectType.GetProperty(name);

            PlanningGridTrailerStyle style = (PlanningGridTrailerStyle)editingProperty.GetValue(editingObject, new object[] { });
            if (style != null)
            {
                ForeColor = style.Color;
                Bold = style.Bold;
                Italic = style.Italic;
                Underline = style.Underline;
            }
        }

        /// <summary>
        /// Does nothing until BindToProperty has run. After that it replaces the bound property's
        /// value with a style built from the current settings.
        /// </summary>
        protected override void UpdateEditingObject()
        {
            if (editingProperty != null && editingObject != null)
            {
                PlanningGridTrailerStyle style = new PlanningGridTrailerStyle(ForeColor, Bold, Italic, Underline);
                editingProperty.SetValue(editingObject, style, new object[] { });
            }
        }

        /// <summary>
        /// Starts as a transparent color with all three font flags null; ResetSettings copies
        /// whatever the DefaultTrailerStyle setter last stored.
        /// </summary>
        private PlanningGridTrailerStyle defaultTrailerStyle = new PlanningGridTrailerStyle(Color.Transparent, null, null, null);
        public override void ResetSettings()
        {
            ForeColor = defaultTrailerStyle.Color;
            Bold = defaultTrailerStyle.Bold;
            Italic = defaultTrailerStyle.Italic;
            Underline = defaultTrailerStyle.Underline;
        }

        public override bool HasForeColor
        {
            get { return true; }
        }

        public override bool HasBackColor
        {
            get { return false; }
        }

        public override bool HasFont
        {
            get { return true; }
        }

        public PlanningGridTrailerStyle DefaultTrailerStyle
        {
            get
            {
                return defaultTrailerStyle;
            }

            set
            {
                defaultTrailerStyle = value;
            }
        }

        public override Color DefaultForeColorBase
        {
            get { return defaultTrailerStyle.Color; }
        }

        public override Color DefaultBackColorBase
        {
            get { return Color.Transparent; }
        }

        /// <summary>
        /// A transparent default is shown as the system window text color, so the preview never
        /// draws invisible text.
        /// </summary>
        public override Color DefaultForeColorRepr
        {
            get { return DefaultForeColorBase == Color.Transparent ? SystemColors.WindowText : DefaultForeColorBase; }
        }
    }
}
