using System;
using UnityEngine;

/// <summary>
/// A wall on a road piece: Position.x is its offset from the road centre, Position.z its distance
/// from the piece's start.
/// </summary>
[Serializable]
public class WallData {
	public WallType m_WallType = WallType.Alternate;
	public Side m_Side = Side.Left;
	public Vector3 m_Position;

	public WallType WallType {
		get { return m_WallType; }
	}

	public Side Side {
		get { return m_Side; }
	}

	public Vector3 Position {
		get { return m_Position; }
	}
}
