/*
 * Animates the fixed-length variant of the item-selection bonus. Each pick flips the item to a
 * sprite derived from its value, adds the value to a running total that counts up in the score
 * text, and floats a "+value" label up from the item. init caches the score text and the
 * AbstractPresetScoreBonus on the same object, zeroes the display and activates the items. The
 * start animation only shows the instructions and calls back at once. Game over moves the score
 * panel to the centre, grows it, then calls back after the set delays.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using System;

namespace MelriRia {
	public class FixedLengthItemSelectionAnimator : MonoBehaviour, IItemSelectionAnimationComponent {
		public List<string> spriteNames;
		public List<AudioClip> soundsPerItem;
		public GameObject instructions;
		
		public GameObject scoreTextObject;
		public GameObject AddedScoreTextPrefab;
		ITextComponent scoreTextComponent;
		
		/// <summary>
		/// Running sum of every value passed to animateAction. Each score tween counts toward it.
		/// </summary>
		int currentBonusScore;
		int _displayedScoreProp;
		/// <summary>
		/// Read only for LOWEST_BONUS_DENOMINATOR, which maps values to sprite and sound indices.
		/// </summary>
		AbstractPresetScoreBonus presetBonusGenerator;
		
		public float ITEM_SCALE_TWEEN_DURATION;
		public float MAX_SCALE_FOR_WIN_UI;
		public float SCORE_RAISING_DURATION;
		public float DELAY_BEFORE_WIN_ANIMATION;
		public float DELAY_AFTER_WIN_ANIMATION;
		
		public AudioClip itemClickSound;
		public AudioClip bonusEndSound;
			
		public int displayedScoreProp {
			get { return _displayedScoreProp; }
			set {
				_displayedScoreProp = value;
				scoreTextComponent.text = Tools.getNumericFormatString (value);
			}
		}
		
		public void init ()
		{
			// Read score text mesh
			scoreTextComponent = (ITextComponent)scoreTextObject.GetComponent(typeof(ITextComponent));
			presetBonusGenerator = (AbstractPresetScoreBonus)GetComponent(typeof(AbstractPresetScoreBonus));

			List<ItemSelectionBonusItem> items = GetComponentsInChildren<ItemSelectionBonusItem>(
				true).ToList();

			// Setting the property also writes "0" formatted into the score text.
			displayedScoreProp = 0;

			foreach (var item in items)
			{
				item.gameObject.SetActive(true);
			}
		}
		
		public void PlayGameStartAnimation(System.Action onComplete = null) {
			instructions.SetActive(true);
			if(onComplete != null) {
				onComplete();
				}
		}
		
		public void animateAction(BonusResultEntry result, ItemSelectionBonusItem item, System.Action onComplete = null) {
			SoundManager.sharedManager().playEffect(itemClickSound);
			
			// Disable further hits on bonus item
			item.button.enabled = false;
			
			// Score results
			int additionalScore = (int)result.EntryValue;
			// Index is the base-2 log of value over the lowest denominator, truncated. With a
			// denominator of 10, value 40 gives 4 and index 2, and value 30 gives 3, log about
			// 1.58, index 1.
			int resultItemNumber = (int)Mathf.Log(additionalScore / presetBonusGenerator.LOWEST_BONUS_DENOMINATOR, 2);
			currentBonusScore += additionalScore;
			
			// Item scale action
			GoTweenChain animation = new GoTweenChain();
			
			// Lowering animation
			GoTween scaleDownTween = item.gameObject.transform.scaleTo(ITEM_SCALE_TWEEN_DURATION, new Vector3(0,0,1));
			scaleDownTween.setOnCompleteHandler((tween) => {
					// The sprite swaps while the item is at zero scale, hiding the change.
					item.sprite.SetSprite(spriteNames[resultItemNumber]);
				});
			scaleDownTween.easeType = GoEaseType.BackIn;
			animation.append(scaleDownTween);
			
			// Upscaling animation
			GoTween scaleUpTween = item.gameObject.transform.scaleTo(ITEM_SCALE_TWEEN_DURATION, new Vector3(1,1,1));
			scaleUpTween.easeType = GoEaseType.BackOut;
			scaleUpTween.setOnCompleteHandler(tween => {

			});

			animation.append(scaleUpTween);
			
			// Currency move
			GoTweenFlow valueAppearFlow = new GoTweenFlow();
			
			GoTweenConfig scoreConfig = new GoTweenConfig ();
			scoreConfig.setEaseType(GoEaseType.ExpoInOut);
			// The target is captured now as the total including this pick, so the count runs from
			// the displayed value to the new sum.
			scoreConfig.addTweenProperty (new IntTweenProperty ("displayedScoreProp", currentBonusScore));
			GoTween scoreTween = new GoTween (this, SCORE_RAISING_DURATION, scoreConfig, 
			                                  (tween) => {
				return;
			});
			valueAppearFlow.insert(0, scoreTween);
			
			// Calling back as the flow begins lets the bonus take the next press while the score
			// is still counting.
			valueAppearFlow.setOnBeginHandler( tweem => {

				if(onComplete != null) {
					onComplete();
				}

				SoundManager.sharedManager().playEffect(soundsPerItem[resultItemNumber]);

				// The label is parented to the item at z -1, rises 100 local units over the score
				// duration, and is then deactivated.
				ITextComponent scoreForItem = (ITextComponent)GameObject.Instantiate(AddedScoreTextPrefab).GetComponent(typeof(ITextComponent));
				scoreForItem.gameObject.transform.parent = item.gameObject.transform;
				scoreForItem.gameObject.transform.localPosition = new Vector3(0f, 0f, -1f);
				scoreForItem.text = string.Format("+{0}", additionalScore);
				
				GoTween scoreForItemMoveTween = scoreForItem.gameObject.transform.localPositionTo(SCORE_RAISING_DURATION, new Vector3(0f, 100, -1f));

				scoreForItemMoveTween.setOnCompleteHandler(
					score_tween => {
						scoreForItem.gameObject.SetActive(false);
					}
				);

				Go.addTween(scoreForItemMoveTween);
				

			});

			animation.append(valueAppearFlow);	
			animation.play();
		}
		
		public void playGameOverAnimation(System.Action onComplete = null) {
			GameObject scoreUI = scoreTextObject.transform.parent.gameObject;
			
			GoTweenFlow end_animation_flow = new GoTweenFlow();
			
			// Scale up and quit
			end_animation_flow.insert(1.05f, scoreUI.transform.scaleTo(0.7f, MAX_SCALE_FOR_WIN_UI));

			// Move to the center
			GoTween targetPosition = scoreUI.transform.localPositionTo(1, new Vector3(0, 0, scoreUI.transform.position.z));
			end_animation_flow.insert(0, targetPosition);
				
			end_animation_flow.setOnBeginHandler( t => {
				
				SoundManager.sharedManager().playEffect(bonusEndSound);
				
			});
			
			GoTweenChain tweenChain = new GoTweenChain();
			
			tweenChain.appendDelay(DELAY_BEFORE_WIN_ANIMATION);
			tweenChain.append(end_animation_flow);
			tweenChain.appendDelay(DELAY_AFTER_WIN_ANIMATION);
			
			tweenChain.setOnCompleteHandler( tween => {				
				
				tweenChain.destroy();
				
				if(onComplete != null) {
					onComplete();
				}
				
			});
				
			tweenChain.play();
		}
	}
}
