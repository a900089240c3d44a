/*
 * Shows a popup through Animator triggers: Show fires the pop-out trigger, waits 1.5 seconds,
 * fires the pop-in trigger, then waits for PopInAnimationCompletedEvent before invoking the
 * caller's close callback.
 */
using System;
using System.Collections;
using UnityEngine;

public class LegendSlotsLobbyMachineLockedPopup : MonoBehaviour{
	public tk2dTextMesh _textMesh;

	private Animator anim;
	private bool popInAnimationCompleted;
	private bool popOutAnimationCompleted;

	private void Awake() {
		anim = GetComponent<Animator>();
	}

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}

	public void Show(Action onPopupClose) {
		StartCoroutine(ShowPopupCoroutine(onPopupClose));
	}

	private IEnumerator ShowPopupCoroutine(Action onPopupClose) {
		popInAnimationCompleted = false;
		popOutAnimationCompleted = false;

		PopOut();
		
		yield return new WaitForSeconds(1.5f);
		
		PopIn();
		
		// Polls once per frame; if PopInAnimationCompletedEvent is never called, the coroutine
		// never finishes and onPopupClose is never invoked.
		while (!popInAnimationCompleted) {
			yield return null;
		}
		
		if(onPopupClose != null)
			onPopupClose();
	}

	private void PopIn() {
		anim.SetTrigger("PopInTrigger");
	}
	
	private void PopOut() {
		anim.SetTrigger("PopOutTrigger");
	}

	public void SetText(string text) {
		_textMesh.text = text;
	}

	public void PopInAnimationCompletedEvent() {
		popInAnimationCompleted = true;
	}
	
	public void PopOutAnimationCompletedEvent() {
		popOutAnimationCompleted = true;	
	}
}
