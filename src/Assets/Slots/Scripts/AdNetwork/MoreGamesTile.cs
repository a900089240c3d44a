/*
 * One tile in a more-games list. initialize puts a texture on the background sprite and can also
 * store the tile's data. Pressing the tile reports a "game_select" press with the app id through
 * AdManager, then opens the game URL.
 */
using UnityEngine;

using System.IO;

namespace MelriRia
{
	public class MoreGamesTile : MonoBehaviour {
		
		public GameObject backgroundSprite;
		public MoreGamesTileData tileData;
		public tk2dUIItem onPressed;

		// Use this for initialization
		void Start () {
			onPressed.OnClick += OnPressed;
		}
		
		public void initialize(Texture2D texture, MoreGamesTileData data) {
			SpriteRenderer rend = backgroundSprite.GetComponent<SpriteRenderer>();
			rend.sprite = Sprite.Create(texture, new Rect(0,0,texture.width, texture.height), new Vector2(0.5f,0.5f),1);
			tileData = data;
		}
		
		/// <summary>
		/// Leaves tileData unchanged, so a press reads whatever data was set before, through the
		/// other overload or the public field.
		/// </summary>
		public void initialize(Texture2D texture) {
			SpriteRenderer rend = backgroundSprite.GetComponent<SpriteRenderer>();
			rend.sprite = Sprite.Create(texture, new Rect(0,0,texture.width, texture.height), new Vector2(0.5f,0.5f),1);
		}

		public void setPosition(Vector3 newPosition) {
			gameObject.transform.position = newPosition;
		}
		
		public void OnPressed() {

			AdManager.instance.reportMoreGamesPress("game_select", tileData.app_id, tileData);

			Tools.openUrl(tileData.GameURL);
		}
		
	}
}
