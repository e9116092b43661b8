using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The road pieces generated between a start and an end position, in order.
/// </summary>
public class LevelData {
	private List<IPathData> mData = new List<IPathData>();

	public LevelData (Vector3 pStartPos, Vector3 pEndPos) {
		StartPos = pStartPos;
		EndPos = pEndPos;
	}

	public Vector3 StartPos { get; private set; }
	public Vector3 EndPos { get; private set; }

	public IPathData[] Data {
		get { return mData.ToArray(); }
	}

	public void AddData (IPathData pData) {
		mData.Add(pData);
	}
}
