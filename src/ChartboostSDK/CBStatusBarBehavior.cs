namespace ChartboostSDK {

	// Enums are kept as public int's for simple communication with ObjectiveC.
	// Do not change the int values for these enums.
	public enum CBStatusBarBehavior : int {
		/// <summary>
		/// Ignore is 0, so a default CBStatusBarBehavior value is Ignore.
		/// </summary>
		Ignore = 0,
		RespectButtons = 1,
		Respect = 2
	}
}
