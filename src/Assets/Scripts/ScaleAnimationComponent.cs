/*
 * On Start, tweens the scale to endScale, which is zero by default, over duration seconds with
 * easeType.
 */
using UnityEngine;

public class ScaleAnimationComponent : MonoBehaviour {
	public GoEaseType easeType;
	public Vector3 endScale = Vector3.zero;
	public float duration = 1.0f;

	// Use this for initialization
	void Start () {
		GoTween t = transform.scaleTo (duration, endScale);
		t.easeType = easeType;
		Go.addTween (t);
	}
}
