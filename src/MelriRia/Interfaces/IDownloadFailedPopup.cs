/*
 * Contract for a popup that takes title and description text and is shown with a callback for its
 * close.
 */
using System;
using UnityEngine;


namespace MelriRia
{
    public interface IDownloadFailedPopup
    {
        void Show(Action onPopupClose);
        void SetText(string titleText, string descriptionText);
    }
}
