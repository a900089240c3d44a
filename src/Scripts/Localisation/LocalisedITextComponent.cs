/*
 * Keeps a text component translated. Awake records its current text as the English source and
 * translates it, and the component translates again on each language-change event while enabled.
 * SetText replaces the English source, translates it, and rescales through an optional IScaledText
 * on the same object.
 */
using System;
using UnityEngine;

public class LocalisedITextComponent : MonoBehaviour, ILocalisedText
{	
	GameObject ILocalisedText.gameObject
	{get{return this.gameObject;}}
	
	Transform ILocalisedText.transform
	{get{return this.transform;}}
	
	private ITextComponent localisedMesh;
	
	private string englishText;
	
	private IScaledText scaledText;
	
	public LocalisedITextComponent ()
	{
	}
	
	private void Awake()
	{
		localisedMesh = (ITextComponent)GetComponent(typeof(ITextComponent));
		
		englishText = localisedMesh.text;
		
		TranslateText();
		
		scaledText = (IScaledText)GetComponent(typeof(IScaledText));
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
	
	private void TranslateText ()
	{
		string translationResult = MelriRia.LocalizationManager.sharedManager.GetTextValue (englishText);

		// A missing or empty translation falls back to the English source, so an untranslated key
		// shows its English text.
		if (string.IsNullOrEmpty (translationResult))
		{
			localisedMesh.text = englishText;
		} 
		else
		{
			localisedMesh.text = translationResult;
		}
	}
	
	public void SetText(string newEnglishText)
	{
		englishText = newEnglishText;
		
		TranslateText();
		
		if(scaledText != null)
		{
			scaledText.ScaleText();	
		}
	}
}
