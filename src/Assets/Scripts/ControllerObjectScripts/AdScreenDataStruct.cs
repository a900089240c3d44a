using UnityEngine;
using System;

public class AdData
{
	public AdData()
	{
		ImageURL = String.Empty;
		AdURL = String.Empty;
		Duration_Sec = 5;
	}
				
	/// <summary>
	/// This URL specifies where the Ad image is located. Image Size should be 20:9 (350 pixel width x 158 pixel height). 
	/// Image format supported includes ( PNG, JPG, GIF). Image should not contain text, but even if it contains language should be English. 
	/// Approximate File Size 100KB. 
	/// </summary>
	public string ImageURL
		{get; set;}
	
	/// <summary>
	/// This URL specifies the landing page of the ad. Users will be redirected to this URL when they click on picture in the Game.
	/// </summary>
	public string AdURL
		{get; set;}
	
	/// <summary>
	/// The duration of time the ad should be displayed. The value is in seconds.
	/// </summary>
	public int Duration_Sec
		{get; set;}
}
