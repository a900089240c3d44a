/*
 * Holds a Facebook ID and whether the player has connected to Facebook.
 */
using UnityEngine;
using MelriRia;




namespace MelriRia
{
    public interface IFacebookData
    {
        void setFacebookID(string fbid);
        string getFacebookID();
        bool didConnectToFB();
        void setDidConnectToFB(bool didConnectToFB);
    }
}
