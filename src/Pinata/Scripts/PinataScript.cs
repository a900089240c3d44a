/*
 * Shows pinata damage through an overlay sprite. Start resets to level 0, which hides the overlay.
 * Levels 1 and 2 show the overlay with a named damage sprite. Level 3 hides the overlay and swaps
 * the base sprite for the final-stage one. Any other level changes nothing.
 */
using UnityEngine;

public class PinataScript : MonoBehaviour {
	private const uint MAX_DAMAGE_LEVEL = 3;
	
	public GameObject _damageSpriteObj;
	
	public Sprite _finalStageSprite;
	
	tk2dSprite _damageSprite;
	
	// Use this for initialization
	void Start () {
		_damageSprite = _damageSpriteObj.GetComponent<tk2dSprite>();
		SetDamageLevel(0);
	}
	
	// Update is called once per frame
	void Update () {
		
	}
	
	public void SetDamageLevel(uint level) {
		switch(level) {
		case 0:
			_damageSpriteObj.SetActive(false);
			break;
		case 1:
			_damageSpriteObj.SetActive(true);
			_damageSprite.SetSprite("pinata_damage_1");
			break;
		case 2:
			_damageSpriteObj.SetActive(true);
			_damageSprite.SetSprite("pinata_damage_2");
			break;
		case MAX_DAMAGE_LEVEL:
			_damageSpriteObj.SetActive(false);
			GetComponent<SpriteRenderer>().sprite = _finalStageSprite;
			break;
		default:
			break;
			
		}
	}
}
