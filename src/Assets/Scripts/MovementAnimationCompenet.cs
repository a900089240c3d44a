/*
 * On Start, tweens the local position by moveBy over duration seconds; the true argument makes
 * moveBy an offset.
 */
using UnityEngine;

public class MovementAnimationCompenet : MonoBehaviour {
	public GoEaseType easeType;
	public Vector3 moveBy = Vector3.zero;
	public float duration = 1.0f;

	// Use this for initialization
	void Start () {
		GoTween t = transform.localPositionTo (duration, moveBy, true);
		t.easeType = easeType;
		Go.addTween (t);
	}
}
