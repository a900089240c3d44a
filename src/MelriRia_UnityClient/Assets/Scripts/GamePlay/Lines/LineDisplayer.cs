using UnityEngine;
using System.Collections.Generic;

public class LineDisplayer : MonoBehaviour 
{
	public GameObject[] lineObjects;

	private List<LineDisplayInfo> _linesToDisplay;

	#region PublicMethods
	//Accessors
	public List<LineDisplayInfo> linesToDisplay {
		get
		{
			return _linesToDisplay;
		}
		private set
		{
			_linesToDisplay = value;
		}
	}
	
	public void setLinesToDisplay(List<LineDisplayInfo> linesToDisplay)
	{
		this.linesToDisplay = linesToDisplay;
	}
	
	/// <summary>
	/// This method will show the lines that were set using the display info class.
	/// </summary>
	public void displayLines()
	{
		if (this.linesToDisplay != null)
		{
			foreach(LineDisplayInfo info in this.linesToDisplay)
			{
				displayLine(info.lineNumber);
			}
		}
	}
	
	private void displayLine(int lineNumber)
	{
		if (lineNumber < 0 || lineNumber > (this.lineObjects.Length - 1))
		{
			Debug.Log("cannot display line:" + lineNumber + " does not exist");
			//Debug display will be a random line 
			lineNumber = Random.Range(0, 2);
		}
		this.lineObjects[lineNumber].SetActive(true);
	}

	public void hideLines()
	{
		foreach(GameObject go in lineObjects)
		{
			go.SetActive(false);
		}
	}

	#endregion
}
