/*
 * Only stores an AudioClip reference set in the Inspector; it has no behaviour of its own.
 */
using UnityEngine;

public class SoundHolder : MonoBehaviour {
	public AudioClip sound;	
}
