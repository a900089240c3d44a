/*
 * Keeps one shared registry of open dialogs keyed by name, so a name can't be shown twice at once.
 * Each display call loads and instantiates a prefab, builds the dialog, and records it with a
 * close listener. When the dialog closes, the listener unhooks itself and frees the name.
 */
using System.Collections.Generic;
using UnityEngine;

namespace MelriRia {
	public class DialogManager {

		public static readonly string EXIT_DIALOG_NAME = "EXIT_DIALOG";
		public static readonly string PURCHASE_ALERT = "PURCHASE_ALERT";
		
		private static readonly DialogManager instance = new DialogManager();


		/// <summary>
		/// Holds only dialogs still open; entries are removed by the close listener.
		/// </summary>
		private Dictionary<string, Dialog> dialogDictionary = new Dictionary<string, Dialog>(); 

		private DialogManager() {
			
		}

		public static DialogManager sharedManager() {
			return instance;
		}

		public bool isDialogDisplayed(string name) {
			return dialogDictionary.ContainsKey(name);
		}

		void storeDialog(string name,Dialog dialog) {
			dialogDictionary.Add(name, dialog);
			dialog.onDialogClose += dialogClosedEventListener;
		}

		/// <summary>
		/// A duplicate name logs a warning and returns null, so callers must handle a null result.
		/// </summary>
		public Dialog displayAlert(string name, string message, string button1Text, string resourceTag) {

			if (isDialogDisplayed(name)) {
				LogManager.sharedManager.LogWarnning("only one Dialog by the same name can be displayed");
				return null;
			}
			GameObject theResource = ResourceManager.sharedManager.LoadPrefab("Alert", resourceTag);
			GameObject dialogObject = GameObject.Instantiate(theResource);

			Dialog dialogScript = dialogObject.GetComponent<Dialog>();


			// The alert's button text is given for both button slots.
			dialogScript.Construct(name, message, button1Text, button1Text);

			storeDialog(name, dialogScript);

			return dialogScript;
		}
		
		public Dialog displayDialog(string name, string message, string button1Text, string button2Text, string resourceTag) {
			
			if (isDialogDisplayed(name)) {
				LogManager.sharedManager.LogWarnning("only one Dialog by the same name can be displayed");
				return null;
			}

			GameObject theResource = ResourceManager.sharedManager.LoadPrefab("Dialog", resourceTag);
			GameObject dialogObject = GameObject.Instantiate(theResource);

			Dialog dialogScript = dialogObject.GetComponent<Dialog>();


			dialogScript.Construct(name, message, button1Text, button2Text);
			storeDialog(name, dialogScript);
			
			return dialogScript;
		}
		
		private void dialogClosedEventListener(Dialog dialog) {
			dialog.onDialogClose -= dialogClosedEventListener;
			// Removes by the dialog's dialogName, so the name is freed only if that matches the
			// key it was stored under.
			dialogDictionary.Remove(dialog.dialogName);
		}
	}
}
