/*
 * Holds one line number, set only in the constructor and read-only to other classes.
 */
using UnityEngine;

public class LineDisplayInfo
{
	private int _lineNumber;

	public LineDisplayInfo(int lineNumber)
	{
		this.lineNumber = lineNumber;
	}

	public int lineNumber {
		get
		{
			return _lineNumber;
		}
		private set
		{
			_lineNumber = value;
		}
	}
}
