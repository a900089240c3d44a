using UnityEngine;

public class CloudRow : MonoBehaviour {

	private Cloud[] clouds;

	//called when on cloud inside this row is selected
	public System.Action<CloudRow> onCloudSelect;

	//currently selected cloud, which scatter header will split
	private Cloud selectedCloud;

	void Awake()
	{
		clouds = GetComponentsInChildren<Cloud>();

		//subscribe to all clouds pressed event
		foreach(Cloud rowCloud in clouds)
		{
			rowCloud.onCloudPress += OnCloudPressed;
		}
	}

	void OnCloudPressed(Cloud pressedCloud)
	{
		//disables all other cloud
		foreach (Cloud rowCloud in clouds) {
			if(rowCloud != pressedCloud)
				rowCloud.Disable();
		}

		pressedCloud.Disable();

		selectedCloud = pressedCloud;

		//throw select selected event
		onCloudSelect.Invoke (this);
	}

	/// <summary>
	/// Display win amount in this row's selected cloud
	/// </summary>
	/// <param name="win">Win.</param>
	public void Display(int win)
	{
		selectedCloud.Display (win);
	}

	public void Enable()
	{
		foreach(Cloud c in clouds)
		{
			c.Enable();
		}
	}

	public void Disable()
	{
		foreach(Cloud c in clouds)
		{
			c.Disable();
		}
	}

	public Cloud GetSelectedCloud()
	{
		return selectedCloud;
	}

	public Cloud[] getAllClouds()
	{
		return clouds;
	}

	public void ShowSelected(bool isEnabled)
	{
		foreach (Cloud c in clouds) {
			c.ShowSelected(isEnabled);
		}
	}
}
