/*
 * Drives a spin button that tells a tap apart from a hold. Pressing starts a coroutine that, after
 * defaultTextDelay seconds, exits the button and fires onAutoSpin; releasing earlier stops it, and
 * the click fires onSpin. The labels are moved and rewritten to match the spin or auto-spin state,
 * using positions captured from the big label the first time a spin or auto-spin is shown.
 */
using System;
using UnityEngine;
using System.Collections;

public class SpinButton : MonoBehaviour
{
	public LocalisedText headText;
	public LocalisedText autoSpinText;

	public LocalisedITextComponent headITextComponent;
	public LocalisedITextComponent autoSpinITextComponent;

	public tk2dUIItem UIButton;

	public ParticleSystem AutoSpinParticles;


	public Action onAutoSpin;
	public Action onSpin;

	private float defaultTextDelay = 1;

	private IEnumerator m_CoroutineInstance;
	private bool m_AutoSpinning = false;
	private Vector3 defaultPositionForBigText, defaultPostitionForSmallText;
	private bool hasSetDefaultTextPositions = false;
	private ILocalisedText m_BigText;
	private ILocalisedText m_SmallText;

	protected virtual void Start ()
	{
		// Each label comes from its LocalisedText field when that is assigned, and otherwise from
		// the matching component field.
		m_BigText = headText == null ? headITextComponent : headText;
		m_SmallText = autoSpinText == null ? autoSpinITextComponent : autoSpinText;
		RegisterButtonEvents();
	}

	protected virtual void RegisterButtonEvents()
	{
		UIButton.OnDown += onSpinDown;
		UIButton.OnClick += spinPressed;
		UIButton.OnUp += onSpinUp;
	}

	void Update()
	{

	}

	protected virtual void spinPressed()
	{
		if(!hasSetDefaultTextPositions) updateTextualPositions();
		onSpin();
	}

	public virtual void ShowAutoSpin()
	{
		if(!hasSetDefaultTextPositions) updateTextualPositions();
        m_AutoSpinning = true;
		m_BigText.gameObject.transform.position = defaultPositionForBigText;
        m_SmallText.SetText("Stop Auto");
		AutoSpinParticles.Play ();
	}


	
	public virtual void StopAutoSpin()
	{
        m_AutoSpinning = false;
		AutoSpinParticles.Stop();
		m_SmallText.SetText("Hold For Auto");
	}



	IEnumerator AutoSpinCoroutine()
	{
		yield return new WaitForSeconds(defaultTextDelay);
		UIButton.Exit();
		onAutoSpin();
	}

	void onSpinUp()
	{
		StopCoroutine(m_CoroutineInstance);
	}

	void onSpinDown()
	{
        // No hold timer starts while auto-spin is on, so a press then only leads to a click.
        if(!m_AutoSpinning)
        {
	        m_CoroutineInstance = AutoSpinCoroutine();
	        StartCoroutine(m_CoroutineInstance);
        }
	}

	public void updateTextualPositions()
	{
		if (!hasSetDefaultTextPositions)
		{
			setDefaultTextPositions ();
			hasSetDefaultTextPositions = true;
		}
	}

	public virtual void SetButtonText(string text)
    {

		m_BigText.SetText(text);

        switch(text)
        {
            case "STOP":
            {
                if(!m_AutoSpinning)
                {
					m_SmallText.SetText(string.Empty);
                }
                else
                {
                	m_SmallText.SetText("Stop Auto");
                }

				// STOP moves the big label to the button's own height, as derived in
				// setDefaultTextPositions, and SPIN puts it back at its captured position. Any
				// other text only replaces the big label.
				m_BigText.transform.position = defaultPostitionForSmallText;

                break;
            }
            case "SPIN":
            {
				m_SmallText.SetText("Hold For Auto");
				m_BigText.gameObject.transform.position = defaultPositionForBigText;
                break;
            }
        }
    }

	void setDefaultTextPositions()
	{
		defaultPositionForBigText = m_BigText.gameObject.transform.position;
		defaultPostitionForSmallText = new Vector3(defaultPositionForBigText.x, UIButton.gameObject.transform.position.y, defaultPositionForBigText.z);
	}

}
