/*
 * Shows one puzzle piece on a Unity object. setPuzzlePiece picks its sprite from an atlas found by
 * name, Flash plays a glow sound and a particle burst, and FadeBackground fades the background
 * out. The three calls share only the references set on the component.
 */
using UnityEngine;
using System.Collections.Generic;

namespace MelriRia
{
	public class PuzzlePiece : MonoBehaviour
	{
		public GameObject puzzlePieceObject;

		public tk2dSprite puzzlePieceSprite;
		public SpriteRenderer puzzlePieceBackground;
		public ParticleSystem flashSystem;

		public AudioClip pieceGlowSound;

		public List<PuzzleAtlas> puzzlePieceAtlases = new List<PuzzleAtlas>();

		public void
		setPuzzlePiece(string itemName, string atlasName)
		{
			// Find returns the first atlas whose name matches exactly, or null if none does; with
			// duplicate names the earlier list entry wins.
			PuzzleAtlas atlas = puzzlePieceAtlases.Find(delegate(PuzzleAtlas candidate) {  return candidate.atlasName == atlasName; });
			
			if (atlas == null)
			{
				LogManager.sharedManager.LogError("Could not find atlas: " + atlasName + " in puzzle piece");
				return;
			}

			// The sprite name is the item name plus "_reels", so item "gem" selects "gem_reels".
			puzzlePieceSprite.SetSprite(atlas.atlas, itemName + "_reels");
		}

		public void 
		Flash()
		{
			SoundManager.sharedManager().playEffect(pieceGlowSound);
			flashSystem.Play();
		}

		public void
		FadeBackground()
		{
			// Builds the fade tween, then hands it to Go to run.
			GoTween tween = puzzlePieceBackground.Fade(0.5f, 0);
			Go.addTween(tween);
		}
	}
}
