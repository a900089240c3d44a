using UnityEngine;

public class HitButton : MonoBehaviour {
	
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
		// Disabling the component is what blocks clicks; the tk2d OnDown subscription stays
		// attached.
		if(enabled && OnClick != null) {
			OnClick(this, System.EventArgs.Empty);
		}
	}
}
