using System;

/// <summary>
/// Two narrow lanes where the lane on BrokenSide ends early, with an edge just past its end.
/// </summary>
[Serializable]
public class BrokenNarrowPathData : DoubleNarrowPathData, IBrokenNarrowPathData {
	public Side m_BrokenSide = Side.Left;

	public BrokenNarrowPathData () {
		m_RoadType = RoadType.BrokenNarrow;
	}

	public Side BrokenSide {
		get { return m_BrokenSide; }
	}
}
