/*
 * Keeps one pool for each kind of level piece, filled from prefab templates in Init, and hands
 * pieces out and takes them back. The Get methods take the first free instance; tiles and walls
 * are also passed through SceneMgr.Inst.SwitchTheme each time they are handed out. Recycle picks
 * the matching pool from the object's runtime type, and for walls and tiles from its WallType or
 * m_Type, then parks the object at z 9999. PoolPackage stores instances in an array, marks them
 * with each object's IsInUsing flag plus a counter, and grows by one when the last free instance
 * is taken. Init must run first, since an empty pool hands out default values.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

[Serializable]
public class ModulePool {	
	private const int INCREAMENT_STEP = 2;
	
	/// <summary>
	/// Starting sizes only; each pool grows beyond these on demand.
	/// </summary>
	private const int COUNT_TILE_NORMAL = 10;
	private const int COUNT_TILE_NARROW = 25;
	private const int COUNT_WALL_ALTERNATE = 35;
	private const int COUNT_WALL_PARALLEL = 20;
	private const int COUNT_COIN = 35;
	private const int COUNT_COIN_EFFECT = 7;
	private const int COUNT_COLLIDER = 20;
	private const int COUNT_BIRD = 5;
	private const int COUNT_BRICK = 20;
	
	private const int COUNT_PATH_NORMAL = 8;
	private const int COUNT_PATH_NARROW = 5;
	private const int COUNT_PATH_RAMP = 5;
	private const int COUNT_PATH_NARROW_DOUBLE = 5;
	private const int COUNT_PATH_NARROW_BROKEN = 5;
		
	//=========== PoolPackage ===========
	
	private PoolPackage<Tile> mNormalTiles = new PoolPackage<Tile>();
	private PoolPackage<Tile> mNarrowTiles = new PoolPackage<Tile>();
	private PoolPackage<Obstacle> mAlternateWalls = new PoolPackage<Obstacle>();
	private PoolPackage<Obstacle> mParalleWalls = new PoolPackage<Obstacle>();
	private PoolPackage<Coin> mCoins = new PoolPackage<Coin>();
	private PoolPackage<CoinEffect> mCoinEffects = new PoolPackage<CoinEffect>();
	private PoolPackage<EdgeCollider> mColliders = new PoolPackage<EdgeCollider>();
	private PoolPackage<Brick> mBricks = new PoolPackage<Brick>();
	private PoolPackage<Bird> mBirds = new PoolPackage<Bird>();
	
	private PoolPackage<NormalPath>  mNormalPath= new PoolPackage<NormalPath>();
	private PoolPackage<NarrowPath>  mNarrowPath= new PoolPackage<NarrowPath>();
	private PoolPackage<RampPath> mRampPath= new PoolPackage<RampPath>();
	private PoolPackage<DoubleNarrowPath> mDoubleNarrowPath= new PoolPackage<DoubleNarrowPath>();
	private PoolPackage<BrokenNarrowPath> mBrokenNarrowPath= new PoolPackage<BrokenNarrowPath>();
				
	//=========== Public Variable ===========

	/// <summary> Prepare Start Tile Object for P0 </summary>
	public Tile m_StartTile;
	public Tile m_Platform;
	public BonusCoinEffect m_BonusCoinEffect;
	/// <summary>normal tile prefab </summary>
	public Tile m_TileTemplate;
	/// <summary>narrow block prefab </summary>
	public Tile m_NarrowTileTemplate;
	public Obstacle m_ParallelWallTemplate;
	public Obstacle m_AlternateWallTemplate;
	/// <summary>coin prefab</summary>
	public Coin m_CoinTemplate;
	public CoinEffect m_CoinEffectTemplate;
	public EdgeCollider m_EdgeColliderTemplate;
	public Brick m_BrickTemplate;
	public BrickRoad m_BrickRoadTemplate;
	public Bird m_BirdInSky;
	public Bird m_BirdInTrees;	
	
	public NormalPath m_NormalPathTemplate;
	public NarrowPath m_NarrowPathTemplate;
	public RampPath m_RampPathTemplate;
	public DoubleNarrowPath m_DoubleNarrowPathTemplate;
	public BrokenNarrowPath m_BrokenNarrowPathTemplate;
	
	//=========== Public Property ===========

	/// <summary>For calculating streight path collider</summary>
	public Tile[] NormalTiles {
		// Always starts with the start tile and the platform, followed by every pooled normal
		// tile, used or free: a pool of 10 gives 12 entries. The check avoids AddRange on the null
		// that an unfilled pool returns.
		get {
			int starter = 2;
			int resultLength = this.mNormalTiles.Count + starter;
			List<Tile> results = new List<Tile>(resultLength);	
			results.Add(m_StartTile);
			results.Add(m_Platform);
			if (resultLength > starter) {
				results.AddRange(this.mNormalTiles.GetAllObjects());	
			}
			return results.ToArray();
		}
	}
	public Tile[] NarrowTiles {
		get {
			// Null until Init has filled this pool.
			return this.mNarrowTiles.GetAllObjects();
		}
	}
	public Obstacle[] AlternateWalls {
		get {
			return this.mAlternateWalls.GetAllObjects();
		}
	}
	
	public Obstacle[] ParallelWalls {
		get {
			return this.mParalleWalls.GetAllObjects();
		}
	}
	
	public Tile[] ActiveNormalTiles {
		get {
			int starter = 2;
			// Only tiles flagged in use are counted; GetUsedObjects returns null when none are in
			// use, and the check skips that case.
			int resultLength = this.mNormalTiles.CountInUsing + starter;
			List<Tile> results = new List<Tile>(resultLength);	
			results.Add(m_StartTile);
			results.Add(m_Platform);
			if (resultLength > starter) {
				results.AddRange(this.mNormalTiles.GetUsedObjects());	
			}
			return results.ToArray();
		}	
	}
	
	public Tile[] ActiveNarrowTiles {
		get {
			// Null when no narrow tile is currently in use; the same holds for the wall getters
			// below.
			return this.mNarrowTiles.GetUsedObjects();
		}	
	}
	
	public Obstacle[] ActiveAlternateWalls {
		get {
			return this.mAlternateWalls.GetUsedObjects();
		}	
	}
	
	public Obstacle[] ActiveParallelWalls {
		get {
			return this.mParalleWalls.GetUsedObjects();
		}	
	}
	
	//=========== Unity Function ==========	
	public void Init () {
		//** Create Objects **

		this.mCoins.Create(COUNT_COIN, m_CoinTemplate);
		// Create throws an ArgumentException if a template field is unassigned, and calling Init
		// again adds instances to the pools that already exist.
		this.mCoinEffects.Create(COUNT_COIN_EFFECT, m_CoinEffectTemplate);
		this.mColliders.Create(COUNT_COLLIDER, m_EdgeColliderTemplate);
		this.mAlternateWalls.Create(COUNT_WALL_ALTERNATE, m_AlternateWallTemplate);
		this.mParalleWalls.Create(COUNT_WALL_PARALLEL, m_ParallelWallTemplate);
		this.mNarrowTiles.Create(COUNT_TILE_NARROW, m_NarrowTileTemplate);		
		this.mNormalTiles.Create(COUNT_TILE_NORMAL, m_TileTemplate);
		// The bird pool is filled only from the tree-bird template.
		this.mBirds.Create(COUNT_BIRD, m_BirdInTrees);
		this.mBricks.Create(COUNT_BRICK, m_BrickTemplate);
		
		this.mNormalPath.Create(COUNT_PATH_NORMAL, m_NormalPathTemplate);
		this.mNarrowPath.Create(COUNT_PATH_NARROW, m_NarrowPathTemplate);
		this.mRampPath.Create(COUNT_PATH_RAMP, m_RampPathTemplate);
		this.mDoubleNarrowPath.Create(COUNT_PATH_NARROW,m_DoubleNarrowPathTemplate);
		this.mBrokenNarrowPath.Create(COUNT_PATH_NARROW,m_BrokenNarrowPathTemplate);
	}
	
	//=========== Public Fucntion ===========
	
	public Tile GetNewTile () {
		// SwitchTheme is called on every hand-out, not only when the object is created, so reused
		// tiles and walls go through it again.
		Tile result = this.mNormalTiles.GetNewObject();
		SceneMgr.Inst.SwitchTheme(result);
		return result;
	}
	
	public Tile GetNewNarrowTile () {
		Tile result = this.mNarrowTiles.GetNewObject();
		SceneMgr.Inst.SwitchTheme(result);
		return result; 
	}
	
	public Obstacle GetNewAlternateWall () {
		Obstacle result = this.mAlternateWalls.GetNewObject();
		SceneMgr.Inst.SwitchTheme(result);
		return result;
	}
	
	public Obstacle GetNewParallelWall () {
		Obstacle result = this.mParalleWalls.GetNewObject();
		SceneMgr.Inst.SwitchTheme(result);
		return result;
	}
	
	public Coin GetNewCoin () {
		// Coins, effects, colliders, bricks, birds and paths are handed out without any theme
		// call.
		Coin result = this.mCoins.GetNewObject();
		return result;
	}
	
	public CoinEffect GetNewCoinEffect () {
		CoinEffect result = this.mCoinEffects.GetNewObject();
		return result;
	}
	
	public EdgeCollider GetNewCollider () {
		EdgeCollider result = mColliders.GetNewObject();
		return result;
	}
	
	public Brick GetNewBrick () {
		Brick result = mBricks.GetNewObject();
		return result;
	}
	public Bird GetNewBird () {
		Bird result = mBirds.GetNewObject();
		return result;
	}
	
	public NormalPath GetNewNormalPath () {
		NormalPath result = mNormalPath.GetNewObject();
		return result;
	}
	public NarrowPath GetNewNarrowPath () {
		NarrowPath result = mNarrowPath.GetNewObject();
		return result;
	}
	
	public DoubleNarrowPath GetNewDoubleNarrowPath () {
		DoubleNarrowPath result = mDoubleNarrowPath.GetNewObject();
		return result;
	}
	public BrokenNarrowPath GetNewBrokenNarrowPath () {
		BrokenNarrowPath result = mBrokenNarrowPath.GetNewObject();
		return result;
	}
	public RampPath GetNewRampPath () {
		RampPath result = mRampPath.GetNewObject();
		return result;
	}
	
	public void Recycle (IReturnable obj) {		
		// The type checks run in this order, and the first match wins. An Obstacle or Tile whose
		// WallType or m_Type has no branch stays out of every pool, but it is still hidden below.
		if (obj is Coin) {
			mCoins.Recycle(obj as Coin);
		}
		else if (obj is CoinEffect) {
			mCoinEffects.Recycle(obj as CoinEffect);
		} 
		else if (obj is EdgeCollider) {
			mColliders.Recycle(obj as EdgeCollider);
		}
		else if (obj is Obstacle) {
			Obstacle temp = obj as Obstacle;			
			if (temp.WallType == WallType.Alternate) {
				this.mAlternateWalls.Recycle(temp);
			} 
			else if (temp.WallType == WallType.Parallel) {
				this.mParalleWalls.Recycle(temp);	
			}
		}
		else if (obj is Tile) {
			Tile temp = obj as Tile;	
			if (temp.m_Type == RoadType.Narrow)	{
				mNarrowTiles.Recycle(temp);
			} else if (temp.m_Type == RoadType.Normal)	{
				mNormalTiles.Recycle(temp);
			}
		}
		else if (obj is Brick) {
			mBricks.Recycle(obj as Brick);
		}
		else if (obj is Bird) {
			mBirds.Recycle(obj as Bird);
		}	
		else if (obj is NormalPath) {
			mNormalPath.Recycle(obj as NormalPath);
		}else if (obj is NarrowPath) {
			mNarrowPath.Recycle(obj as NarrowPath);
		}	
		else if (obj is DoubleNarrowPath && !(obj is BrokenNarrowPath)) {
			mDoubleNarrowPath.Recycle(obj as DoubleNarrowPath);			
		}else if (obj is BrokenNarrowPath) {
			mBrokenNarrowPath.Recycle(obj as BrokenNarrowPath);			
		}else if (obj is RampPath) {
			mRampPath.Recycle(obj as RampPath);			
		}
		
		// Runs for every object, including ones that matched no pool.
		HideObj(obj);
	}	
	
	/// <summary>
	/// Parks the object by moving it to z 9999 and keeping its x and y, rather than deactivating
	/// it.
	/// </summary>
	public static void HideObj ( IReturnable pTrans ) {
		Vector3 pos = pTrans.Trans.position;
		pos.z = 9999;
		pTrans.Trans.position = pos;
	}
}

/// <summary>
/// This is a struct, so calls on the ModulePool fields change those fields in place; a copy held in
/// a local variable would change only itself.
/// </summary>
public struct PoolPackage<T> : IPoolPackage<T> where T : IReturnable {
	
	/// <summary>
	/// Slots 0 to mTotalCount - 1 hold live instances; mTemplate is kept so the pool can grow
	/// later.
	/// </summary>
	private T[] mArray;
	private T mTemplate;
	private int mTotalCount;
	private int mUsedCount;
	
	#region IPoolPackage implementation
	public int Count {
		get {
			return this.mTotalCount;
		}
	}
	
	public int CountInUsing
	{
		get {
			return this.mUsedCount;
		}
	}
	
	public void Clear ()
	{
		this.mArray = null;
		this.mTotalCount = 0;
		this.mUsedCount = 0;
	}
	
	/// <summary>
	/// Appends pCount instances: it allocates a larger array, copies the old slots across, then
	/// clones the template's GameObject for each new slot and takes its T component. For example, a
	/// pool of 10 given Create(1) copies 10 slots and instantiates slot 10. It throws when the
	/// template is null or the count is 0 or less.
	/// </summary>
	public void Create (int pCount, T pTemplate)
	{
		if (pTemplate == null || pCount <= 0) {
			throw new ArgumentException("Invalid parameters on PoolPackage.Create...");	
		}
		this.mTemplate = pTemplate;
		int oldCount = this.mTotalCount;
		this.mTotalCount += pCount;
		T[] extendedAry = new T[this.mTotalCount];
		if (this.mArray != null) {
			Array.Copy(this.mArray, extendedAry, this.mArray.Length);	
		}
		for (int i=oldCount; i<this.mTotalCount; ++i) {
			T newInst = MonoBehaviour.Instantiate(pTemplate.Trans.gameObject).GetComponent<T>();
			extendedAry[i] = newInst;
		}
		this.mArray = extendedAry;
	}
	
	public T[] GetAllObjects ()
	{
		// Null before the first Create; otherwise a copy, which callers may change freely.
		if (this.mArray == null)
			return null;
		int count = this.mTotalCount;
		T[] result = new T[count]; 
		Array.Copy(this.mArray, result, count);
		return result;
	}
	
	/// <summary>
	/// Takes the first instance whose IsInUsing is false, by a linear scan. Growth keeps one
	/// instance free: with 10 total and 9 used, this call takes the tenth, the used count becomes
	/// 10, which equals the total, and Create(1) adds an eleventh for the next call.
	/// </summary>
	public T GetNewObject ()
	{
		int totalCount = this.mTotalCount;
		if (totalCount == 0)
			return default(T);
		T item = default(T);
		for (int i=0; i<totalCount; ++i) {
			item = this.mArray[i];
			if (item.IsInUsing == false)
				break;
		}
		int usedCount = ++this.mUsedCount;
		int increment = 1;
		if (usedCount == totalCount) {
			this.Create(increment, this.mTemplate);
		}		
		// The Dequeued hook runs before the in-use flag is set.
		item.Dequeued();
		item.IsInUsing = true;
		return item;
	}
	
	public T[] GetUnUsedObjects ()
	{
		// The array is sized from the counters, so it depends on mUsedCount matching the flags;
		// null when nothing is free.
		int unUsedObjectCount = this.mTotalCount - this.mUsedCount;		
		if (unUsedObjectCount == 0) {
			return null;	
		}
		T[] unusedObjects = new T[unUsedObjectCount];
		int totalCount = this.mTotalCount;
		int index = 0;
		
		for (int i=0; i<totalCount; ++i) {
			T item = this.mArray[i];
			if (item.IsInUsing == true)
				continue;
			unusedObjects[index++] = item;
		}
		return unusedObjects;
	}
	
	public T[] GetUsedObjects ()
	{
		// Null when nothing is in use; otherwise the in-use instances in array order.
		int usedObjectCount = this.mUsedCount;		
		if (usedObjectCount == 0) {
			return null;	
		}
		T[] usedObjects = new T[usedObjectCount];
		int totalCount = this.mTotalCount;
		int index = 0;
		
		for (int i=0; i<totalCount; ++i) {
			T item = this.mArray[i];
			if (item.IsInUsing == false)
				continue;
			usedObjects[index++] = item;
		}
		return usedObjects;
	}
	
	/// <summary>
	/// The counterpart of GetNewObject. The Enqueued hook runs first, while the object is still
	/// flagged in use, so it can hand its own children back; then the flag is cleared and the
	/// counter drops.
	/// </summary>
	public void Recycle (T pObject)
	{
		pObject.Enqueued();
		pObject.IsInUsing = false;
		--this.mUsedCount;
	}
	
	#endregion			
}
