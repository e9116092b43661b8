/*
 * Holds a double lane piece's per-lane settings, tags itself DoubleNarrow when built, and
 * overrides PathData's TileCount and Length so both come from the two lanes rather than
 * m_TileCount.
 */
using System;
using UnityEngine;

/// <summary>
/// Two narrow lanes side by side, each with its own tile count, offset and coins; the piece is as
/// long as its longer lane.
/// </summary>
[Serializable]
public class DoubleNarrowPathData : PathData, IDoubleNarrowPathData {
	public float m_LeftOffset;
	public float m_RightOffset;
	public int m_LeftTileCount = 1;
	public int m_RightTileCount = 1;
	public CoinData m_LeftCoinData = new CoinData();
	public CoinData m_RightCoinData = new CoinData();

	public DoubleNarrowPathData () {
		m_RoadType = RoadType.DoubleNarrow;
	}

	public float LeftOffset {
		get { return m_LeftOffset; }
		set { m_LeftOffset = value; }
	}

	public float RightOffset {
		get { return m_RightOffset; }
		set { m_RightOffset = value; }
	}

	public int LeftTileCount {
		get { return m_LeftTileCount; }
	}

	public int RightTileCount {
		get { return m_RightTileCount; }
	}

	/// <summary>
	/// A lane's length uses the narrow tile length, never TILE_LENGTH.
	/// </summary>
	public float LeftLength {
		get { return m_LeftTileCount * NARROW_TILE_LENGTH; }
	}

	public float RightLength {
		get { return m_RightTileCount * NARROW_TILE_LENGTH; }
	}

	public CoinData LeftCoinData {
		get { return m_LeftCoinData; }
		set { m_LeftCoinData = value; }
	}

	public CoinData RightCoinData {
		get { return m_RightCoinData; }
		set { m_RightCoinData = value; }
	}

	/// <summary>
	/// Both lanes' tiles are counted, while Length takes only the longer lane: 3 left and 5 right
	/// tiles give 8 tiles but a length of 5 × 40.00001 = 200.00005.
	/// </summary>
	public override int TileCount {
		get { return m_LeftTileCount + m_RightTileCount; }
	}

	public override float Length {
		get { return Mathf.Max (LeftLength, RightLength); }
	}
}
