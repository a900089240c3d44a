using System;
using UnityEngine;

public class CoinScript : MonoBehaviour {
    private Animator thisAnimator;

    public EventHandler CoinCollected;
    public EventHandler CoinHitGround;
    public EventHandler CoinClicked;

    void Start() {
        this.thisAnimator = this.GetComponentInChildren<Animator>();
        this.thisAnimator.speed = UnityEngine.Random.Range(0.3f, 0.5f);
    }

    void Update() {
        if (Input.GetMouseButtonDown(0)) {
            var screenPosition = new Vector2(Input.mousePosition.x, Input.mousePosition.y);
            var raycastHit2D = Physics2D.Raycast(Camera.main.ScreenToWorldPoint(screenPosition), Vector2.zero);
            if (raycastHit2D) {
                if (raycastHit2D.collider.gameObject == this.gameObject && this.CoinClicked != null) {
                    this.CoinClicked.Invoke(this.gameObject, null);
                }
            }
        }

        var animatorStateInfo = this.thisAnimator.GetCurrentAnimatorStateInfo(0);
        if (animatorStateInfo.IsName("Idle")) {
            if (this.CoinHitGround != null) {
                this.CoinHitGround.Invoke(this.gameObject, System.EventArgs.Empty);
            }
        }
    }

    void OnTriggerEnter2D(Collider2D other) {
        if (other.tag == "Pot") {
            if (this.CoinCollected != null) {
                this.CoinCollected.Invoke(this.gameObject, System.EventArgs.Empty);
            }
        }
    }

    void OnDestroy() {
    }
}
