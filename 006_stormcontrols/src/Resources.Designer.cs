using System.Globalization;
using System.Resources;

namespace storm.controls {
	/// <summary>
	/// The library's strings (Resources.resx, embedded as "storm.controls.Resources.resources").
	/// </summary>
	internal class Resources {
		private static ResourceManager resourceMan;
		private static CultureInfo resourceCulture;

		internal static ResourceManager ResourceManager {
			get {
				if (resourceMan == null)
					resourceMan = new ResourceManager("storm.controls.Resources", typeof(Resources).Assembly);
				return resourceMan;
			}
		}

		internal static CultureInfo Culture {
			get { return resourceCulture; }
			set { resourceCulture = value; }
		}

		internal static string Str_Default {
			get { return ResourceManager.GetString("Str_Default", resourceCulture); }
		}

		internal static string Str_Custom {
			get { return ResourceManager.GetString("Str_Custom", resourceCulture); }
		}

		internal static string Str_Color_Black {
			get { return ResourceManager.GetString("Str_Color_Black", resourceCulture); }
		}

		internal static string Str_Color_White {
			get { return ResourceManager.GetString("Str_Color_White", resourceCulture); }
		}

		internal static string Str_Color_Green {
			get { return ResourceManager.GetString("Str_Color_Green", resourceCulture); }
		}

		internal static string Str_Color_Olive {
			get { return ResourceManager.GetString("Str_Color_Olive", resourceCulture); }
		}

		internal static string Str_Color_Navy {
			get { return ResourceManager.GetString("Str_Color_Navy", resourceCulture); }
		}

		internal static string Str_Color_Purple {
			get { return ResourceManager.GetString("Str_Color_Purple", resourceCulture); }
		}

		internal static string Str_Color_Silver {
			get { return ResourceManager.GetString("Str_Color_Silver", resourceCulture); }
		}

		internal static string Str_Color_Gray {
			get { return ResourceManager.GetString("Str_Color_Gray", resourceCulture); }
		}

		internal static string Str_Color_Red {
			get { return ResourceManager.GetString("Str_Color_Red", resourceCulture); }
		}

		internal static string Str_Color_Yellow {
			get { return ResourceManager.GetString("Str_Color_Yellow", resourceCulture); }
		}

		internal static string Str_Color_Blue {
			get { return ResourceManager.GetString("Str_Color_Blue", resourceCulture); }
		}

		internal static string Str_Color_Magenta {
			get { return ResourceManager.GetString("Str_Color_Magenta", resourceCulture); }
		}

		internal static string Str_Color_Cyan {
			get { return ResourceManager.GetString("Str_Color_Cyan", resourceCulture); }
		}

		internal static string Str_Filter_All {
			get { return ResourceManager.GetString("Str_Filter_All", resourceCulture); }
		}

		internal static string Str_Filter_Blanks {
			get { return ResourceManager.GetString("Str_Filter_Blanks", resourceCulture); }
		}
	}
}
