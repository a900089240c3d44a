/*
 * Variant of the spin button with no hold-to-auto behaviour: every release fires onSpin, the
 * auto-spin display calls do nothing, and button text goes straight to headText without moving any
 * label.
 */
using UnityEngine;

public class SpinButtonVertical: SpinButton
{
	public SpinButtonVertical ()
	{
	}

	protected override void Start ()
	{
		base.Start ();
	}
	
	protected override void RegisterButtonEvents()
	{
		UIButton.OnUp += spinPressed;
	}
	
	protected override void spinPressed()
	{
		onSpin();
	}
	
	public override void SetButtonText(string text)
	{
		headText.SetText(text);
	}
	
	public override void ShowAutoSpin()
	{
	}
	
	public override void StopAutoSpin()
	{
	}
}
