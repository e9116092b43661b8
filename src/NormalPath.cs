/*
 * Path variant that also owns walls and an optional bird. Both are added to AllChildren and are
 * handed back to the pool along with the path, and PlayWallAnimation moves only the walls whose
 * AnimationEnabled is set.
 */
using System.Collections.Generic;

public class NormalPath : Path, IReturnable, INormalPath, IPath, IPathWithWalls {
	
	protected Bird mBird;
	protected List<Obstacle> mWalls = new List<Obstacle>();
	
	#region INormalPath implementation
	
	public Bird Bird {
		get {
			return this.mBird;
		}
		set {
			this.mBird = value;	
		}
	}
	
	public Obstacle[] Walls {
		get {
			// Null rather than an empty array when no walls were added.
			return this.mWalls.Count > 0 ? this.mWalls.ToArray() : null;	
		}
	}	
	
	public void AddWall(Obstacle pWall)
	{
		this.mWalls.Add(pWall);	
	}
	
	public void PlayWallAnimation()
	{
		foreach (Obstacle wall in this.mWalls) {
			if (wall.AnimationEnabled) {
				wall.PlayAnimation();
			}
		}
	}
	
	#endregion
	
	#region Path Implementation
	protected override IReturnable[] OnGetAllChildren()
	{
		IReturnable[] children = base.OnGetAllChildren();
		
		// For example, with 5 base children, 2 walls and a bird, the capacity is 8, and the order
		// is the base children, then the bird, then the walls.
		int len1 = children == null ? 0 : children.Length;
		int len2 = this.mWalls.Count;
		int len3 = this.Bird == null ? 0 : 1;
		int len = len1 + len2 + len3;
		// Null when there is nothing at all, matching the base class.
		if (len == 0)
			return null;
		List<IReturnable> result = new List<IReturnable>(len);
		
		if (children != null) {
			result.AddRange(children);
		}
		
		if (this.Bird != null) {
			result.Add(this.Bird);
		}
		
		if (this.mWalls.Count > 0) {
			foreach (Obstacle wall in this.mWalls) {
				result.Add(wall);
			}
		}
		
		return result.ToArray();
	}
	
	protected override void OnEnqueued ()	
	{
		base.OnEnqueued ();
		// Runs after the base has recycled coins, tiles and edge colliders. The walls and the bird
		// go back to the pool and the fields are cleared, so a reused path starts empty.
		foreach (Obstacle wall in this.mWalls) {
			GameMgr.Inst.ObjectPool.Recycle(wall);	
		}
		this.mWalls.Clear();
		if (this.Bird != null) {	
			GameMgr.Inst.ObjectPool.Recycle(this.Bird);
		}
		this.Bird = null;
		
	}
	
	protected override void OnDequeued()
	{
		base.OnDequeued();
	}
	
	protected override void OnSetColliderOnChildren(bool pEnabled)
	{
		base.OnSetColliderOnChildren(pEnabled);
	}
	#endregion

}
