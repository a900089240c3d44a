using UnityEngine;
using MelriRia;

namespace MelriRia
{
    public enum FixedOptionBonusType
    {
        Roullette
    }
}
