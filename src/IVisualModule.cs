/*
 * Contract exposing the Unity Renderer used by a visual component.
 */
using UnityEngine;

public interface IVisualModule
{
    Renderer Renderer { get; }
}
