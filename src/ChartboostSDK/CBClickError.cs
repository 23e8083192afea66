namespace ChartboostSDK {
	// Enums are kept public-int for easy Obj-C casting.
	// Changing the object name on this enum will break calls to C# if not updated in Obj-C.
	// Do not change the int values for these enums.
	public enum CBClickError : int {
		/// <summary>
		/// The values are implicit. UriInvalid is 0, so reordering shifts every code.
		/// </summary>
		UriInvalid,
		UriUnrecognized,
		AgeGateFailure,
		Internal
	}
}
