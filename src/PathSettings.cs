using System;

/// <summary>
/// The ball's forward speed (negative z) and the camera's x angle on a road type.
/// </summary>
[Serializable]
public class PathSettings {
	public float m_HeroSpeed = -80f;
	public float m_RoatationX;
}
