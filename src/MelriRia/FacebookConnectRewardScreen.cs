using System;
using UnityEngine;

namespace MelriRia
{
    [RequireComponent(typeof(Screen))]
    public class FacebookConnectRewardScreen : MonoBehaviour
    {
        public tk2dUIItem connectButton;
        public tk2dUIItem closeButton;
        public GameObject rewardTextObject;

        public Action onFacebookConnectDone;

        private Player _player;

        /// <summary>
        /// Builds the screen from the FIRST_STAGE resource tag and shows the formatted coin reward.
        /// The player is set here, before Start runs.
        /// </summary>
        public static FacebookConnectRewardScreen Create(Player player, int coins)
        {
            var prefab = ResourceManager.sharedManager.LoadPrefab("FacebookConnectRewardScreen", GameConfig.data.FIRST_STAGE);
            var screen = Instantiate(prefab).GetComponent<FacebookConnectRewardScreen>();
            screen._player = player;
            ((ITextComponent)screen.rewardTextObject.GetComponent(typeof(ITextComponent))).text = Tools.getNumericFormatString(coins);
            return screen;
        }

        void Start()
        {
            connectButton.OnClick += onConnect;
            closeButton.OnClick += onClose;
        }

        private void onConnect()
        {
            // The screen closes before onFacebookConnectDone fires, and neither happens unless
            // login calls back.
            FacebookManager.instance.login(_player, () =>
            {
                onClose();
                if (onFacebookConnectDone != null)
                    onFacebookConnectDone();
            });
        }

        private void onClose()
        {
            GetComponent<Screen>().Close();
        }
    }
}
