/*
 * Runs one selectable item in a multi-pick bonus screen. It shows the item's outcome through
 * sprite swaps, plain or gold, and reports taps to a single owner callback. The owner sets the
 * type and value, calls Enable to make the item pickable, and calls Disable once it has been
 * picked. Taps are ignored while the item is disabled. After ShowGoldStatic runs, later
 * selected-sprite calls use the gold variants.
 */
using UnityEngine;
using System;

namespace MelriRia.Bonuses
{
	public class CommonMultiSelectionBonusItem : MonoBehaviour
	{
		private const string k_SPRITE_NAME_ITEM_NORMAL_STATIC = "normal_static";
		private const string k_SPRITE_NAME_ITEM_NORMAL = "normal_selected";
		private const string k_SPRITE_NAME_ITEM_X2 = "x2_selected";
		private const string k_SPRITE_NAME_ITEM_END = "end_selected";
		private const string k_SPRITE_NAME_ITEM_SHUFFLE = "shuffle_selected";
		private const string k_SPRITE_NAME_GOLD_ITEM_STATIC = "gold_static";
		private const string k_SPRITE_GOLD_PREFIX = "gold_";
		public enum e_CommonBonusItemType
		{
			ITEM_SCORE,
			ITEM_X2,
			ITEM_SHUFFLE,
			ITEM_END
		};
		
		public tk2dSprite s_staticSprite;
		public tk2dSprite s_pressedSprite;
		public tk2dUIItem btn_activate;
		public GameObject scoreTextObject;
		/// <summary>
		/// Filled in Awake from scoreTextObject, so it must exist before Start, ShowWin or Enable
		/// use it.
		/// </summary>
		private ITextComponent scoreText;
		public GameObject o_animatorGameObject;
		
		
		public Action<CommonMultiSelectionBonusItem> onItemPressed;
		
		private e_CommonBonusItemType itemType;
		/// <summary>
		/// True once the item has been picked. It blocks clicks, and isSelected reports it.
		/// </summary>
		private bool disabled = false;
		private int value = 0;
		
		/// <summary>
		/// Nothing in this class clears this flag, so it stays set once the item turns gold.
		/// </summary>
		private bool isGold = false;
		
		private void Awake()
		{
			scoreText = (ITextComponent)scoreTextObject.GetComponent(typeof(ITextComponent));
		}
		
		// Use this for initialization
		void Start()
		{
			// The score text and the animation object stay hidden until ShowWin and PlayAnimation
			// turn them on.
			scoreText.gameObject.SetActive(false);
			o_animatorGameObject.gameObject.SetActive(false);
			btn_activate.OnClick += handleClick;
		}
		
		public void SetItemType(e_CommonBonusItemType type)
		{
			this.itemType = type;
		}
		
		public e_CommonBonusItemType GetItemType()
		{
			return this.itemType;
		}
		
		public void SetItemValue(int value)
		{
			this.value = value;
		}
		
		public int GetScore()
		{
			return this.value;
		}
		
		private void handleClick()
		{
			// Taps on a disabled item are dropped here, so the owner sees at most one press per
			// enable.
			if(disabled)
				return;
				
			if(onItemPressed != null)
				onItemPressed(this);
		}
		
		public void ShowX2Selected()
		{
			string spriteName = k_SPRITE_NAME_ITEM_X2;
			// Gold variants are named with the prefix, so this gives "gold_x2_selected".
			if(this.isGold == true)
				spriteName = k_SPRITE_GOLD_PREFIX + spriteName;
			
			s_pressedSprite.SetSprite(spriteName);
		}
		
		public void AnimateChangeToGold(Action onAnimationEnd)
		{
			// Shrinks the item to scale 0 over 0.5 s, swaps in the gold static sprite at that
			// point and grows it back to 1 over 0.5 s. A null callback is allowed.
			var goTweenChain = new GoTweenChain();
			
			var goTween = transform.scaleTo(0.5f, 0);
			goTween.setOnCompleteHandler(x => ShowGoldStatic());
			goTween.easeType = GoEaseType.BackIn;
			
			var goTween2 = transform.scaleTo(0.5f, 1);
			goTween2.easeType = GoEaseType.BackOut;
			Go.addTween(goTween2);
			
			goTweenChain.append(goTween).append(goTween2);
			
			goTweenChain.play();
			
			goTweenChain.setOnCompleteHandler(chain => 
			{
				if(onAnimationEnd != null)
					onAnimationEnd();
			});
		}
		
		public void ShowShuffleSelected()
		{
			string spriteName = k_SPRITE_NAME_ITEM_SHUFFLE;
			if(this.isGold == true)
				spriteName = k_SPRITE_GOLD_PREFIX + spriteName;
			
			s_pressedSprite.SetSprite(spriteName);
		}
		
		public void ShowEndSelected()
		{
			string spriteName = k_SPRITE_NAME_ITEM_END;
			if(this.isGold == true)
				spriteName = k_SPRITE_GOLD_PREFIX + spriteName;
			
			s_pressedSprite.SetSprite(spriteName);
		}
		
		public void ShowNormalSelected()
		{
			string spriteName = k_SPRITE_NAME_ITEM_NORMAL;
			if(this.isGold == true)
				spriteName = k_SPRITE_GOLD_PREFIX + spriteName;
			
			s_pressedSprite.SetSprite(spriteName);
		}
		
		public void ShowStatic()
		{
			string spriteName = k_SPRITE_NAME_ITEM_NORMAL_STATIC;
			// The gold static sprite has its own name and does not use the prefix rule.
			if(this.isGold == true)
				spriteName = k_SPRITE_NAME_GOLD_ITEM_STATIC;
			
			s_staticSprite.SetSprite(spriteName);
		}
		
		public void ShowGoldStatic()
		{
			// Marks the item gold, so every later Show*Selected call picks the "gold_" sprite.
			isGold = true;
			s_staticSprite.SetSprite(k_SPRITE_NAME_GOLD_ITEM_STATIC);
		}
		
		public bool isSelected()
		{
			return disabled;
		}
		
		public void ShowWin(bool isX2)
		{
			scoreText.gameObject.SetActive(true);
			// With x2 on, the text shows half the stored value followed by " x2!". A value of 50
			// shows "25 x2!", and otherwise "+50".
			scoreText.text = (isX2 == true) ? value / 2 + " x2!" : "+" + value;
			
			var config = new GoTweenConfig();
			config.setEaseType(GoEaseType.ExpoInOut);
			config.addTweenProperty(new PositionTweenProperty(new Vector3(0f, 100f, 0f), true, true));
			config.setEaseType(GoEaseType.Linear);
			// The callback hides the text again once the 2-second tween ends.
			var goTween = new GoTween(scoreText.transform, 2.0f, config, tween => 
			{
				scoreText.gameObject.SetActive(false);
			});
			Go.addTween(goTween);	
		}
		
		public void Disable()
		{
			disabled = true;
			s_pressedSprite.gameObject.SetActive(true);
			s_staticSprite.gameObject.SetActive(false);	
		}
		
		public void Enable()
		{
			// Puts the score text back over the item, keeping its own z, so the next ShowWin rises
			// from the item and not from where the last tween left it.
			scoreText.transform.position = new Vector3(s_staticSprite.transform.position.x, s_staticSprite.transform.position.y, scoreText.transform.position.z);
			disabled = false;
			s_pressedSprite.gameObject.SetActive(false);
			s_staticSprite.gameObject.SetActive(true);
		}
		
		public void PlayAnimation()
		{
			o_animatorGameObject.gameObject.SetActive(true);
			tk2dSpriteAnimator animator = o_animatorGameObject.GetComponent<tk2dSpriteAnimator>();
			animator.Play();
			// When the clip ends, the animation object is hidden again.
			animator.AnimationCompleted = (anim, clip) =>
			{
				StopAnimation();
			};	
		}
		
		public void StopAnimation()
		{
			o_animatorGameObject.gameObject.SetActive(false);
		}	
	}
}
