/*
 * Groups the child bricks into one choice: selecting a brick disables the rest, remembers it and
 * notifies onBrickSelect with this layer. Display and Disappear act only on the remembered brick,
 * so a selection must come first. Enable, Disable and ShowEnabled apply to every brick.
 */
using UnityEngine;

public class BrickLayer : MonoBehaviour {
	
	private Brick[] bricks;
	
	public System.Action<BrickLayer> onBrickSelect;
	private Brick selectedBrick;
	
	void Awake() {
		
		bricks = this.GetComponentsInChildren<Brick> ();
		
		foreach (Brick brick in bricks) {
			brick.onBrickSelect += OnBrickSelect;
		}
	}
	
	private void OnBrickSelect(Brick selectedBrick) {
		
		foreach (Brick brick in bricks) {
			// The chosen brick keeps its enabled state, and only the others are locked.
			if (brick != selectedBrick) {
				brick.Disable();
			}
		}

		this.selectedBrick = selectedBrick;
		onBrickSelect(this);
	}
	
	public void Display(int win, bool end)
	{
		selectedBrick.Display(win, end);
	}
	
	public void Disappear()
	{
		selectedBrick.Disappear();
	}
	
	public void Enable ()
	{
		foreach (Brick brick in bricks) {
			brick.Enable();
		}
	}
	
	public void Disable ()
	{
		foreach (Brick brick in bricks) {
			brick.Disable();
		}
	}
	
	public void ShowEnabled (bool isEnabled)
	{
		foreach (Brick brick in bricks) {
			brick.ShowEnabled(isEnabled);
		}
	}
	
	// Update is called once per frame
	void Update () {
		
	}
}
