/*
 * Path whose tiles are split into left and right lanes. Each added tile goes into its lane list
 * and also into the base tile list, so the base recycling returns it once, while the lane lists
 * only index it and are emptied when the path returns to the pool.
 */
using System.Collections.Generic;

public class DoubleNarrowPath : Path, IReturnable, IDoubleNarrowPath, IPath {
	
	protected List<Tile> mLeftTiles = new List<Tile>();
	protected List<Tile> mRightTiles = new List<Tile>();
	
	#region IDoubleNarrowPath implementation
	
	public Tile[] LeftTiles {
		get {
			// Returns null rather than an empty array when the lane has no tiles; otherwise it
			// returns a fresh copy.
			return this.mLeftTiles.Count == 0 ? null : this.mLeftTiles.ToArray();	
		}
	}
	
	public Tile[] RightTiles {
		get {
			return this.mRightTiles.Count == 0 ? null : this.mRightTiles.ToArray();
		}
	}
	
	public void AddLeftTile(Tile pTile)
	{
		this.mLeftTiles.Add(pTile);
		this.AddTile(pTile);
	}
	
	public void AddRightTile(Tile pTile)
	{
		this.mRightTiles.Add(pTile);
		this.AddTile(pTile);
	}
	
	#endregion
	
	protected override void OnEnqueued ()
	{
		base.OnEnqueued ();
		this.mLeftTiles.Clear();
		this.mRightTiles.Clear();
	}
}
