using UnityEngine;
using System;

namespace MelriRia
{
	/// <summary>
	/// Popup shown when a lobby download fails; closing it destroys the popup and then runs the
	/// callback passed to Show.
	/// </summary>
	public class LobbyDownloadFailedPopup : MonoBehaviour, IDownloadFailedPopup
	{
		public tk2dUIItem closeButton;
		public GameObject titleTextObject;
		public GameObject descriptionTextObject;

		Action onPopupClose;

		void Awake()
		{
			closeButton.OnClick += onClose;
		}

		public void Show(Action onPopupClose)
		{
			this.onPopupClose = onPopupClose;
			gameObject.SetActive(true);
		}

		public void SetText(string titleText, string descriptionText)
		{
			((ITextComponent)titleTextObject.GetComponent(typeof(ITextComponent))).text = titleText;
			((ITextComponent)descriptionTextObject.GetComponent(typeof(ITextComponent))).text = descriptionText;
		}

		void onClose()
		{
			// Destroy takes effect at the end of the frame, so the stored callback still runs
			// after this call.
			Destroy(gameObject);
			if (onPopupClose != null)
			{
				onPopupClose();
			}
		}
	}
}
