using System;

/// <summary>
/// A road template: Data is copied for each piece built from it.
/// </summary>
[Serializable]
public class PathTemplate {
	public PathData m_Data;

	public IPathData Data {
		get { return m_Data; }
	}
}
