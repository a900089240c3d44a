using System;
using System.IO;
using System.Collections.Generic;

using UnityEngine;

namespace MelriRia
{
	[RequireComponent(typeof(Screen))]
	public class MoreGamesScreen : MonoBehaviour {

		public GameObject moreGamesTileSmall;
		public GameObject moreGamesTileWide;

		public static readonly int MAX_LINES = 2;

		private Screen screen;

		public tk2dUIItem closeButton;

		public Action OnClose;
		
		public GameObject backgroundSprite;
		public GameObject graphicsLayer;
		private List<GameObject> gameObjects;

		private Vector3 startPosition;

		private float lineOffset = -137f;
		private float lineOffsetSmall = 400f;


		public MoreGamesScreen()
		{
			gameObjects = new List<GameObject>();
			startPosition = new Vector3(-200f, 116f, -1);
		}

		void Start () {
			screen = GetComponent<Screen>();
			closeButton.OnClick += onClose;
		}
		
		public void loadMoreGames(List<MoreGamesTileData> gamesData, List<Texture2D> textures, Texture2D background) {
			
			SpriteRenderer rend = backgroundSprite.GetComponent<SpriteRenderer>();
			rend.sprite = Sprite.Create(background, new Rect(0,0,background.width, background.height), new Vector2(0.5f,0.5f),1);

			// textures is indexed in step with gamesData, so a shorter texture list throws
			// ArgumentOutOfRangeException.
			for (int i = 0; i < gamesData.Count; i++) {
				GameObject tile;
				if (gamesData[i].isWide) {
					tile = Instantiate(moreGamesTileWide);
				} else {
					tile = Instantiate(moreGamesTileSmall);
				}

				tile.SetActive(true);
				MoreGamesTile script = tile.GetComponent<MoreGamesTile>();
				
				script.tileData = gamesData[i];
				script.initialize(textures[i]);

				tile.gameObject.transform.parent = graphicsLayer.transform;
				gameObjects.Add(tile);
			}

			setPositionsOfTiles();
		}

		/// <summary>
		/// Positions tiles so that no holes are in default layout.
		/// Non-wide tile will fill first empty space, and wide tile will go to next line.
		/// Tiles that do not fit into the allowed number of lines are destroyed.
		/// </summary>
		public void setPositionsOfTiles() {

			// isPasted means a small tile already fills the left slot of the current line.
			bool isPasted = false;
			int line = 0;

			for (int i = 0; i < gameObjects.Count; i ++) {

				//Delete tile if the allowed number of lines are filled
				if (line >= MAX_LINES) {
					Destroy(gameObjects[i]);
				}

				var tile = gameObjects[i].GetComponent<MoreGamesTile>();
				MoreGamesTileData data = tile.tileData;

				//Wide tile will be placed on next line
				if (data.isWide) {

					// A wide tile after a lone small tile leaves the right slot empty and moves on
					// to the next line. For small, small, wide: (-200,116), (200,116), then the
					// wide at (0,-21).
					if (isPasted) {
						line ++;
					}

					//Exclude placing wides on more lines than allowed
					if (line < MAX_LINES) {
						isPasted = false;
						// Wide tiles sit at x = 0, which centres them, while small tiles start at
						// x = -200.
						gameObjects[i].transform.localPosition = new Vector3(0f, startPosition.y + line * lineOffset, startPosition.z);
						data.index = i;
						line ++;
						//Delete wide if not enough space for it
					} else {
						Destroy(gameObjects[i]);
					}
				} else {
					//Go to next place for non-wide
					if (isPasted) {
						isPasted = false;
						gameObjects[i].transform.localPosition = startPosition + new Vector3(lineOffsetSmall, line * lineOffset, 0);
						line ++;
						//Go to next line for non-wide
					} else {
						isPasted = true;
						gameObjects[i].transform.localPosition = startPosition + new Vector3(0, line * lineOffset, 0);
					}
					
					// index records the tile's position in the list, not its line or slot.
					data.index = i;
				}



			}

		}
		

		private void onClose () {
			screen.Close ();
			
			if (OnClose != null)
				OnClose ();
		}
	}
}
