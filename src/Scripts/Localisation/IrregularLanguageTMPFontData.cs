/*
 * Serializable record pairing a language name with a TextMeshPro font and material, so lists of it
 * can be edited in the inspector.
 */
using System;
using UnityEngine;

[Serializable]
public class IrregularLanguageTMPFontData
{
	public string langauge;
	public TMPro.TextMeshProFont font;
	public Material material;
	
	public IrregularLanguageTMPFontData ()
	{
	}
	
	public IrregularLanguageTMPFontData (string langauge, TMPro.TextMeshProFont font, Material material)
	{
		this.langauge = langauge;
		this.font = font;
		this.material = material;
	}
}
