/*
 * Backs a score screen: on Awake it finds the score text component on scoreTextObj, and Close
 * closes the attached Screen.
 */
using UnityEngine;

namespace MelriRia
{
	[RequireComponent(typeof(Screen))]
	public class SymbolSideBarWinScreen : MonoBehaviour
	{
		public GameObject scoreTextObj;
		public tk2dUIItem button;
		private ITextComponent _scoreText;
		public ITextComponent scoreText
		{
			set{
				_scoreText = value;
			}
			get{
				return _scoreText;
			}
		}
		protected void Awake()
		{
			// The lookup is by interface type, so any component on scoreTextObj that implements
			// ITextComponent can serve as the score text.
			scoreText = (ITextComponent)scoreTextObj.GetComponent(typeof(ITextComponent));
		}
		protected void Update()
		{

		}

		public void Close()
		{
			gameObject.GetComponent<Screen>().Close();
		}
	}
}
