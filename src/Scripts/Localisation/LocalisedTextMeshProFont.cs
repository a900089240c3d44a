using UnityEngine;
using System.Collections.Generic;

///
/// Sets the correct font for a TextMeshPro font gameobject based on the current locaisation
/// This is a replacement for the TK2DFontLocalizationItemListener and will be better the the new TMPro version
///
public class LocalisedTextMeshProFont : MonoBehaviour
{
	public TMPro.TextMeshProFont LatinFont;
	public Material LatinMaterial;
	public TMPro.TextMeshProFont CJKFont;
	public Material CJKMaterial;
	public List<IrregularLanguageTMPFontData> irregularLanguages = new List<IrregularLanguageTMPFontData> ();

	private TMPro.TextMeshPro tmPro;

	private void Start ()
	{
		tmPro = (TMPro.TextMeshPro)GetComponent (typeof(TMPro.TextMeshPro));
		
		setCorrectFont ();
	}
	
	/// <summary>
	/// Set the CJK or Latin language as the font for the TMPro object
	/// </summary>
	private void setCorrectFont ()
	{
		if (isLanguageCJK ()) {
			if (CJKFont != null) {
				tmPro.font = CJKFont;
				if (CJKMaterial != null) {
					tmPro.fontMaterial = CJKMaterial;
				}
			}
		} else {
			string lang = MelriRia.LocalizationManager.sharedManager.LoadedLanguage;

			IrregularLanguageTMPFontData data = getDataForLang (lang);

			if (data != null) {
				tmPro.font = data.font;
				tmPro.fontMaterial = data.material;
			} else {
				if (LatinFont != null) {
					tmPro.font = LatinFont;
				}

				if (LatinMaterial != null) {
					tmPro.fontMaterial = LatinMaterial;
				}
			}
		}
	}

	//update the font whenever the language changes
	private void HandleOnChangeLanguage (object sender, System.EventArgs e)
	{
		setCorrectFont ();
	}

	//update the font whenever the language changes
	private void OnEnable ()
	{
		ResourceManager.sharedManager.onLanguageChange += HandleOnChangeLanguage;
	}

	private void OnDisable ()
	{
		ResourceManager.sharedManager.onLanguageChange -= HandleOnChangeLanguage;
	}

	//CJK languages
	private bool isLanguageCJK ()
	{
		string lang = MelriRia.LocalizationManager.sharedManager.LoadedLanguage;
		return (lang.Equals ("ja") || lang.Equals ("zh-CHS") || lang.Equals ("ko"));
	}

	private IrregularLanguageTMPFontData getDataForLang (string lang)
	{
		foreach (IrregularLanguageTMPFontData data in irregularLanguages) {
			if (lang.Equals (data.langauge)) {
				return data;
			}
		}

		return null;
	}
}
