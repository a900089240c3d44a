/*
 * Contract for a sack screen: a close action, a starting coin amount with the total bet, a coin
 * target position, and a call to start moving.
 */
using System;
using UnityEngine;




namespace MelriRia
{
    public interface IFlyingSackScreen
    {
        void setOnClosedAction(Action action);

        void setInitialCoinAmount(long winAmount, int totalBet);
        void informAboutCoinTargetPosition(Vector3 targetPosition);
        void StartMoving();
    }
}
