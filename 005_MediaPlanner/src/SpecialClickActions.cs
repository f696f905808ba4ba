/*
 * Holds two shared, read-only ClickAction instances, each created once with the class.
 */
using storm.controls.planningGrid;

namespace MediaPlanner
{
	public static class SpecialClickActions
	{
		public static readonly ClickAction SetReleasedPhonograms = new ClickAction ();
		public static readonly ClickAction SetNotReleasedPhonograms = new ClickAction ();
	}
}
