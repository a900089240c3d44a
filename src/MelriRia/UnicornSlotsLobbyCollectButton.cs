/*
 * Shows a button that either offers a collect action or displays a time string, and forwards
 * press-down events to the OnCollectPress delegate.
 */
using UnityEngine;
using System;
namespace MelriRia
{
	public class UnicornSlotsLobbyCollectButton : MonoBehaviour 
	{
		public tk2dUIItem button;
		public tk2dTextMesh textMesh;
		public tk2dSprite buttonGraphic;

		public GameObject collectSprite;

		public Action OnCollectPress;
		
		void Start ()
		{
			button.OnDown += onCollect;
		}
		
		void onCollect ()
		{
			// Invoked without a null check, so OnCollectPress must be assigned before the first
			// press.
			OnCollectPress();
		}
		
		bool canCollect = false;
		public void Display(bool canCollect, string newTimeString)
		{
			// Only this branch restores full opacity, activates the object and clears the text;
			// the other branch leaves canCollect and the colors unchanged.
			if (canCollect) 
			{
				this.canCollect = true;
				buttonGraphic.color = new Color(1f, 1f, 1f, 1f);
				textMesh.color = new Color(1f, 1f, 1f, 1f);
				this.gameObject.SetActive(true);
				collectSprite.SetActive(true);
				textMesh.text = string.Empty;
			}
			else 
			{
				collectSprite.SetActive(false);
				textMesh.text = newTimeString;
			}
		}
		
		public void setEnabled(bool isEnabled)
		{
			button.enabled = isEnabled;
			if (isEnabled == true)
			{
				collectSprite.GetComponent<Renderer>().material.color = new Color(1, 1, 1, 1);
			}
			else
			{
				collectSprite.GetComponent<Renderer>().material.color = new Color(1, 1, 1, 0.5f);
			}
		}
	}
}
