using UnityEngine;
using System;

namespace MelriRia.Bonuses
{
/// <summary>
/// Weapon select button.
/// </summary>
[RequireComponent(typeof(tk2dUIItem))]
public class WeaponSelectButton : MonoBehaviour {
	
	/// <summary>
	/// Button weapon.
	/// </summary>
	public WeaponTypes buttonWeapon;

	/// <summary>
	/// The ui item.
	/// </summary>
	private tk2dUIItem uiItem;


	    
	/// <summary>
	/// Triggered when the weapon is selected.
	/// </summary>
    public Action<WeaponTypes,GameObject> onWeaponSelect;

	// Use this for initialization
	void Start () 
	{
		uiItem = GetComponent<tk2dUIItem>();
		uiItem.OnClick += onClick; 
	}


    void onClick()
    {
        onWeaponSelect.Invoke(buttonWeapon,gameObject);
    }

    public void Disable()
    {
        uiItem.enabled = false;
    }

    public void Enable()
    {
        uiItem.enabled = true;
    }
	
}
}
