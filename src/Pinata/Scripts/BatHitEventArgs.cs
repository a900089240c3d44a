/*
 * Carries the contact point where the bat struck, for hit listeners.
 */
using UnityEngine;

public class BatHitEventArgs :System.EventArgs
{
	public Vector2 HitPosition;
}
