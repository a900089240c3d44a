using UnityEngine;

public class StartDialog : MonoBehaviour {

	public GoButton _goButton;

	public System.EventHandler OnDialogClose;

	// Use this for initialization
	void Start () {
		_goButton.OnClick += GoButtonClicked;
	}
	
	// Update is called once per frame
	void Update () {
	
	}

	private void GoButtonClicked(object sender, System.EventArgs args) {
		gameObject.SetActive(false);
		if(OnDialogClose != null) {
			OnDialogClose(this, System.EventArgs.Empty);
		}
	}
}
