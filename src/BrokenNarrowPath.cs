/// <summary>
/// Double narrow path that also carries an extra PathCollider, exposed through BrokenPathCollider;
/// its tile lanes and pool reset come from DoubleNarrowPath.
/// </summary>
public class BrokenNarrowPath : DoubleNarrowPath, IReturnable, IBrokenNarrowPath, IDoubleNarrowPath, IPath {
	
	public PathCollider m_BrokenPathCollider;
		
	#region IBrokenNarrowPath implementation
	public PathCollider BrokenPathCollider {
		get {
			return this.m_BrokenPathCollider;
		}
		set {
			m_BrokenPathCollider = value;
		}
	}
	#endregion
}
