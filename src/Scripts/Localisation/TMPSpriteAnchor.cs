using UnityEngine;

[ExecuteInEditMode]
public class TMPSpriteAnchor : MonoBehaviour {
	public TMPro.TextMeshPro tmpObject;
	public float yOffSet = 0;
	public float xOffSet = -100;
	
	private void PositionSprite () {
		if (tmpObject != null) {
			//This is the width of the whole of the string of text 
			TMPro.TMP_TextInfo tmpData = tmpObject.GetTextInfo (tmpObject.text);

			float amountToMoveX = tmpData.lineInfo[0].lineLength / 2;
			
			Vector3 pos = tmpObject.transform.localPosition;
			//The tmpro object will anchor round the middle of the text
			pos.x += -amountToMoveX + xOffSet;
			pos.y += yOffSet;

			transform.localPosition = pos;
		}
	}

	// Update is called once per frame
	void Update () {
		PositionSprite ();
	}
}
