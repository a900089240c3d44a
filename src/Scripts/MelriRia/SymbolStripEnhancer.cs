using UnityEngine;

public class SymbolStripEnhancer : MonoBehaviour
{
	public SymbolStripEnhancer()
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
