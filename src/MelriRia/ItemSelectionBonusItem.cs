/*
 * Forwards its tk2d button clicks to onItemPressed, passing itself. The click is subscribed in
 * Start, which runs only once the component is enabled.
 */
using UnityEngine;
using System;

namespace MelriRia {
	public class ItemSelectionBonusItem : MonoBehaviour {
		public tk2dUIItem button;
		public tk2dSprite sprite;
		public Animator animator;
		public Action<ItemSelectionBonusItem> onItemPressed;
		
		bool _unlocked = true;
		void Start() {
			button.OnClick += handleClick;
		}
		
		void handleClick() {
			if(!_unlocked) {
				return;
			}
			if (onItemPressed != null) {
				onItemPressed(this);
			}
		}
		
	}
}
