using UnityEngine;

public class LegendSlotsLobbyPersistentData : MonoBehaviour {
	public float _lastScrollAreaPosition;

	// Use this for initialization
	void Start () {
		// Start resets this to 0, overwriting any value set before Start runs.
		_lastScrollAreaPosition = 0.0f;
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
