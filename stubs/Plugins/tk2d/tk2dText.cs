// Stand-in for 2D Toolkit's tk2dTextMesh (a text label; the game reads it as an ITextComponent).
using UnityEngine;

public class tk2dTextMesh : MonoBehaviour, ITextComponent
{
	// Blank glyphs have a nominal size of 1x1 units.
	const float GlyphSize = 1;

	[SerializeField]
	string _text = "";
	[SerializeField]
	Color _color = Color.white;
	[SerializeField]
	Vector3 _scale = Vector3.one;

	public string text
	{
		get { return _text; }
		set { _text = value; }
	}

	public Color color
	{
		get { return _color; }
		set { _color = value; }
	}

	public Vector3 scale
	{
		get { return _scale; }
		set { _scale = value; }
	}

	// The size the string would take: its longest line by its number of lines, in local units, centred on the label.
	public Bounds GetEstimatedMeshBoundsForString(string str)
	{
		string[] lines = (str ?? "").Split('\n');
		int longest = 0;
		foreach (string line in lines)
			longest = Mathf.Max(longest, line.Length);
		return new Bounds(Vector3.zero, new Vector3(longest * GlyphSize * _scale.x, lines.Length * GlyphSize * _scale.y, 0));
	}
}
