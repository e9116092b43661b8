/*
 * A ramp piece, tagged Ramp so its length uses TILE_LENGTH; it also carries a direction, separate
 * speed and camera settings for the bonus, and where its bonus coin lies.
 */
using System;

[Serializable]
public class RampPathData : PathData, IRampPathData {
	public RampDirection m_Direction = RampDirection.Upward;
	public PathSettings m_BonusSettings = new PathSettings();
	public BonusData m_BonusData = new BonusData();

	public RampPathData () {
		m_RoadType = RoadType.Ramp;
	}

	public RampDirection Direction {
		get { return m_Direction; }
		set { m_Direction = value; }
	}

	public PathSettings BonusSettings {
		get { return m_BonusSettings; }
		set { m_BonusSettings = value; }
	}

	public BonusData BonusData {
		get { return m_BonusData; }
		set { m_BonusData = value; }
	}
}
