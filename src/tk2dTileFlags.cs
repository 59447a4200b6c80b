/*
 * The flags are bits 24, 25 and 26, so they can be combined with | and use none of the lower 24
 * bits.
 */
using UnityEngine;

[System.Flags]
public enum tk2dTileFlags {
    None   = 0,
    FlipX  = 16777216,
    FlipY  = 33554432,
    Rot90  = 67108864,
}
