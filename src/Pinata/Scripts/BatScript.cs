/*
 * Drives a bat swing through its Animator and keeps its 2D collider on only for the striking part.
 * Hit clears Stop and fires the Hit trigger, and OnBatIsAboutToHit turns the collider on. A
 * collision pushes the struck body, sets Stop, turns the collider off and raises OnHit.
 * OnHitAnimationCompleted turns the collider off and raises OnHitMissed.
 */
using UnityEngine;

public class BatScript : MonoBehaviour {
	public Vector2 _hitDirection;

	public System.EventHandler OnHit;
	public System.EventHandler OnHitMissed;


	private Animator _animator;

	// Use this for initialization
	void Start () {
	
		_animator = GetComponent<Animator>();
		// Normalizing fixes the push strength, so an inspector value of (3,4) becomes (0.6,0.8)
		// and gives an impulse of (300000,400000).
		_hitDirection.Normalize();


		// The collider starts off so the idle bat touches nothing.
		SetColliderStatus(false);
	}
	
	// Update is called once per frame
	void Update () {
	
	}

	void SetColliderStatus(bool enabled) {
		GetComponent<Collider2D>().enabled = enabled;
	}

	public void Hit() {
		
		_animator.SetBool("Stop", false);
		_animator.SetTrigger("Hit");
	}

	public void OnBatIsAboutToHit() {
		SetColliderStatus(true);
	}

	public void OnHitAnimationCompleted() {
		SetColliderStatus(false);

		if(OnHitMissed != null) {
			OnHitMissed(this, System.EventArgs.Empty);
		}
	}

	void OnCollisionEnter2D(Collision2D collision) {
		
		_animator.SetBool("Stop",true);

		// The struck collider must carry a Rigidbody2D, and the impulse is applied at the first
		// contact point.
		collision.collider.GetComponent<Rigidbody2D>().AddForceAtPosition(500000f * _hitDirection, collision.contacts[0].point, ForceMode2D.Impulse);
		SetColliderStatus(false);

		if(OnHit != null) {
			BatHitEventArgs args = new BatHitEventArgs();
			args.HitPosition = collision.contacts[0].point;
			OnHit(this, args);
		}
	}
}
