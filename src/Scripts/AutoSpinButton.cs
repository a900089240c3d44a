/*
 * Unity component for an auto-spin button: it forwards the tk2d button's release to the onPress
 * callback, and lets callers switch between two sprite frames, set the label text and start or
 * stop a particle effect.
 */
using UnityEngine;
using System;

public class AutoSpinButton : MonoBehaviour
{
    public Action onPress;

    public LocalisedText headText;

    public ParticleSystem AutoSpinParticles;
    public tk2dUIItem UIButton;
    public tk2dSprite sprite;

    protected virtual void Start()
    {
        // Subscribes on Start, so onPress must be assigned before the first release.
        UIButton.OnUp += onPressed;
    }

    protected virtual void onPressed()
    {
        onPress();
    }

    public void setButtonPressedState(bool state)
    {
        if (state)
        {
            sprite.SetSprite("Bt_Auto_Spin_02");
        }
        else
        {
            sprite.SetSprite("Bt_Auto_Spin_01");
        }
    }


    public virtual void SetButtonText(string text)
    {
        headText.SetText(text);
    }

    public void SetParticleState(bool isActive)
    {
        if (isActive)
        {
            AutoSpinParticles.Play();
        }
        else
        {
            AutoSpinParticles.Stop();
        }
    }
}
