/*
 * Serializable direction a ramp path slopes: upward or downward.
 */
using System;

[Serializable]
public enum RampDirection
{
    Upward = 1,
    Downward = 2
}
