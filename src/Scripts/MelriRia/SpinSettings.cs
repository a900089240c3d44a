using UnityEngine;

public class SpinSettings : MonoBehaviour
{
	public SpinSettings()
	{
	}
	// 
	// This function is called when the behaviour becomes enabled () 
	// 
	void Start()
	{
	}
	// 
	// Update is called every frame, if the MonoBehaviour is enabled.
	// 
	void Update()
	{

	}
}
