/// <summary>
/// Pooled edge collider that holds a reference to its path, set by the Path.Collider setter.
/// </summary>
public class PathCollider : EdgeCollider {
	
	public IPath Path { get; set;}
	
}
