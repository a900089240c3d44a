/*
 * Lobby stage transitions: Init receives the machine buttons, and the enter and exit sequences
 * each invoke a completion callback.
 */
using UnityEngine;
using System;
using System.Collections.Generic;



namespace MelriRia
{
    public interface ILobbyInOutAnimationController
    {
        void Init(List<BrameRenLobbyMachineButton> machineButtons);
        void RunStageEnterAnimationSequence(Action onCompletion);
        void RunStageExitAnimationSequence(Action onCompletion);
    }
}
