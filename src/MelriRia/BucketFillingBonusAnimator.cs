/*
 * Animates the bucket-filling variant of the item-selection bonus. Each picked item flips to a
 * sprite chosen by its result value, flies into the bucket with the same index, and that bucket
 * shows one more item and bounces. init caches the score text and activates the items with their
 * components disabled. PlayGameStartAnimation waits for the instructions button, then shrinks the
 * instructions and enables the items. At game over, the bucket named by the last result pulses in
 * a looping chain while the score counts up. Both tweens are destroyed before the completion
 * callback.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using System;

namespace MelriRia {
	public class BucketFillingBonusAnimator : MonoBehaviour, IItemSelectionAnimationComponent {
		public List<ItemSelectionBucket> buckets;
		public List<string> spriteNames;
		public List<AudioClip> soundsPerItem = new List<AudioClip>();
		public GameObject instructions;
		
		public GameObject scoreTextObject;
		ITextComponent scoreTextComponent;
		/// <summary>
		/// Backing value that the game-over tween drives by name through IntTweenProperty.
		/// </summary>
		int _displayedScoreProp;
		
		public float INSTRUCTIONS_SCALE_DURATION;
		public float ITEM_SCALE_TWEEN_DURATION;
		public float ITEM_SHOOTING_DURATION;
		public float MAX_SCALE_FOR_WIN_UI;
		public float SCORE_RAISING_DURATION;
		public float DELAY_BEFORE_WIN_ANIMATION;
		public float DELAY_AFTER_WIN_ANIMATION;
		
		public AudioClip shootingSound;
		public AudioClip itemClickSound;
		public AudioClip bonusEndSound;
		
		/// <summary>
		/// Every write, including each tween step, reformats the text, so init must run first to
		/// cache scoreTextComponent.
		/// </summary>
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
			
			List<ItemSelectionBonusItem> items = GetComponentsInChildren<ItemSelectionBonusItem>(
				true).ToList();

			foreach (var item in items)
			{
				item.gameObject.SetActive(true);
				// Disabling the item component keeps its Start from running, so the button click
				// is not subscribed until the start animation enables it.
				item.enabled = false;
			}
		}
		
		
		public void PlayGameStartAnimation(System.Action onComplete = null)
		{
			instructions.SetActive(true);
			// The first tk2dUIItem under the instructions acts as the dismiss button.
			tk2dUIItem btn_sprite = instructions.GetComponentsInChildren<tk2dUIItem>()[0];
			
			btn_sprite.OnClick += () => {
				
				// Shrinks x and y to zero and keeps z at 1.
				GoTween instructions_tween = instructions.transform.scaleTo(INSTRUCTIONS_SCALE_DURATION, new Vector3(0, 0, 1));
				
				instructions_tween.setOnCompleteHandler( 
					(tween) => {
						instructions.SetActive(false);
						
						// The true argument includes inactive children, so every item is enabled.
						List<ItemSelectionBonusItem> items = GetComponentsInChildren<ItemSelectionBonusItem>(
							true).ToList();

						foreach (var item in items)
						{
							item.enabled = true;
						}
						
						if(onComplete != null) {
							onComplete();
						}
					});
				
				Go.addTween(instructions_tween);
			};
		}
		
		public void animateAction(BonusResultEntry result, ItemSelectionBonusItem item, System.Action onComplete = null) {
			
			// Disable further hits on bonus item
			item.button.enabled = false;
			
			// One value indexes spriteNames, buckets and soundsPerItem, so these lists must be
			// parallel. For example, value 2 gives the third sprite, the third bucket and the
			// third sound.
			int bucketNumber = (int)result.EntryValue;
			
			SoundManager.sharedManager().playEffect(itemClickSound);

			// Item scale action
			GoTweenChain animation = new GoTweenChain();
			
			// Lowering animation
			GoTween scaleDownTween = item.gameObject.transform.scaleTo(ITEM_SCALE_TWEEN_DURATION, new Vector3(0,0,1));
			// The sprite swaps while the item is at zero scale, so the change is hidden between
			// the shrink and the regrow.
			scaleDownTween.setOnCompleteHandler((tween) => {
				item.sprite.SetSprite(spriteNames[bucketNumber]);
				});
			scaleDownTween.easeType = GoEaseType.BackIn;
			animation.append(scaleDownTween);
			
			// Upscaling animation
			GoTween scaleUpTween = item.gameObject.transform.scaleTo(ITEM_SCALE_TWEEN_DURATION, new Vector3(1,1,1));
			scaleUpTween.easeType = GoEaseType.BackOut;
			animation.append(scaleUpTween);
			
			// Shoot into the bucket
			GoTweenFlow shootFlow = new GoTweenFlow();
			// onComplete fires as the shot begins, which lets the bonus accept the next press or
			// end the game while this item is still flying.
			shootFlow.setOnBeginHandler( tween => {
				SoundManager.sharedManager().playEffect(shootingSound);
				if(onComplete != null) {
					onComplete();
				}
			});
			
			// The target is the bucket's position offset by -0.5 on z.
			GoTween moveTween = item.gameObject.transform.positionTo(ITEM_SHOOTING_DURATION, buckets[bucketNumber].gameObject.transform.position + new Vector3(0,0,-0.5f));
			moveTween.easeType = GoEaseType.BackIn;
			shootFlow.insert(0,moveTween);
			
			// Both tweens are inserted at time 0 of the flow, so the item moves and shrinks to
			// half scale together.
			GoTween scaleTween = item.gameObject.transform.scaleTo(ITEM_SHOOTING_DURATION, 0.5f);
			scaleTween.easeType = GoEaseType.BackIn;
			shootFlow.insert(0, scaleTween);
			
			// On arrival the item is hidden, the bucket reveals its next item, and that bucket's
			// sound plays.
			shootFlow.setOnCompleteHandler( tween => {
				item.gameObject.SetActive(false);
				buckets[bucketNumber].addItemToBucket();
				SoundManager.sharedManager().playEffect(soundsPerItem[bucketNumber]);
			});
			
			
			// Bounce buckets
			GoTween oversamplingTween = buckets[bucketNumber].gameObject.transform.scaleTo(0.3f, 0.4f);
			oversamplingTween.easeType = GoEaseType.BackIn;
			
			GoTween backToNormalTween = buckets[bucketNumber].gameObject.transform.scaleTo(0.3f, 1.0f);
			backToNormalTween.easeType = GoEaseType.BackOut;

			
			animation.append(shootFlow);
			animation.setOnCompleteHandler( (tween) => {
				return;				
			});

			animation.append(oversamplingTween);
			animation.append(backToNormalTween);

			animation.play();
		}
		
		public void playGameOverAnimation(System.Action onComplete = null) {
			
			// Preparing score UI
			GameObject scoreUI = scoreTextObject.transform.parent.gameObject;
			// The panel starts at zero x and y scale so the end flow can grow it into view.
			scoreUI.transform.localScale = new Vector3(0,0,1);
			scoreUI.SetActive(true);
			
			// Determine total score
			MelriRia.Bonuses.ItemSelectionBonus bonus = GetComponent<MelriRia.Bonuses.ItemSelectionBonus>();
			// The bucket that pulses is the one indexed by the last queued result.
			int winningBucket = (int)bonus.resultsAsList.Last().EntryValue;
			// An iteration count of -1 makes the chain repeat until it is destroyed. Its steps,
			// 1.25 then 0.75 then 1 scale, are added only when the end flow begins.
			GoTweenChain scaleForever = new GoTweenChain(new GoTweenCollectionConfig().setIterations(-1));
			int score = bonus.resultScore;
			
			// Bucket Wins Animation
			
			GoTweenFlow end_animation_flow = new GoTweenFlow();
			end_animation_flow.setOnBeginHandler( (tween) => {
				SoundManager.sharedManager().playEffect(bonusEndSound);
				scaleForever.append(buckets[winningBucket].transform.scaleTo(0.4f, 1.25f));																		
				scaleForever.append(buckets[winningBucket].transform.scaleTo(0.8f, 0.75f));																		
				scaleForever.append(buckets[winningBucket].transform.scaleTo(0.4f, 1f));																		
				scaleForever.play();
			});
			
			end_animation_flow.insert(0, scoreUI.transform.scaleTo(0.7f, MAX_SCALE_FOR_WIN_UI));
			
			GoTweenConfig scoreConfig = new GoTweenConfig ();
			scoreConfig.setEaseType(GoEaseType.ExpoOut);
			// Counts displayedScoreProp from its current value up to resultScore, rewriting the
			// text on each step.
			scoreConfig.addTweenProperty (new IntTweenProperty ("displayedScoreProp", score));
			GoTween scoreTween = new GoTween (this, SCORE_RAISING_DURATION, scoreConfig, 
			                                  (tween) => {

				return;

			});
			end_animation_flow.insert(0, scoreTween);
			
			// Timeline: a delay, then the flow in which the panel grows over 0.7 seconds while the
			// score counts, then a delay, then cleanup and the callback.
			GoTweenChain tweenChain = new GoTweenChain();
			
			tweenChain.appendDelay(DELAY_BEFORE_WIN_ANIMATION);
			tweenChain.append(end_animation_flow);
			tweenChain.appendDelay(DELAY_AFTER_WIN_ANIMATION);
			
			tweenChain.setOnCompleteHandler( (tween) => {

				tweenChain.destroy();
				scaleForever.destroy();
				
				if(onComplete != null) {
					onComplete();
				}
				
			});
			
			tweenChain.play();
		}
	}
}
