/*
 * Translates a tk2dTextMesh assigned in the inspector. Awake takes the mesh's text as the English
 * source, language changes translate it again while the object is enabled, and SetText replaces
 * the source and then rescales through an attached ScaledText.
 */
using System;
using UnityEngine;

public class LocalisedText : MonoBehaviour, ILocalisedText
{	
	GameObject ILocalisedText.gameObject
	{get{return this.gameObject;}}
	
	Transform ILocalisedText.transform
	{get{return this.transform;}}

	
	public tk2dTextMesh localisedMesh;
	
	string englishText;
	
	private ScaledText scaledText;
	
	public LocalisedText ()
	{
	}
	
	private void Awake()
	{
		englishText = localisedMesh.text;
		TranslateText();
		// ScaledText is looked up only after the first translation, so Awake never rescales
		// directly.
		scaledText = GetComponent<ScaledText>();
	}
	
	private void OnEnable()
	{
		ResourceManager.sharedManager.onLanguageChange += HandleOnChangeLanguage;
	}
	
	void HandleOnChangeLanguage (object sender, System.EventArgs e)
	{
		TranslateText ();
	}
	
	private void OnDisable()
	{
		ResourceManager.sharedManager.onLanguageChange -= HandleOnChangeLanguage;
	}
	
	public void SetText(string newEnglishText)
	{
		englishText = newEnglishText;
		
		TranslateText();
		
		// Unity's object-to-bool check skips rescaling when no ScaledText is attached.
		if(scaledText)
		{
			scaledText.ScaleText();	
		}
	}

	private void TranslateText ()
	{
		string translationResult = MelriRia.LocalizationManager.sharedManager.GetTextValue (englishText);
		
		if (string.IsNullOrEmpty (translationResult))
		{
			localisedMesh.text = englishText;
		} 
		else
		{
			localisedMesh.text = translationResult;
		}
	}

}
