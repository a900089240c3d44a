using System.Collections.Generic;
using System;
using System.Collections;
using UnityEngine;

namespace MelriRia.Bonuses
{
    /// <summary>
    /// One horizontally scrolling strip. Each scroll step appends a random image one width further
    /// along and slides the content back by that width. After Stop it finishes the current step,
    /// then slides once more onto the result image.
    /// </summary>
    public class StopToMatchReelElement : MonoBehaviour
    {
        public enum ScrollDirection
        {
            Left,
            Right
        }

        [SerializeField]
        /// <summary>
        /// GameObject containing picture hosting group.
        /// </summary>
        public GameObject _scrollableAreaContent;

        [SerializeField]
        /// <summary>
        /// Prefab of singular image with is later placed inside _roundOutput container.
        /// </summary>
        public GameObject _imagePartPrefab;

        [SerializeField]
        /// <summary>
        /// Time span scrolling single element.
        /// </summary>
        public float _itemScrollTime = 0.3f;

        [SerializeField]
        /// <summary>
        /// Direction where the reel should scroll.
        /// </summary>
        public ScrollDirection _scrollDirection = ScrollDirection.Right;

        [SerializeField]
        /// <summary>
        /// List of texture names which will be used in round running
        /// </summary>
        public List<string> _spriteNames;

        /// <summary>
        /// Contains all sprites added to scroll area. 
        /// </summary>
        private List<tk2dSprite> addedSprites = new List<tk2dSprite>();

        /// <summary>
        /// The last sprite name which was added to scroll area.
        /// </summary>
        private string lastAddedSpriteName = string.Empty;

        /// <summary>
        /// Scroll axis multiplier. Used to in code (rather than with _scrollDirection) to specify scroll direction.
        /// </summary>
        private float scrollDirectionAxisMultiplier;

        /// <summary>
        /// Describes if reel scrolling flag. If true - scrolling is happening.
        /// </summary>
        private bool inScroll = true;

        /// <summary>
        /// The round sprite name to be shown as result. Reel should stop on it.
        /// </summary>
        private string roundResultSpriteName;

        /// <summary>
        /// The action to be invoked once reel stops it's scrolling.
        /// </summary>
        private Action<StopToMatchReelElement> onScrollStops;

		/// <summary>
		/// Set by StopToMatchBonus and passed back through the stop callback, so the bonus can look
		/// up this reel's result.
		/// </summary>
		public int Index{ set; get; }

        private void Start()
        {
            // Prepare variables
            scrollDirectionAxisMultiplier = (_scrollDirection == ScrollDirection.Right) ? 1.0f : -1.0f;
            
            // Set pre-scroll state
            AddSpriteToScrollArea(GetRandomSpriteName());
            // This is the default result until SetResultSpriteIndex is called, and StartRound sets
            // it before every round.
            roundResultSpriteName = _spriteNames[0];
        }

        public void SetResultSpriteIndex(int spriteIndex)
        {
            roundResultSpriteName = _spriteNames[spriteIndex];
        }

        /// <summary>
        /// Returns last sprite in area in case of other sprites are added.
        /// </summary>
        private tk2dSprite GetLastAddedSprite()
        {
            return addedSprites[addedSprites.Count - 1];
        }

        /// <summary>
        /// Appends given sprite name to the scroll area.
        /// </summary>
        /// <param name="spriteName">Provided name of the sprite.</param>
        private tk2dSprite AddSpriteToScrollArea(string spriteName)
        {
            // Instantiate prefab.
            GameObject prefabCopy = GameObject.Instantiate(_imagePartPrefab);
            tk2dSprite copySprite = prefabCopy.GetComponent<tk2dSprite>();
            copySprite.SetSprite(spriteName);

            prefabCopy.transform.parent = _scrollableAreaContent.transform;

            // Identify positions
            float imagePartPosition = 0.0f;
            if (addedSprites.Count > 0)
            {
                tk2dSprite last = GetLastAddedSprite();
                // Each sprite sits one width of the previous sprite further along. For example,
                // last at x = 2 with width 1 gives x = 3 for Right and x = 1 for Left.
                imagePartPosition = last.transform.localPosition.x + last.GetBounds().size.x * scrollDirectionAxisMultiplier;
            }

            // Set up prefab
            prefabCopy.transform.localPosition = new Vector3(imagePartPosition, 0.0f, -0.1f);

            // And add it to list with additional sprites
            addedSprites.Add(copySprite);
            return copySprite;
        }

        /// <summary>
        /// Method which is used to generate random texture name. Never returns the same item as last one.
        /// </summary>
        /// <returns>Generated name.</returns>
        private string GetRandomSpriteName()
        {
            string spriteName;

            // _spriteNames needs at least two distinct names, or this loop never ends.
            do
            {
                int randomNameIndex = UnityEngine.Random.Range(0, _spriteNames.Count);
                spriteName = _spriteNames[randomNameIndex];
            } while (spriteName == lastAddedSpriteName);

            // Only random picks update this. The result image added on stop does not, so the next
            // round's first random image may equal it.
            lastAddedSpriteName = spriteName;
            return spriteName;
        }

        /// <summary>
        /// Tween which is used to animate reel scroll.
        /// </summary>
        private void ScrollItemTween()
        {
            // Add additional image
            tk2dSprite lastAddedSprite = AddSpriteToScrollArea(GetRandomSpriteName());

            // Perform animation of scroll
            PositionTweenProperty tweenProperty = new PositionTweenProperty(new Vector3(-scrollDirectionAxisMultiplier * lastAddedSprite.GetBounds().size.x, 0.0f, 0.0f), true, true);

            GoTweenConfig tweenConfig = new GoTweenConfig();
            tweenConfig.addTweenProperty(tweenProperty);

            // Each step removes the oldest sprite once its slide ends, so the sprite count does
            // not grow from step to step.
            GoTween tween = new GoTween(_scrollableAreaContent.transform, _itemScrollTime, tweenConfig, t =>
            {
                Destroy(addedSprites[0].gameObject);
                addedSprites.RemoveAt(0);
                
                // inScroll is checked only here, at the end of a step. Stop therefore takes effect
                // after up to one _itemScrollTime, followed by one more step onto the result.
                if (inScroll)
                {
                    ScrollItemTween();
                }
                else
                {
                    OnScrollLoopCompletion();
                }
            });
            Go.addTween(tween);
        }

        // Update is called once per frame
        void Update()
        {
        }

        public void Stop(Action<StopToMatchReelElement> OnScrollCompletion)
        {
            // Only the flag is lowered here. The callback fires after the current step and the
            // final result step complete; if no step is running, nothing reads the flag and the
            // callback never fires.
            inScroll = false;
            onScrollStops = OnScrollCompletion;
        }

        /// <summary>
        /// The callback is stored at once, but the flag is lowered only after delay seconds.
        /// </summary>
        public void StopWithDelay(float delay, Action<StopToMatchReelElement> OnScrollCompletion)
        {
            onScrollStops = OnScrollCompletion;
            StartCoroutine(StopWithDelayCoroutine(delay));
        }

        private IEnumerator StopWithDelayCoroutine(float delay)
        {
            yield return new WaitForSeconds(delay);
            inScroll = false;
        }

        /// <summary>
        /// Unlike a normal step, this final slide removes no sprite, and ExpoOut eases it so the
        /// reel settles on the result image.
        /// </summary>
        private void OnScrollLoopCompletion()
        {
            // Add additional image
            tk2dSprite lastAddedSprite = AddSpriteToScrollArea(roundResultSpriteName);

            // Perform animation of scroll
            PositionTweenProperty tweenProperty = new PositionTweenProperty(new Vector3(-scrollDirectionAxisMultiplier * lastAddedSprite.GetBounds().size.x, 0.0f, 0.0f), true, true);

            GoTweenConfig tweenConfig = new GoTweenConfig();
            tweenConfig.setEaseType(GoEaseType.ExpoOut);
            tweenConfig.addTweenProperty(tweenProperty);

            GoTween tween = new GoTween(_scrollableAreaContent.transform, _itemScrollTime, tweenConfig, t =>
            {
                if (onScrollStops != null)
                {
                    onScrollStops(this);
                }
            });
            Go.addTween(tween);
        }

        public void StartScrolling()
        {
            // inScroll must be true before the first step starts, since that step's completion
            // handler reads it.
            inScroll = true;
            ScrollItemTween();
        }
    }
}
