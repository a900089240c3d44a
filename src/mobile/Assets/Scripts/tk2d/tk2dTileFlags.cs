/*
 * Combinable bit flags in a tile value's high byte, for flips and 90-degree rotation.
 */
using System;

[Flags]
public enum tk2dTileFlags
{
    None = 0x00000000,
    FlipX = 0x01000000,
    FlipY = 0x02000000,
    Rot90 = 0x04000000,
}
