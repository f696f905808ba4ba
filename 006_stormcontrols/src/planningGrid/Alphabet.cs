namespace storm.controls.planningGrid {
	/// <summary>
	/// Letter marks of spots: 0 is A, 25 is Z, 26 is AA, and so on.
	/// </summary>
	public static class Alphabet {
		public static string GetAlpha(int index) {
			string s = "";
			for (int n = index; n >= 0; n = n / 26 - 1) s = (char)('A' + n % 26) + s;
			return s;
		}
	}
}
