/*
 * Shows the scatter-win popup with the number of free spins won. Create loads and instantiates the
 * prefab, stores the tag and sound flag through Construct and parents it. Unity then runs Start,
 * which stops the spin sound and plays the scatter sound only when the flag is set. The close
 * button closes the screen, and afterwards raises onClosePressed and resumes the spin sound.
 */
using System;
using UnityEngine;

namespace MelriRia
{

    [RequireComponent(typeof(Screen))]
    public class WinScatterScreen : MonoBehaviour
    {
        public tk2dUIItem m_CloseButton;
        
        public GameObject TextFreeSpinsObject;

        private ITextComponent _textFreeSpins;
        private Screen _screen;
        private string _resource_tag;
        /// <summary>
        /// Chosen by the caller of Create. When false, the popup opens with the spin sound stopped
        /// and no sound of its own.
        /// </summary>
        private bool _has_scatter_sound;


        public delegate void closePressed();

        public event closePressed onClosePressed;
        
        public static WinScatterScreen Create(string resourceRequestTag, GameObject parent, bool hasScatterSound)
        {
            GameObject winScreenResource = ResourceManager.sharedManager.LoadPrefab("WinScatterScreen", resourceRequestTag);
            GameObject winScreen = Instantiate(winScreenResource);

            var component = winScreen.GetComponent<WinScatterScreen>();
            // Construct runs right after Instantiate and before Start, which depends on the stored
            // tag and flag.
            component.Construct(resourceRequestTag, hasScatterSound);
            
            winScreen.transform.parent = parent.transform;

            return component;
        }

        private void Construct(string resourceRequestTag, bool hasScatterSound)
        {
            _resource_tag = resourceRequestTag;
            _has_scatter_sound = hasScatterSound;
            
            // The label is found through the ITextComponent interface on the assigned object.
            _textFreeSpins = (ITextComponent)TextFreeSpinsObject.GetComponent(typeof(ITextComponent));
        }

        private void Start()
        {
            _screen = GetComponent<Screen>();
            m_CloseButton.OnClick += new Action(onClose);
            
            SoundManager.sharedManager().stopSpinSound();
            
            if (_has_scatter_sound)
                SoundManager.sharedManager().playEffect(ResourceManager.sharedManager.LoadSound("scatterwin_sound", _resource_tag));
            
        }

        public int FreeSpins
        {
            // The count is stored only in the label, so the getter parses the text back. The
            // setter writes the plain integer without numeric formatting.
            get { return int.Parse(_textFreeSpins.text); }

            set { _textFreeSpins.text = value.ToString(); }
        }

        private void onClose()
        {
            // onClosePressed is raised from the screen's close callback, so listeners run after
            // the close completes.
            _screen.Close(() =>
                          {
                              onClosePressed();
                              SoundManager.sharedManager().playSpinSound();
                          });
        }

        void Update()
        {
            
        }
    }

}
