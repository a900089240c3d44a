/*
 * A single bonus type, Roullette, with FIXED_OPTION_BONUS_TYPE_1 as an alias for it.
 */
using UnityEngine;
using MelriRia;

namespace MelriRia
{
    public enum FixedOptionBonusType
    {
        Roullette,
        FIXED_OPTION_BONUS_TYPE_1 = Roullette
    }
}
