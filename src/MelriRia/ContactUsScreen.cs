/*
 * Runs a support contact form with name, email and message fields. Pressing the support button
 * checks the fields in order and flags the first bad one, or posts all three with the app logs to
 * the server. Update clears a flag when its field gains focus, refreshes the character counter and
 * lifts the graphics while the message is edited. That lift needs the screen's slide-in event to
 * have fired, because the resting position is only recorded there.
 */
using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using UnityEngine;

namespace MelriRia {
	[RequireComponent(typeof(Screen))]
	public class ContactUsScreen : MonoBehaviour {
		
		public tk2dUIItem supportButton;
		public tk2dUIItem closeButton;

		public tk2dTextMesh characterCounter;
		public tk2dUITextInput textinputName;
		public tk2dUITextInput textinputEmail;
		public tk2dUITextInput textinputContent;

		public GameObject nameInstructions;
		public GameObject emailInsturctions;
		public GameObject messageInstructions;
		public GameObject graphicsLayer;

		private Screen screen;
		private Vector3 originalGraphicsPosition;
		/// <summary>
		/// Stays false until the slide-in ends, so Update never moves the graphics layer to an
		/// unrecorded position.
		/// </summary>
		private bool finishedSlideIn = false;

		/// <summary>
		/// Cleared when a send starts and set again only by the failure callback, so a second press
		/// during a request is logged and ignored.
		/// </summary>
		private bool canSendForm = true;

		public string resourceTag;

		private IPlayer player = null;

		void Start() {
			screen = GetComponent<Screen>();
			supportButton.OnClick += onSupport;
			closeButton.OnClick += onClose;
			screen.onFinishSlideIn += onFinishSlideInSetLocation;
		}

		/// <summary>
		/// Must be called before a send, since the player is passed into the server request.
		/// </summary>
		public void setSupportFormData(IPlayer player) {
			this.player = player;
		}

		void onFinishSlideInSetLocation() {
			finishedSlideIn = true;
			originalGraphicsPosition = graphicsLayer.transform.position;
		}

		void onSupport() {

			if (canSendForm) {
				// Only the first failing field is flagged per press; fixing it and pressing again
				// reveals the next.
				if (string.Empty.Equals(textinputName.Text)) {
					textinputName.unSelectedStateGO.GetComponent<SpriteRenderer>().color = Color.red;
					nameInstructions.SetActive(true);
				}
				else if (string.Empty.Equals(textinputEmail.Text) || !Regex.Match(textinputEmail.Text, @"^[A-Z0-9._%+-]+@[A-Z0-9.-]+\.[A-Z]{2,}$", RegexOptions.IgnoreCase).Success) {
					textinputEmail.unSelectedStateGO.GetComponent<SpriteRenderer>().color = Color.red;
					emailInsturctions.SetActive(true);
					// A rejected address is wiped, so the user retypes it rather than editing it.
					textinputEmail.Text = string.Empty;
				}
				else if (string.Empty.Equals(textinputContent.Text)) {
					textinputContent.unSelectedStateGO.GetComponent<SpriteRenderer>().color = Color.red;
					messageInstructions.SetActive(true);
				}
				else {
					canSendForm = false;
					onSupport(textinputName.Text, textinputEmail.Text, textinputContent.Text);
				}
			}
			else {
				LogManager.sharedManager.LogWarnning("User tried to send contact form more than once, ignoring. ");
			}
		}

		public delegate void onSupportDelegate(string Name, string Email, string Message);
		void onSupport(string Name, string Email, string Message) {

			// The loading indicator gets a 20 second limit and is stopped by both request
			// callbacks.
			LoadingManager.sharedManager().startLoading(20.0f, "sending...");
			var parameters = new Dictionary<string, string>();
			parameters.Add("logs", LogManager.sharedManager.getLogsAsString());
			parameters.Add("name", Name);
			parameters.Add("email", Email);
			parameters.Add("message", Message);

			var request = Reporter.getStandardServerRequestWithParameters(player, parameters);
			request.sendRequest("send_form_email.php", 
			                    delegate(WWW www) {
				LogManager.sharedManager.Log("Successfully sent support form. ");
				LoadingManager.sharedManager().stopLoading();
				// On success the form is closed and canSendForm stays false, so it can't be sent
				// again.
				screen.Close();
			}, 
			                    delegate(WWW www) {
				LoadingManager.sharedManager().stopLoading();
				canSendForm = true;
				LogManager.sharedManager.LogError("Failed to send support form: " + www.error);
				DialogManager.sharedManager().displayAlert("Error Sending Support Form", "Oops!\nPlease check your internet\nconnection.", "Okay", resourceTag);
			});
		}

		void onClose() {
			screen.Close();
		}

		void Update() {
			if (textinputContent.IsFocus && finishedSlideIn) {
				// Integer division lifts the layer one 45 unit step per full 30 characters: 75
				// characters give 2 steps, an offset of 90.
				graphicsLayer.transform.position = originalGraphicsPosition + new Vector3(0.0f, (textinputContent.Text.Length / 30) * 45, 0.0f);
			}
			else if (finishedSlideIn) {
				graphicsLayer.transform.position = originalGraphicsPosition;
			}

			if (textinputName.IsFocus) {
				textinputName.unSelectedStateGO.GetComponent<SpriteRenderer>().color = Color.white;
				nameInstructions.SetActive(false);
			}
			if (textinputEmail.IsFocus) {
				textinputEmail.unSelectedStateGO.GetComponent<SpriteRenderer>().color = Color.white;
				emailInsturctions.SetActive(false);
			}
			if (textinputContent.IsFocus) {
				textinputContent.unSelectedStateGO.GetComponent<SpriteRenderer>().color = Color.white;
				messageInstructions.SetActive(false);
			}

			// Produces text such as "42/500" over "Characters", using the input's own length
			// limit.
			characterCounter.text = textinputContent.Text.Length.ToString() + "/" + textinputContent.maxCharacterLength.ToString() + "\nCharacters";
		}
	}
}
