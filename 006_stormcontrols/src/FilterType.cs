namespace storm.controls {
	/// <summary>
	/// The kind of filter a DataGridViewTextBoxColumnEx offers in its header.
	/// </summary>
	public enum FilterType {
		TextBoxFilter,
		NumericBoxFilter,
		MinMaxFilter,
		MultiselectionDropDownFilter,
		DateIntervalDropDownFilter,
		LessOrEqual,
		String,
		Double,
		EnumExact
	}
}
