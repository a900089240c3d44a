/*
 * Spawns a level-up screen: Create loads the "LevelUpScreen" prefab under the given request tag,
 * instantiates it and passes the level, bonus and close callback to the Construct of the derived
 * component on that instance.
 */
using UnityEngine;
using MelriRia;

namespace MelriRia
{
    public abstract class AbstarctLevelUpScreen : MonoBehaviour
    {

        public OnClose onCloseCallback;

        public delegate void OnClose();

        protected Screen screen;

        protected int newLevel;
        protected long bonusAmount;

        /// <summary>
        /// Implemented by each concrete screen; Create calls it right after instantiation, passing
        /// its own arguments unchanged.
        /// </summary>
        public abstract void Construct(int newLevel, long bonusAmount, OnClose onClose);

        public static void Create(int newLevel, long bonusAmount, string resourceRequestTag, OnClose onCloseCallback)
        {
            GameObject levelUpPrefab = ResourceManager.sharedManager.LoadPrefab("LevelUpScreen", resourceRequestTag);
            GameObject levelUpObject = GameObject.Instantiate<GameObject>(levelUpPrefab);
            AbstarctLevelUpScreen levelUpScreenLogicComponent = levelUpObject.GetComponent<AbstarctLevelUpScreen>();
            levelUpScreenLogicComponent.Construct(newLevel, bonusAmount, onCloseCallback);
        }


    }
}
