/*
 * Pooled object that caches its own Collider in Awake; its pool hooks only defer to the base
 * class.
 */
using UnityEngine;

public class EdgeCollider : ReturnableObject {
	
	protected Collider mCollider;
	
	#region Unity API
	protected virtual void Awake () {
		this.mCollider = this.GetComponent<Collider>();	
	}
	#endregion	

	protected override void OnDequeued()
	{
		base.OnDequeued();
	}
	
	protected override void OnEnqueued()
	{
		base.OnEnqueued();
	}
}
