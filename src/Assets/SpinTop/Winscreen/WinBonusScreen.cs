/*
 * Shows the bonus-win popup. Create instantiates the prefab, calls Construct and parents it, so
 * the resource tag is set before Unity runs Start. Start hooks the close button and swaps the spin
 * sound for the bonus-win sound. Closing runs the screen's close and then notifies onClosePressed
 * subscribers.
 */
using System;
using UnityEngine;

namespace MelriRia
{
    [RequireComponent(typeof(Screen))]
    public class WinBonusScreen : MonoBehaviour
    {
        public tk2dUIItem m_CloseButton;
        
        public GameObject TextBonusWinObject;

        private ITextComponent _textBonusWin;         
        private Screen _screen;
        private string _resource_tag;


        public delegate void closePressed();

        public event closePressed onClosePressed;

        public static WinBonusScreen Create(string resourceRequestTag, GameObject parent)
        {
            GameObject winScreenResource = ResourceManager.sharedManager.LoadPrefab("WinBonusScreen", resourceRequestTag);
            GameObject winScreen = Instantiate(winScreenResource);

            var component = winScreen.GetComponent<WinBonusScreen>();
            component.Construct(resourceRequestTag);
            
            winScreen.transform.parent = parent.transform;
            
            return component;
        }

        private void Construct(string resourceRequestTag)
        {
            _resource_tag = resourceRequestTag;

            // Finds the label through the ITextComponent interface, so any component implementing
            // it can display the amount.
            _textBonusWin = (ITextComponent)TextBonusWinObject.GetComponent(typeof(ITextComponent));
        }

        private void Start()
        {
            _screen = GetComponent<Screen>();

            m_CloseButton.OnClick += new Action(onClose);

            SoundManager.sharedManager().stopSpinSound();
            SoundManager.sharedManager().playEffect(ResourceManager.sharedManager.LoadSound("bonuswin_sound", _resource_tag));
        }

        public long BonusWin
        {
            // Reads the value back by parsing the label's current text rather than from a stored
            // field.
            get { return long.Parse(_textBonusWin.text);}

            set 
            {
                // The label holds the formatted amount; each change is also logged.
                _textBonusWin.text = Tools.getNumericFormatString(value);

                LogManager.sharedManager.Log(String.Format("updating bonus win : {0}", value));
            }
        }


        private void onClose()
        {
            // Subscribers are raised, and the spin sound is resumed, only after the screen's close
            // finishes.
            _screen.Close(() =>
                          {
                              onClosePressed();
                              SoundManager.sharedManager().playSpinSound();
                          });
        }
    }
}
