/*
 * Contract for a display that takes a free spin count and a Vector3 position.
 */
using UnityEngine;




namespace MelriRia
{
    public interface IFreeSpinsContainer
    {
        void setFreeSpins(int freeSpins);
        void setPosition(Vector3 position);
    }
}
