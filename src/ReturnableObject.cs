/*
 * Base for pooled scene objects. It gives PoolPackage the object's transform and an in-use flag,
 * and turns the pool's Dequeued and Enqueued calls into protected virtual hooks. Subclasses
 * override those hooks and call base first.
 */
using UnityEngine;

public class ReturnableObject : MonoBehaviour, IReturnable {
		
	protected bool mIsInUsing;
	
	#region IReturnable implementation
	
	public Transform Trans {
		get {
			return this.transform;
		}
	}
	
	public bool IsInUsing {
		get {
			return this.mIsInUsing;	
		}
		set {
			this.mIsInUsing = value;
		}
	}
	
	public void Dequeued()
	{
		this.OnDequeued();
	}
	
	public void Enqueued()
	{
		this.OnEnqueued();
	}
	
	#endregion		
		
	protected virtual void OnEnqueued()
	{
	}
	
	protected virtual void OnDequeued()
	{
	}
}
