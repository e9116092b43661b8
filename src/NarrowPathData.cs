/*
 * A single narrow lane piece; its Narrow type makes PathData.Length use the narrow tile length.
 */
using System;

[Serializable]
public class NarrowPathData : PathData, INarrowPathData {
	public float m_HorizontalOffset;

	public NarrowPathData () {
		m_RoadType = RoadType.Narrow;
	}

	public float HorizontalOffset {
		get { return m_HorizontalOffset; }
		set { m_HorizontalOffset = value; }
	}
}
