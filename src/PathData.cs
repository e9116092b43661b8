using System;
using UnityEngine;

/// <summary>
/// A road piece's data: its type, tiles, walls, coins and speed. Templates hold one; each piece
/// built gets its own copy from CreateNewData, whose StartPos and EndPos are then set.
/// </summary>
[Serializable]
public class PathData : IPathData {
	/// <summary>Length of a normal or ramp tile; a narrow tile is 40.00001 long.</summary>
	public const float TILE_LENGTH = 203.9826f;
	public const float NARROW_TILE_LENGTH = 40.00001f;

	public RoadType m_RoadType = RoadType.Normal;
	public int m_TileCount = 1;
	public WallData[] m_WallData = new WallData[0];
	public CoinData m_CoinData = new CoinData();
	public PathSettings m_Settings = new PathSettings();

	#region IPathData implementation
	public RoadType RoadType {
		get { return m_RoadType; }
		set { m_RoadType = value; }
	}

	public WallData[] WallData {
		get { return m_WallData; }
	}

	public CoinData CoinData {
		get { return m_CoinData; }
	}

	public PathSettings Settings {
		get { return m_Settings; }
		set { m_Settings = value; }
	}

	public Vector3 StartPos { get; set; }
	public Vector3 EndPos { get; set; }

	public WallData FirstWall {
		get { return m_WallData.Length > 0 ? m_WallData[0] : null; }
	}

	public WallData LastWall {
		get { return m_WallData.Length > 0 ? m_WallData[m_WallData.Length - 1] : null; }
	}

	public virtual int TileCount {
		get { return m_TileCount; }
	}

	/// <summary>As long as the tiles the spawner lays, so the next piece starts where this one ends.</summary>
	public virtual float Length {
		get { return TileCount * (m_RoadType == RoadType.Narrow ? NARROW_TILE_LENGTH : TILE_LENGTH); }
	}

	public IPathData CreateNewData () {
		return (IPathData)MemberwiseClone ();
	}
	#endregion
}
