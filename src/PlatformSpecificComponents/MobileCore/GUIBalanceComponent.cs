/*
 * Shows a balance on a text component and animates increases. Create parents a new GameObject,
 * adds this component and wires the label through Construct. The label must be set before the
 * balance property is assigned, because the setter writes formatted text to it. setBalance shows
 * decreases at once and tweens rises.
 */
using MelriRia.GUI;
using UnityEngine;

namespace MelriRia.GUI
{
	public class GUIBalanceComponent : MonoBehaviour
	{
		private long _balance;
		public tk2dTextMesh balanceLabel;
		private ITextComponent balanceTextComponent;
		
		public long balance
		{
			get
			{
				return _balance;
			}

			set
			{
				_balance = value;
				// Every assignment, including each tween step, reformats and rewrites the label.
				balanceTextComponent.text = Tools.getNumericFormatString(value);
			}
		}
		
		public static GUIBalanceComponent Create(ITextComponent balanceLabel, GameObject parent)
		{
			var componentObject = new GameObject("GUIBalanceComponent");
			componentObject.transform.parent = parent.transform;
			var balanceComponent = componentObject.AddComponent<GUIBalanceComponent>();
			balanceComponent.Construct(balanceLabel);
			
			return balanceComponent;
		}

		private void Construct(tk2dTextMesh balanceLabel)
		{
			this.balanceTextComponent = balanceLabel;
		}

		private void Construct(ITextComponent balanceTextComponent)
		{
			this.balanceTextComponent = balanceTextComponent;
		}
		
		public void setImmediate(long balance)
		{
			this.balance = balance;
		}

		public void addToDisplayedBalance(long change)
		{
			// During a running rise, _balance holds the value already tweened so far. For example,
			// from 100, adding 50 tweens to 150 over one second.
			this.setBalance(this._balance + change, 1.0f);
		}

		public void setBalance(long balance, float riseAnimationDuration)
		{
			// Running tweens are stopped first so that an earlier rise cannot overwrite the new
			// value.
			Go.killAllTweensWithTarget(this);
			if(balance <= this._balance)
			{
				this.balance = balance;
			}
			else
			{
				var tweenConfig = new GoTweenConfig(); // Using GoTweenConfig to be able to set ease type
				var tweenProperty = new LongTweenProperty("balance", balance);
				tweenConfig.addTweenProperty(tweenProperty).setEaseType(GoEaseType.QuadOut);
				// The completion callback assigns the exact target value.
				var tween = new GoTween(this, riseAnimationDuration, tweenConfig, (AbstractGoTween) => this.balance = balance);

				Go.addTween(tween);
			}
		}
	}
}
