using System;
using UnityEngine;

/// <summary>
/// Where a ramp's bonus coin lies: x across the road, y along z from the ramp's start.
/// </summary>
[Serializable]
public class BonusData {
	public Vector2 m_Position;

	public Vector2 Position {
		get { return m_Position; }
	}
}
