/*
 * Button item that can be switched on and off, optionally swapping its child sprite between two
 * named sprites and greying its label text while disabled.
 */
using UnityEngine;

public class ExtendedTk2dButton : tk2dUIItem
{
    public string disabledSpriteName;
    public string enabledSpriteName;
    
    public ExtendedTk2dButton()
	{
	}
    
    public void setEnabled(bool isEnabled, bool changeSprite)
	{
		enabled = isEnabled;
		
		tk2dSprite sprite = GetComponentInChildren<tk2dSprite>();
		
		if(sprite)
		{
			if(changeSprite)
			{	
				if(isEnabled)
				{			
					sprite.SetSprite(sprite.GetSpriteIdByName(enabledSpriteName));
				}
				else
				{
					sprite.SetSprite(sprite.GetSpriteIdByName(disabledSpriteName));
				}
			}
			
			// The label is looked up under the sprite, so a button without a child sprite gets no
			// colour change.
			tk2dTextMesh textMesh = sprite.GetComponentInChildren<tk2dTextMesh>();
			
			if(textMesh)
			{
				if(enabled == false)
				{
					textMesh.color = Color.grey;	
				}
				else
				{
					textMesh.color = Color.white;	
				}
			}
			
		}
	}
}
