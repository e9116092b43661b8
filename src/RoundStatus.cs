/*
 * States a game round can be in: ended, started or paused.
 */
using UnityEngine;

public enum RoundStatus
{
    Ended,
    Started,
    Paused
}
