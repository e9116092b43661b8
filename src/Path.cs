/*
 * Base for every path segment. It holds the coins, tiles and edge colliders placed on it, its
 * collider, its manager and its data, and tracks the furthest tile z. The pool's Dequeued and
 * Enqueued calls forward to protected virtual hooks. OnEnqueued hands all owned pieces back to
 * GameMgr.Inst.ObjectPool and resets the state so the path can be reused. Subclasses extend
 * AllChildren, recycling and collider toggling by overriding these hooks and calling base first.
 */
using System.Collections.Generic;
using UnityEngine;

public class Path : MonoBehaviour, IReturnable, IPath {
	
	public PathCollider m_PathCollider;
	
	protected IPathData mPathData;
	protected LevelObjectsMgr mManager;
	
	protected bool mIsInUsing = false;
	
	protected List<Tile> mTiles = new List<Tile>();
	protected List<Coin> mCoins = new List<Coin>();
	protected List<EdgeCollider> mEdgeColliders = new List<EdgeCollider>();
	
	/// <summary>
	/// float.MaxValue means no tile has been added yet; it is reset to that value on recycle, and
	/// SetZ replaces it whenever Utility.IsFurther says so.
	/// </summary>
	protected float mFurthestZ = float.MaxValue;
	/// <summary>
	/// Updated only when non-null PathData is assigned, taken from its StartPos.z.
	/// </summary>
	protected float mNearestZ = float.MaxValue;
		
	#region IPath implementation
	public IReturnable[] AllChildren {
		get {
			return this.OnGetAllChildren();
		}
	}
	
	public Coin[] Coins {
		get {
			// Null when the path has no coins; BrickRoad checks for this.
			return this.mCoins.Count > 0 ? this.mCoins.ToArray() : null;	
		}
	}
	
	public LevelObjectsMgr Manager {
		get {
			return this.mManager;	
		}
		set {
			this.mManager = value;	
		}
	}
	
	public IPathData PathData {
		get {
			return this.mPathData;
		}
		set {
			this.mPathData = value;
			if (this.mPathData != null) {
				this.mNearestZ = this.mPathData.StartPos.z;
			}
		}
	}		
	
	public PathCollider Collider {
		get {
			return this.m_PathCollider;
		}
		set {
			this.m_PathCollider = value;
			
			// Links the collider back to this path, so the collider can report which path it
			// belongs to.
			if (this.m_PathCollider != null) {
				this.m_PathCollider.Path = this;	
			}
		}
	}
	
	public Tile[] Tiles {
		get {
			return this.mTiles.Count > 0 ? this.mTiles.ToArray() : null;	
		}
	}
	
	public Transform Trans {
		get {
			return this.transform;	
		}
	}
	
	public float FurthestZ {
		get {
			return this.mFurthestZ;	
		}
	}
	
	public float NearestZ {
		get {
			return this.mNearestZ;	
		}
	}
	
	public EdgeCollider[] EdgeColliders {
		get {
			return this.mEdgeColliders.Count > 0 ? this.mEdgeColliders.ToArray() : null;	
		}
	}
	#endregion
		
	#region IReturnable implementation	
	public bool IsInUsing
	{
		get {
			return this.mIsInUsing;	
		}
		set {
			this.mIsInUsing = value;	
		}
	}
	#endregion		
	
	public void AddCoin (Coin pCoin) {
		this.mCoins.Add(pCoin);
	}
	
	public void AddTile (Tile pTile) {
		this.mTiles.Add(pTile);
		// Only tiles update the furthest z; coins and edge colliders do not.
		this.SetZ(pTile.Trans);
	}
	
	public void AddEdgeCollider (EdgeCollider pCollider) {
		this.mEdgeColliders.Add(pCollider);
		
	}
	
	public void Dequeued()
	{
		this.OnDequeued();
	}
	
	public void Enqueued()
	{
		this.OnEnqueued();
	}
	
	public void SetColliderOnChildren(bool pEnabled){
		this.OnSetColliderOnChildren(pEnabled);	
	}
	
	public void Enter() {
		this.OnEnter();	
	}
	
	//======	
	protected virtual IReturnable[] OnGetAllChildren()
	{
		// Children are the coins, then the tiles, then the collider if set: 3 coins and 4 tiles
		// with a collider give 8 entries. Edge colliders are not listed.
		int len = this.mCoins.Count + this.mTiles.Count + (this.Collider == null ? 0 : 1);
		if (len == 0) {
			return null;	
		}
		List<IReturnable> result = new List<IReturnable>(len);
		
		if (this.mCoins.Count > 0) {
			foreach (Coin coin in this.mCoins) {
				result.Add(coin);	
			}
		}
		
		if (this.mTiles.Count > 0) {
			foreach (Tile tile in this.mTiles) {
				result.Add(tile);	
			}
		}
		
		if (this.Collider != null){
			result.Add(this.Collider);
		}
		
		return result.ToArray();
	}
	
	/// <summary>
	/// Each child goes back through ModulePool.Recycle, which also hides it. The lists are then
	/// cleared so a later recycle does not return them again. m_PathCollider is not recycled here.
	/// </summary>
	protected virtual void OnEnqueued()
	{	
		//Recycle all children
		foreach (Coin coin in this.mCoins) {
			GameMgr.Inst.ObjectPool.Recycle(coin);	
		}
		foreach (Tile tile in this.mTiles) {
			GameMgr.Inst.ObjectPool.Recycle(tile);	
		}
		foreach (EdgeCollider collider in this.mEdgeColliders) {
			GameMgr.Inst.ObjectPool.Recycle(collider);	
		}
		
		this.mCoins.Clear();
		this.mTiles.Clear();
		this.mEdgeColliders.Clear();
		this.mManager = null;
		this.mPathData = null;
		this.mFurthestZ = float.MaxValue;
	}
	
	protected virtual void OnDequeued()
	{
	}
	
	protected virtual void OnSetColliderOnChildren(bool pEnabled){
	}
	
	protected virtual void OnEnter() {
	
	}
	
	private void SetZ(Transform pTrans)
	{
		// Compares the tile's world z against the furthest z recorded so far.
		float pos = pTrans.position.z;
		if (Utility<object>.IsFurther(pos, this.mFurthestZ))
		{
			this.mFurthestZ = pos;
		}
	}
}
