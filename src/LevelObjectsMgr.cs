using System;
using System.Collections.Generic;

/// <summary>
/// Keeps the road pieces built for the run, and hands them back to the pool once the ball has
/// passed them.
/// </summary>
[Serializable]
public class LevelObjectsMgr {
	private List<IPath> mPaths = new List<IPath>();

	public void AddPath (IPath pPath) {
		pPath.Manager = this;
		mPaths.Add(pPath);
	}

	/// <summary>
	/// A piece lies wholly behind the ball once the ball is a normal tile's length past the
	/// piece's furthest tile, so the piece the ball has just left, which GameMgr still reads, is
	/// kept.
	/// </summary>
	public void RecyclePath () {
		float heroZ = GameMgr.Inst.Hero.transform.position.z;
		foreach (IPath path in mPaths.ToArray()) {
			if (heroZ.IsFurther(path.FurthestZ.TransFowardThePath(PathData.TILE_LENGTH))) {
				mPaths.Remove(path);
				GameMgr.Inst.ObjectPool.Recycle(path);
			}
		}
	}

	public void RecycleChildren () {
		foreach (IPath path in mPaths) {
			GameMgr.Inst.ObjectPool.Recycle(path);
		}
		mPaths.Clear();
	}
}
