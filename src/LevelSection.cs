using System;

/// <summary>
/// A road template with the probability of being drawn; a generator's sections should add up to 1.
/// </summary>
[Serializable]
public class LevelSection : IProbability {
	public PathTemplate m_Template;
	public float m_Probability;

	public PathTemplate Template {
		get { return m_Template; }
	}

	public float Probability {
		get { return m_Probability; }
	}
}
