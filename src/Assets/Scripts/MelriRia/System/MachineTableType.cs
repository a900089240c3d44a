namespace MelriRia
{
	/// <summary>
	/// Members are numbered by position, so inserting one renumbers those after it.
	/// </summary>
	public enum MachineTableType
	{
		TABLE_3X5,
		TABLE_4X5,
		TABLE_3X3,
		TABLE_1X3,
		TABLE_4X4X4X3X2,
		TABLE_3X4X4X4X3
	}
}
