/*
 * Relays its tk2d button's click as a call to onMachinePress with this button's machineName;
 * LobbyGUI assigns that callback in its Awake.
 */
using System;
using UnityEngine;

namespace MelriRia
{
    public class LobbyMachineButton : MonoBehaviour
    {
        public tk2dUIItem button;
        public string machineName;

        public Action<string> onMachinePress;

        private void Awake()
        {
            button.OnClick += onButtonPress;
        }

        private void onButtonPress()
        {
            onMachinePress(machineName);
        }

        // Update is called once per frame
        void Update()
        {

        }
    }
}
