/*
 * Big-win screen: Construct takes type, amount and resource tag; Show takes a close callback.
 */
using UnityEngine;
using System;



namespace MelriRia
{
    public interface IBigWinScreen
    {
        void Construct(BIG_WIN_TYPE bigWinType, float winAmount, string resourceRequestTag);
        void Show(Action onClose);
    }
}
