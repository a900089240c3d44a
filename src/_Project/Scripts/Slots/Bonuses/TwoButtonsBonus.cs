/*
 * StartBonus stores the score and end callback, then passes both buttons and the score to a
 * sibling component implementing ITwoButtonsBonusLogics; when it reports completion, the sound
 * manager is called, the Screen closes, and the stored callback runs.
 */
using System;
using UnityEngine;

namespace MelriRia.Bonuses
{
    [RequireComponent (typeof (Screen))]
    public class TwoButtonsBonus : AbstractPresetScoreBonus
	{
		
		public AudioClip a_background;

        public tk2dUIItem leftButton;
        public tk2dUIItem rightButton;

		ITwoButtonsBonusLogics logics;
		Screen screen;

		int score;
		System.Action onClose;
		

		void setLogics()
		{
			leftButton.enabled = false;
			rightButton.enabled = false;
			// A missing implementing component leaves logics null, so the setup call throws.
			logics = (ITwoButtonsBonusLogics)GetComponent (typeof(ITwoButtonsBonusLogics));
			logics.setup (score, leftButton, rightButton, delegate {
                OnBonusEnd();
			});
		}
			
		void OnBonusEnd()
		{
			SoundManager.sharedManager().crossOutBackgroundMusic();
			screen.Close(OnCloseRoutineEnd);
		}

		void DestroyWindow()
		{
            OnBonusEnd();
		}

        public override void StartBonus(int scoreAmount, System.Action onBonusEnd)
        {
            score = scoreAmount;
            onClose = onBonusEnd;
            // Fetched before setLogics because the end handler closes this screen.
            screen = GetComponent<Screen>();
            setLogics();
            logics.startBonus();
        }
        void OnCloseRoutineEnd() {
            if (onClose != null)
                onClose();
        }
    }

}
