using System.Collections.Generic;
using System.Linq;

namespace NJM.Model
{
    public static class LayoutHelper
    {

		/// <summary> Получает кнопки предыдущих по до данной кнопки в текущей раскладке. </summary>
		/// <param name="layout">Раскладка.</param>
		/// <param name="btn_id">Идентификатор кнопки.</param>
		/// <returns>Массив кнопок предыдущих.</returns>
		public static List<ButtonLink> GetPrevButtonArray(this ILayout layout, string btn_id) {
            // Returns an empty list, never null, when no button links to btn_id; a button linking
            // to itself is skipped.
            var ret_val = new List<ButtonLink>();

            foreach (var p in layout.Pages)
            {
                foreach (var b in p.Buttons)
                {
                    // Buttons without NextButtons are skipped; pages or button lists that are null
                    // are not and would throw.
                    if (b.NextButtons != null && b.Id != btn_id)
                    {
                        // Only the first matching link per button is used, so duplicate links to
                        // the same target add one entry carrying the first AutoStart value.
                        var btn = b.NextButtons.FirstOrDefault(x => x.BtnId == btn_id);
                        if (btn != null)
                        {
                            ret_val.Add(new ButtonLink(b.Id, btn.AutoStart));
                        }
                        
                    }
                }
            }
            
			return ret_val;
            
		}
	}
}
