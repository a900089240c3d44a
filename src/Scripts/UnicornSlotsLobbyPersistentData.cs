/*
 * Holds a lobby scroll-area position that Start resets to zero.
 */
using UnityEngine;

public class UnicornSlotsLobbyPersistentData : MonoBehaviour 
{
	public float _lastScrollAreaPosition = 0f;
	
	void Start () 
	{
		_lastScrollAreaPosition = 0f;
	}
    void Update () 
    {
	
	}
}
