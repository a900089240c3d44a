/*
 * Layer kind, either a nested composition or a footage layer.
 */
using UnityEngine;

public enum AELayerType
{
    COMPOSITION,
    FOOTAGE,
}
