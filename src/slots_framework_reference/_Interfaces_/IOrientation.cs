	/// <summary>
	/// Orientation value, either vertical or horizontal.
	/// </summary>
	public enum Orientation
	{
		VERTICAL,
		HORIZONTAL
	}
