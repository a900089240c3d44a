using UnityEngine;

[RequireComponent(typeof(tk2dTextMesh))]
public class SynchedText : MonoBehaviour
{
	//The original text mesh object
	public tk2dTextMesh textToCopy;

	//The copy text mesh
	private tk2dTextMesh localTextMesh;
	
	//cache it
	private void Start ()
	{
		localTextMesh = this.GetComponent<tk2dTextMesh> ();	
	}
	
	//synch up the text
	private void Update ()
	{
		localTextMesh.text = textToCopy.text;
	}

}
