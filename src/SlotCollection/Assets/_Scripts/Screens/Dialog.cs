/*
 * Runs a two-button dialog on the same object's Screen component. Construct fills the message and
 * button labels through ITextComponent components and records the name. Start caches the Screen
 * and hooks each button's click. A press runs that button's callback, raises onDialogClose with
 * this dialog, then closes the screen.
 */
using UnityEngine;

namespace MelriRia {
	[RequireComponent(typeof(Screen))]
	public class Dialog : MonoBehaviour {


		public delegate void button1Press();
		public delegate void button2Press();

		/// <summary>
		/// These are plain delegate fields, so assigning one replaces any earlier handler; left
		/// null, a press only closes.
		/// </summary>
		public button1Press onButton1Press;
		public button2Press onButton2Press;
		public delegate void dialogClose(Dialog dialog);
		public event dialogClose onDialogClose;

		public tk2dUIItem button1;
		public tk2dUIItem button2;

		public GameObject button1TextObject;
		private ITextComponent button1Text;
		public GameObject button2TextObject;
		private ITextComponent button2Text;
		public GameObject messageTextObject;
		private ITextComponent messageTextComp;

		private Screen screen;
		private string _dialogName;

		public string dialogName {
			get {
				return _dialogName;
			}
			private set {
				_dialogName = value;
			}
		}

		void Start() {
			screen = GetComponent<Screen>();
			button1.OnClick += press1;
			button2.OnClick += press2;
		}

		public void Construct(string name, string message, string button1Text, string button2Text) {
			// Each object must carry an ITextComponent component; otherwise the cast yields null
			// and setting text throws.
			this.button1Text = (ITextComponent)button1TextObject.GetComponent(typeof(ITextComponent));
			this.button2Text = (ITextComponent)button2TextObject.GetComponent(typeof(ITextComponent));
			this.messageTextComp = (ITextComponent)messageTextObject.GetComponent(typeof(ITextComponent));

			messageTextComp.text = message;
			this.button1Text.text = button1Text;
			this.button2Text.text = button2Text;
			dialogName = name;
		}

		/// <summary>
		/// Order matters: the button callback first, then the close event, then Screen.Close.
		/// </summary>
		void press1() {
			if (onButton1Press != null) {
				onButton1Press();
			}

			if (onDialogClose != null) {
				onDialogClose(this);
			}

			screen.Close();
		}

		void press2() {
			if (onButton2Press != null) {
				onButton2Press();
			}

			if (onDialogClose != null) {
				onDialogClose(this);
			}

			screen.Close();
		}

		void Update() {
			
		}

	}
}
