using System;
using UnityEngine;

/// <summary>
/// Coins on a road piece: x is the offset across the road, y the distance from the piece's start.
/// </summary>
[Serializable]
public class CoinData {
	public Vector2[] m_CoinPositionOffsets = new Vector2[0];

	public Vector2[] CoinPositionOffsets {
		get { return m_CoinPositionOffsets; }
	}
}
