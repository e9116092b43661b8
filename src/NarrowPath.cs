/// <summary>
/// Path variant with left and right PathColliders and an optional BrickRoad. Assigning a non-null
/// BrickRoad points the road's Path back at this path, which BrickRoad needs to find coins during
/// its collapse. Its pool hooks only defer to Path.
/// </summary>
public class NarrowPath : Path, IReturnable, INarrowPath, IPath {
	
	public PathCollider m_LeftPathCollider;
	public PathCollider m_RightPathCollider;
	
	protected BrickRoad mBrickRoad;
					
	#region INarrowPath implementation
	public BrickRoad BrickRoad {
		get {
			return this.mBrickRoad;
		}
		set {
			this.mBrickRoad = value;
			if (this.mBrickRoad != null) {
				this.mBrickRoad.Path = this;	
			}
		}
	}
	
	public PathCollider LeftPathCollider {
		get {
			return this.m_LeftPathCollider;	
		}
	}
	
	public PathCollider RightPathCollider {
		get {
			return this.m_RightPathCollider;	
		}
	}
	#endregion

	protected override void OnEnqueued()
	{
		base.OnEnqueued();
	}
	
	protected override void OnDequeued()
	{
		base.OnDequeued();
	}
}
