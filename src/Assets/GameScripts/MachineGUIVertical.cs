/*
 * Adds an auto-spin toggle to the base machine GUI. The protected flag f_isAutoSpinInProgress is
 * shared across the class. While it is set, manual spin presses are ignored, and spin-state
 * changes stop enabling or disabling the auto-spin button.
 */
using UnityEngine;
using MelriRia;

public class MachineGUIVertical : MachineGUI
{
    public AutoSpinButton AutoSpinBtn;
    protected bool f_isAutoSpinInProgress;

    public GameObject payTableForGroundGO;

    protected override void Start()
    {
        base.Start();
        // Subscribes after base.Start has run, so the base setup is done before any auto-spin
        // press can be handled.
        AutoSpinBtn.onPress += onAutoSpinPressed;
    }

    /// <summary>
    /// Routes spin presses to the SpinPressed override below, so the auto-spin guard applies to
    /// them.
    /// </summary>
    protected override void initSpinButton()
    {
        spinButton.onSpin += SpinPressed;
    }
    public override void SpinPressed()
    {
        if (!f_isAutoSpinInProgress)
        {
            base.SpinPressed();
        }
    }

    public override void setButtonsToInSpinState(bool isInSpin, MachineType machineType, bool enableStopSpin)
    {
        base.setButtonsToInSpinState(isInSpin, machineType, enableStopSpin);
        // While auto-spin is on, the auto-spin button is never disabled here. A later press can
        // therefore reach the stopping branch of onAutoSpinPressed.
        if (isInSpin)
        {
            if (!f_isAutoSpinInProgress)
            {
                Tools.disableButton(AutoSpinBtn.UIButton, "Bt_Auto_Spin_00");
            }
        }
        else
        {
            if (!f_isAutoSpinInProgress)
                {
                    Tools.enableButton(AutoSpinBtn.UIButton, "Bt_Auto_Spin_01");
                }
        }
    }

    #region AutoSpin
    /// <summary>
    /// Acts as a toggle. The first press sets the flag through showAutoSpin and then calls
    /// onAutoSpin. The next press clears the flag through disableAutoSpin before calling
    /// onAutoSpinStopped.
    /// </summary>
    void onAutoSpinPressed()
    {
        if (!f_isAutoSpinInProgress)
        {
            AutoSpinBtn.setButtonPressedState(true);
            showAutoSpin();
            onAutoSpin();
        }
        else
        {
            AutoSpinBtn.setButtonPressedState(false);
            disableAutoSpin();
            onAutoSpinStopped();
        }
    }
    public override void showAutoSpin()
    {
        f_isAutoSpinInProgress = true;
        AutoSpinBtn.SetParticleState(true);
    }

    public override void disableAutoSpin()
    {
        f_isAutoSpinInProgress = false;
        AutoSpinBtn.SetParticleState(false);
    }
    #endregion
}
