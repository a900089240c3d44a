using UnityEngine;

public class GoButton : MonoBehaviour {

	public System.EventHandler OnClick;

	// Use this for initialization
	void Start () {
		tk2dUIItem button = GetComponent<tk2dUIItem>();
		button.OnDown += OnButtonDown;
	}
	
	// Update is called once per frame
	void Update () {
	
	}

	private void OnButtonDown() {
		if(OnClick != null) {
			OnClick(this, System.EventArgs.Empty);
		}
	}
}
