/*
 * Two kinds of bonus entry: a decimal value or an enum value.
 */
namespace MelriRia
{
using UnityEngine;

public enum BonusEntryType
{
    DecimalValue,
    EnumValue, 
}
}
