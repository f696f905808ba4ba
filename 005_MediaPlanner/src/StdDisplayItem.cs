using System;
using System.Drawing;
using System.Reflection;

using storm.controls.planningGrid;

namespace MediaPlanner
{
	/// <summary>
	/// Display item whose fore and back colours can be bound to Color properties of another object
	/// and written back through reflection.
	/// </summary>
	internal class StdDisplayItem : DisplayItem
	{
		public StdDisplayItem()
		{

		}

		#region Edit from ComponentOne sample
		/// <summary>
		/// Управление видом элемента
		/// </summary>
		protected override void UpdateEditingObject()
		{
			// связать вид объекта со свойством
			if (foreColorBindingProperty != null)
				foreColorBindingProperty.SetValue(foreColorBindingObject, this.ForeColor, new object[]{});
			// связать цвет объекта со свойством
			if (backColorBindingProperty != null)
				backColorBindingProperty.SetValue(backColorBindingObject, this.BackColor, new object[] { });
		}


		/// <summary>
		/// Установка перехода от элемента Color до свойства объекта
		/// </summary>
		/// <param name="obj">Объект-владелец свойства</param>	
		/// <param name="propertyName">Имя свойства</param>
		public void BindForeColor(object obj, string propertyName)
		{
			// propertyName must name a public property of obj's type, because GetProperty returns
			// null for an unknown name.
			Type t = obj.GetType();
			PropertyInfo prop = t.GetProperty(propertyName);
			if (prop.PropertyType != typeof(Color))
				// свойство цвета должно иметь тип Color
				throw new ArgumentException();

			// чтение начального значения из свойства
			this.ForeColor = (Color)prop.GetValue(obj, new object[] { }); 
			// The binding is stored only after the type check and the initial read succeed.
			// UpdateEditingObject then writes ForeColor back to this property.
			this.foreColorBindingProperty = prop;
			this.foreColorBindingObject = obj;
		}

		/// <summary>
		/// Установка перехода от элемента Color до свойства объекта
		/// </summary>
		/// <param name="obj">Объект-владелец свойства</param>	
		/// <param name="propertyName">Имя свойства</param>
		public void BindBackColor(object obj, string propertyName)
		{
			// Follows the same rules as BindForeColor, but for the background colour.
			Type t = obj.GetType();
			PropertyInfo prop = t.GetProperty(propertyName);
			if (prop.PropertyType != typeof(Color))
				// свойство цвета должно иметь тип Color
				throw new ArgumentException();

			// чтение начального значения из свойства
			this.BackColor = (Color)prop.GetValue(obj, new object[] { });
			this.backColorBindingProperty = prop;
			this.backColorBindingObject = obj;
		}
		#endregion

		#region Colors
		/// <summary>
		/// new Color() is Color.Empty, so ResetSettings gives empty colours until defaults are
		/// assigned.
		/// </summary>
		Color defaultBackColor = new Color();
		public Color DefaultBackColor
		{
			get { return this.defaultBackColor; }
			set { this.defaultBackColor = value; }
		}

		Color defaultForeColor = new Color();
		public Color DefaultForeColor
		{
			get { return this.defaultForeColor; }
			set { this.defaultForeColor = value; }
		}
		/// <summary>
		/// Сброс цветов к значениям по умолчанию
		/// </summary>
		public override void ResetSettings()
		{
			// Resets the displayed colours only; existing bindings stay in place.
			this.ForeColor = defaultForeColor;
			this.BackColor = defaultBackColor;
		}

		PropertyInfo foreColorBindingProperty;
		object foreColorBindingObject;

		public override bool HasForeColor
		{
			get { return this.foreColorEnabled; }
		}
		/// <summary>
		/// Enabled by default, and reported through HasForeColor.
		/// </summary>
		bool foreColorEnabled = true;

		PropertyInfo backColorBindingProperty;
		object backColorBindingObject;

		public override bool HasBackColor
		{
			get { return this.backColorEnabled; }
		}
		bool backColorEnabled = true;

		public bool ForeColorEnabled
		{
			get { return this.foreColorEnabled; }
			set { this.foreColorEnabled = value; }
		}

		public bool BackColorEnabled
		{
			get { return this.backColorEnabled; }
			set { this.backColorEnabled = value; }
		}

		#endregion

		public override bool HasFont
		{
			get { return false; }
		}

		public override Color DefaultBackColorBase
		{
			get { return this.defaultBackColor; }
		}

		public override Color DefaultForeColorBase
		{
			get { return this.defaultForeColor; }
		}
	}
}
