/*
 * Keeps a row of image panels, each a frame sprite plus an image sprite, and highlights one at a
 * time. All panels start dimmed to 0.2 alpha. EnablePanel fades a panel's sprites to full alpha
 * and grows its image to 1.2 scale, while DisablePanel fades them back and returns the image to
 * 1.0. SetPanelSprite shows a name from _spriteNames by index, separate from the panel index.
 */
using System.Collections.Generic;
using System;
using UnityEngine;

namespace MelriRia.Bonuses
{
    public class StopToMatchCurrentImagePanel : MonoBehaviour
    {
        [Serializable]
        public struct ImagePanel
        {
            public tk2dSprite FrameSprite;
            public tk2dSprite ImageSprite;
        }

        public List<ImagePanel> _imagePanels;
        public List<string> _spriteNames;

        /// <summary>
        /// Only alpha differs from fullColor, so the white tint leaves sprite colors unchanged.
        /// </summary>
        private Color dimmedColor = new Color(1f, 1f, 1f, 0.2f);
        private Color fullColor = new Color(1f, 1f, 1f, 1f);


        private void Start()
        {
            DisableAllPanels();
        }

        private void Update()
        {
        }

        private void AddFadeToColorTween(tk2dSprite sprite, Color color, float duration)
        {
            ColorTweenProperty colorTweenProperty = new ColorTweenProperty("color", color);
            GoTweenConfig tweenConfig = new GoTweenConfig();
            tweenConfig.addTweenProperty(colorTweenProperty);

            // The completion handler is empty, so the tween runs on its own and nothing waits for
            // it.
            GoTween tween = new GoTween(sprite, duration, tweenConfig, t => { });
            Go.addTween(tween);
        }

        public void EnablePanel(int panelIndex)
        {
            ImagePanel panel = _imagePanels[panelIndex];

            float tweenDuration = 0.5f;
            AddFadeToColorTween(panel.ImageSprite, fullColor, tweenDuration);
            AddFadeToColorTween(panel.FrameSprite, fullColor, tweenDuration);

            GoTweenChain goChain = new GoTweenChain();

            
            // Uses the same 0.5 s as the fades, so the image grows while it brightens.
            goChain.append(panel.ImageSprite.gameObject.transform.scaleTo(tweenDuration, new Vector3(1.2f, 1.2f, 1.0f)));

            goChain.play();
        }

        public void DisablePanel(int panelIndex)
        {
            ImagePanel panel = _imagePanels[panelIndex];

            float tweenDuration = 0.5f;
            AddFadeToColorTween(panel.ImageSprite, dimmedColor, tweenDuration);
            AddFadeToColorTween(panel.FrameSprite, dimmedColor, tweenDuration);

            GoTweenChain goChain = new GoTweenChain();

            goChain.append(panel.ImageSprite.gameObject.transform.scaleTo(tweenDuration, new Vector3(1.0f, 1.0f, 1.0f)));

            goChain.play();
        }

        public void DisableAllPanels()
        {
            // Sets colors at once, without tweens, and leaves any 1.2 scale from EnablePanel as it
            // is.
            foreach (ImagePanel panel in _imagePanels)
            {
                panel.ImageSprite.color = dimmedColor;
                panel.FrameSprite.color = dimmedColor;
            }
        }

        public void SetPanelSprite(int panelIndex, int spriteIndex)
        {
            ImagePanel panel = _imagePanels[panelIndex];

            // Both indices must be in range of their lists, or the List indexer throws.
            panel.ImageSprite.SetSprite(_spriteNames[spriteIndex]);
        }
    }
}
