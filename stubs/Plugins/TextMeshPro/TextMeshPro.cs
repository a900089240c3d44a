// Stand-in for the TextMesh Pro plug-in (texts kept, not drawn; line lengths measured as characters times a nominal width).
using System;
using System.Text.RegularExpressions;
using UnityEngine;

namespace TMPro
{
	public class TextMeshPro : MonoBehaviour, ITextComponent
	{
		// A character is this many times the font size wide.
		const float NominalWidth = 0.5f;
		static readonly Regex RichTextTag = new Regex("<[^<>]*>");

		[SerializeField]
		string m_text = "";
		[SerializeField]
		Color m_fontColor = Color.white;
		public TextMeshProFont font;
		public Material fontMaterial;
		public float fontSize = 36;
		/// <summary>
		/// Changes nothing here: the size always comes from fontSize. In TextMesh Pro it resizes
		/// the text to fit.
		/// </summary>
		public bool enableAutoSizing;

		public string text
		{
			get { return m_text; }
			set { m_text = value; }
		}

		public Color color
		{
			get { return m_fontColor; }
			set { m_fontColor = value; }
		}

		// Lays the given text out in lines (rich-text tags take no room).
		public TMP_TextInfo GetTextInfo(string text)
		{
			string[] lines = RichTextTag.Replace(text ?? "", "").Split('\n');
			TMP_TextInfo info = new TMP_TextInfo { lineInfo = new TMP_LineInfo[lines.Length] };
			for (int i = 0; i < lines.Length; i++)
				info.lineInfo[i].lineLength = lines[i].Length * fontSize * NominalWidth;
			return info;
		}
	}

	public class TextMeshProFont : UnityEngine.Object
	{
	}

	public class TMP_TextInfo
	{
		public TMP_LineInfo[] lineInfo;
	}

	public struct TMP_LineInfo
	{
		public float lineLength;
	}

	public class TextContainer : MonoBehaviour
	{
		public float width;
		public float height;
	}
}
