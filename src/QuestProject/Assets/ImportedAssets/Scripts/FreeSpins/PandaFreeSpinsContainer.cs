/*
 * Shows a free-spins count on an object that starts hidden and is visible only while the count is
 * positive.
 */
using UnityEngine;

namespace MelriRia
{
	public class PandaFreeSpinsContainer : MonoBehaviour, IFreeSpinsContainer
	{
		public GameObject freeSpinsTextObject;

		private ITextComponent freeSpinsText;

		void Start()
		{
			gameObject.SetActive(false);

			// Must run before setFreeSpins, which reads this field.
			freeSpinsText = (ITextComponent) freeSpinsTextObject.GetComponent(typeof (ITextComponent));
		}

		public void setPosition(Vector3 position)
		{
			gameObject.transform.position = position;
		}

		public void setFreeSpins(int freeSpins)
		{
			// Zero or less hides the object and leaves the old text.
			if (freeSpins > 0)
			{
                gameObject.SetActive(true);

                freeSpinsText.text = freeSpins.ToString();
			}
			else
			{
				gameObject.SetActive(false);
			}
		}
	}
}
