/*
 * Builds the road ahead of the hero from path data supplied by the level generator. Each path
 * comes from the module pool and is moved to its start position. Over several frames it then gets
 * ground tiles, walls, coins, edge colliders and extras, and is then handed to the level objects
 * manager. FurthestTile follows the last tile laid so the next path can start after it. CreatePath
 * records the road type and starts one builder coroutine per type. The builder steps are overloads
 * on the path interface, so normal, narrow and double-narrow roads lay out ground, coins and
 * colliders differently. A separate coroutine flies a sky bird ahead of the hero at random
 * intervals.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class EdgeSpawner : Spawner {

	private const float DISTANCE_BEFORE_HERO = 40f;
	private const float DISTANCE_BEFORE_HERO_MAX = 80f;
	/// <summary>
	/// Lower bound of the random wait between sky-bird flights; the wait is drawn between this and
	/// BIRD_INTERVAL_MAX.
	/// </summary>
	private const float BIRD_INTERVAL = 20f;
    /// <summary>
    /// Upper bound of the wait between sky-bird flights, and also the delay before the first
    /// flight.
    /// </summary>
    private const float BIRD_INTERVAL_MAX = 30f;
	/// <summary>
	/// Height range for the sky bird, drawn fresh for each flight.
	/// </summary>
	private const float BIRD_Y_MIN = 5f;
	private const float BIRD_Y_MAX = 10f;
    /// <summary>
    /// Offsets added to a tile's position to place a tree bird; index 0 is used when the bird is on
    /// the left screen side, index 1 otherwise.
    /// </summary>
    private static readonly Vector3[] BIRDS_TREE_POS_LOCAL = new Vector3[]{
        new Vector3(13.1f, 7.74f, 67.24f),
        new Vector3(-11.43f, 8.71f, 38.69f)
    };
    /// <summary>
    /// Passed to Utility.RandomBool to decide, once per normal-path tile, whether that tile gets a
    /// tree bird.
    /// </summary>
    private const int BIRD_TREE_PRABOBILITY = 10;

	public LevelGenerator m_LevelGenerator;
	public ModulePool m_Pool;
	[HideInInspector]
	public LevelObjectsMgr m_Mgr;
	/// <summary>
	/// Total number of start paths CreateStartObjects builds: one before its loop plus
	/// m_StartLevelCount - 1 inside it, so the default 3 gives three paths and any value of 1 or
	/// less gives one.
	/// </summary>
	public int m_StartLevelCount = 3;

	private Tile m_FurthestTile;
    /// <summary>
    /// Last ground tile laid, used as the anchor for the next path. While unset, for example after
    /// a reset, it falls back to the pool's start tile.
    /// </summary>
    public Tile FurthestTile {
        get {
            if (m_FurthestTile == null) {
                return m_Pool.m_StartTile;
            }
            return m_FurthestTile;
        }
        set {
            m_FurthestTile = value;
        }
    }
    /// <summary>
    /// Road type of the most recent path given to CreatePath, passed back to the generator so the
    /// next path can follow it; Narrow before any path is made.
    /// </summary>
    private RoadType mPreRoadType = RoadType.Narrow;
	
	void Awake () {
		// The pool is set up in Awake so its templates and objects exist before Start or any
		// Create call uses them.
		m_Pool.Init ();
	}

    void Start() {
        StartCoroutine(UpdateBirds());
    }

    protected override void OnReset() {
        base.OnReset();
        // Clearing the field makes FurthestTile fall back to the start tile, so the next build
        // begins at the start again.
        m_FurthestTile = null;
        DestroyLevelData();
    }

    protected override void OnCreateObjects () {
        // Tiles are placed at their centers, so moving half a tile length forward from the
        // furthest tile gives its far edge, where the new path begins. The x is then snapped to
        // the road center.
        Vector3 pos = FurthestTile.transform.position.TransFowardThePath(FurthestTile.Length * 0.5f);
        pos.x = m_RoadCenter.x;
		var pathData = m_LevelGenerator.CreatePathData (pos, mPreRoadType);
		CreatePath (pathData, m_Mgr);
	}

	public void CreateNewObjects () {
		// Old paths are recycled through the manager before more are built.
		m_Mgr.RecyclePath ();
		CreateObjects ();
	}

	/// <summary>
	/// Lays out the opening stretch, chaining paths end to end: pos moves forward by each path's
	/// Length, so with m_StartLevelCount 3 the paths start at p, p + L1 and p + L1 + L2.
	/// FurthestTile is not reread between them, because ground tiles are only laid later, inside
	/// the builder coroutines.
	/// </summary>
	public void CreateStartObjects () {
		Vector3 pos = FurthestTile.transform.position.TransFowardThePath (101.9913f);
        pos.x = m_RoadCenter.x;
        var pathData = m_LevelGenerator.CreateStartPathData (pos);
		CreatePath (pathData, m_Mgr);

		pos = pos.TransFowardThePath (pathData.Length);
		for (int i = 0, n = m_StartLevelCount - 1; i < n; i++) {
            pathData = m_LevelGenerator.CreateStartPathData (pos);
			CreatePath (pathData, m_Mgr);
			pos = pos.TransFowardThePath (pathData.Length);
		}
	}

	/// <summary>
	/// Builds a single tutorial path at the same offset from the furthest tile that the start paths
	/// use.
	/// </summary>
	public void CreateTutorialObjects () {
		Vector3 pos = FurthestTile.transform.position.TransFowardThePath (101.9913f);
        pos.x = m_RoadCenter.x;
		var pathData = m_LevelGenerator.CreateTutorialData (pos);
		CreatePath (pathData, m_Mgr);
	}

	/// <summary>
	/// With pDelayed the ramp replacement waits until the end of the current frame; otherwise it
	/// happens at once.
	/// </summary>
	public void RemoveRampPath (bool pDelayed) {
		if (pDelayed) {
			StartCoroutine (DoReplaceRampPath ());
		} else {
			m_LevelGenerator.ReplaceStartRampPath ();
		}
	}

	private void CreatePath (IPathData pData, LevelObjectsMgr pLevelMgr) {
        // The type is recorded before dispatch, so the next generated path follows this one even
        // if this type has no builder. DoubleNarrow and BrokenNarrow share a builder; any other
        // type creates nothing.
        mPreRoadType = pData.RoadType;
        switch (pData.RoadType) {
            case RoadType.Normal:
                StartCoroutine(CreateNormalPath(pData, pLevelMgr));
                break;
            case RoadType.Narrow:
                StartCoroutine(CreateNarrowPath(pData, pLevelMgr));
                break;
            case RoadType.Ramp:
                StartCoroutine(CreateRampPath(pData, pLevelMgr));
                break;
            case RoadType.DoubleNarrow:
            case RoadType.BrokenNarrow:
                StartCoroutine(CreateDoubleNarrowPath(pData, pLevelMgr));
                break;
        }
	}

    /// <summary>
    /// Each build step waits for the end of a frame, spreading the work over six frames. The path
    /// only reaches the manager after the last step. Tree birds come after the ground step because
    /// they need the path's tiles.
    /// </summary>
    private IEnumerator CreateNormalPath(IPathData pData, LevelObjectsMgr pLevelMgr) {
        NormalPath path = m_Pool.GetNewNormalPath();
        path.PathData = pData;
        path.transform.position = pData.StartPos;
        yield return new WaitForEndOfFrame();
        CreatePathGround(path);
        yield return new WaitForEndOfFrame();
        CreateWalls(path);
        yield return new WaitForEndOfFrame();
        CreateCoins(path);
        yield return new WaitForEndOfFrame();
        CreateEdgeColliders(path);
        yield return new WaitForEndOfFrame();
        Tile[] tiles = path.Tiles;
        foreach (Tile tile in tiles) {
            CreateBirdInTrees(tile, path);
        }
        yield return new WaitForEndOfFrame();
        pLevelMgr.AddPath(path);
    }

    /// <summary>
    /// Narrow paths get no walls or tree birds; they get start colliders, and the path is added in
    /// the same frame as those colliders.
    /// </summary>
    private IEnumerator CreateNarrowPath (IPathData pData, LevelObjectsMgr pLevelMgr) {
		NarrowPath path = m_Pool.GetNewNarrowPath ();
        path.PathData = pData;
        path.transform.position = pData.StartPos;
        yield return new WaitForEndOfFrame ();
		CreatePathGround (path);
        yield return new WaitForEndOfFrame ();
		CreateCoins (path);
        yield return new WaitForEndOfFrame ();
		CreateEdgeColliders (path);
        yield return new WaitForEndOfFrame ();
        CreateStartColliders (path);
		pLevelMgr.AddPath (path);
	}

    private IEnumerator CreateRampPath (IPathData pData, LevelObjectsMgr pLevelMgr) {
        RampPath path = m_Pool.GetNewRampPath();
        path.PathData = pData;
        Vector3 startPos = pData.StartPos;
        path.transform.position = startPos;
        yield return new WaitForEndOfFrame();
        // The bonus coin's x offset is added to the transform's current x, but its z is set
        // outright: a start z of 100 with a data y of 30 puts the coin at z 130.
        var data = path.PathData as IRampPathData;
        Vector2 bonusDataPos = data.BonusData.Position;
        Vector3 bonusPos = path.BonusCoinTrans.position;
        bonusPos.x += bonusDataPos.x;
        bonusPos.z = startPos.z + bonusDataPos.y;
        path.BonusCoinTrans.position = bonusPos;
        CreatePathGround(path);
        yield return new WaitForEndOfFrame();
        CreateWalls(path);
        yield return new WaitForEndOfFrame();
        CreateCoins(path);
        yield return new WaitForEndOfFrame();
        CreateEdgeColliders(path);
        yield return new WaitForEndOfFrame();
        pLevelMgr.AddPath(path);
    }

    /// <summary>
    /// One builder serves both double-lane types. The pool is chosen by road type, and only
    /// BrokenNarrow paths get the extra collider that marks where the broken lane ends.
    /// </summary>
    private IEnumerator CreateDoubleNarrowPath (IPathData pData, LevelObjectsMgr pLevelMgr) {
        IDoubleNarrowPath path;
        if (pData.RoadType == RoadType.BrokenNarrow) {
            path = m_Pool.GetNewBrokenNarrowPath();
        } else {
            path = m_Pool.GetNewDoubleNarrowPath();
        }
        path.PathData = pData;
        path.Trans.position = pData.StartPos;
        yield return new WaitForEndOfFrame();
        CreatePathGround(path);
        yield return new WaitForEndOfFrame();
        CreateCoins(path);
        yield return new WaitForEndOfFrame();
        CreateEdgeColliders(path);
        yield return new WaitForEndOfFrame();
        if (pData.RoadType == RoadType.BrokenNarrow) {
            CreateBrokenCollider(path as IBrokenNarrowPath);
        }
        yield return new WaitForEndOfFrame();
        pLevelMgr.AddPath(path);
    }

    /// <summary>
    /// Lays TileCount full tiles end to end from the start position. Each tile moves forward half a
    /// tile, is placed, then moves another half, so tile i's center is (i + 0.5) * TILE_LENGTH
    /// along the path. x is reset to the start x every time and y comes from the template.
    /// FurthestTile ends on the last tile, and is left unchanged when TileCount is 0.
    /// </summary>
    private void CreatePathGround(IPathWithWalls pPath) {
		var data = pPath.PathData;
		int tileCountInLeft = 0;
		Vector3 pos = data.StartPos;
		Tile newTile, tileTemplate;
		float width = 0f;
        pos = data.StartPos;
        tileTemplate = m_Pool.m_TileTemplate;
        width = PathData.TILE_LENGTH;
		float halfWidth = width * 0.5f;
		tileCountInLeft = data.TileCount;
		for (int i = 0; i < tileCountInLeft; i++) {
			pos = pos.TransFowardThePath (halfWidth);
			pos.x = data.StartPos.x;
			pos.y = tileTemplate.Trans.position.y;
			newTile = m_Pool.GetNewTile ();
			newTile.Trans.position = pos;
			pPath.AddTile (newTile);
			pos = pos.TransFowardThePath (halfWidth);
            FurthestTile = newTile;
		}
	}

    /// <summary>
    /// Same centered layout as the full-width version, but with narrow tiles, and the path's
    /// HorizontalOffset added to each tile's x.
    /// </summary>
    private void CreatePathGround(INarrowPath pPath) {
        var data = pPath.PathData as INarrowPathData;
        int tileCountInLeft = 0;
        Vector3 pos = data.StartPos;
        Tile newTile, tileTemplate;
        float width = 0f;
        pos = data.StartPos;
        tileTemplate = m_Pool.m_NarrowTileTemplate;
        width = PathData.NARROW_TILE_LENGTH;
        float halfWidth = width * 0.5f;
        tileCountInLeft = data.TileCount;
        for (int i = 0; i < tileCountInLeft; i++) {
            pos = pos.TransFowardThePath(halfWidth);
            pos.x = data.StartPos.x;
            pos.x += data.HorizontalOffset;
            pos.y = tileTemplate.Trans.position.y;
            newTile = m_Pool.GetNewNarrowTile();
            newTile.Trans.position = pos;
            pPath.AddTile(newTile);
            pos = pos.TransFowardThePath(halfWidth);
            FurthestTile = newTile;
        }
    }

    /// <summary>
    /// Lays the left lane, then the right. Each lane restarts at StartPos and uses its own tile
    /// count and x offset. The value in width is a half step: moving forward by it, placing a tile
    /// and moving by it again puts lane tile j's center at (2j + 1) * width along the path.
    /// </summary>
    private void CreatePathGround(IDoubleNarrowPath pPath) {
        var data = pPath.PathData as IDoubleNarrowPathData;
        Tile newTile;
        Tile tileTemplate = m_Pool.m_NarrowTileTemplate;
        Tile leftLastTile = null;
        Tile rightLastTile = null;
        float width = 20.000006f;
        float offset = data.LeftOffset;
        int tileCount = 0;
        float y = tileTemplate.Trans.position.y;
        Vector3 pos;
        for (int i = 0; i < 2; i++) {
            pos = data.StartPos;
            pos.y = y;
            if (i == 0) {
                tileCount = data.LeftTileCount;
                offset = data.LeftOffset;
            } else if (i == 1) {
                tileCount = data.RightTileCount;
                offset = data.RightOffset;
            }
            for (int j = 0; j < tileCount; j++) {
                pos = pos.TransFowardThePath(width);
                pos.x = data.StartPos.x;
                pos.x += offset;
                newTile = m_Pool.GetNewNarrowTile();
                newTile.Trans.position = pos;
                if (i == 0) {
                    pPath.AddLeftTile(newTile);
                    leftLastTile = newTile;
                } else if (i == 1) {
                    pPath.AddRightTile(newTile);
                    rightLastTile = newTile;
                }
                pos = pos.TransFowardThePath(width);
            }
        }
        // Whichever lane's last tile is further, by IsFurther on z, becomes FurthestTile. Both
        // lanes need at least one tile, because both last-tile references are read here.
        if (leftLastTile.Trans.position.z.IsFurther(rightLastTile.Trans.position.z)) {
            FurthestTile = leftLastTile;
        } else {
            FurthestTile = rightLastTile;
        }
    }

    /// <summary>
    /// Places each wall from the data: its z is the data z moved along the path from the start, its
    /// x is relative to the road center, and its y keeps the wall's own height. Types that
    /// GetNewWall maps to null are skipped. Parallel walls on the positive-x side have their shadow
    /// turned off.
    /// </summary>
    private void CreateWalls (IPathWithWalls pPath) {
		var preData = pPath.PathData;
		Vector3 endPos = preData.StartPos;
		Obstacle newWall;
		Vector3 posRange2 = preData.StartPos;
		
		WallData[] dataWalls = preData.WallData;
		foreach (WallData data in dataWalls) {
			newWall = GetNewWall(data.WallType, data.Side);
			if (newWall == null) {
				continue;
			}
			endPos = posRange2.TransFowardThePath(data.Position.z);
			endPos.x = data.Position.x + m_RoadCenter.x;
			endPos.y = newWall.Trans.position.y;
            newWall.RealPosition = endPos;
            newWall.Trans.position = endPos;
			if (data.WallType == WallType.Parallel) {
				if (data.Position.x > 0f) {
					newWall.SetShadowEnabled(false);
				}
			}
			pPath.AddWall (newWall);
		}
	}

	/// <summary>
	/// Random.Range with int bounds returns 0, 1 or 2. Type 1 makes two 3-wide centered strips at
	/// 4.875 on either side of the lane. Type 0 makes one 6-wide strip on the left at 6.375, and
	/// type 2 makes one on the right.
	/// </summary>
	private void CreateBirckroad (INarrowPath pPath) {
		var data = pPath.PathData as INarrowPathData;
        Vector3 pos = data.StartPos;
        pos = pos.TransFowardThePath(data.Length * 0.5f);
		pos = pos.TransLeftThePath(data.HorizontalOffset);
        pos.y = m_Pool.m_BrickRoadTemplate.transform.position.y;
		Vector3 posLeft = pos;
		Vector3 posRight = posLeft;
		int type = UnityEngine.Random.Range(0, 3);
		float halfWidth;
		if (type == 1) {
			halfWidth = 4.875f;
			posLeft = pos.TransLeftThePath (halfWidth);
			posRight = pos.TransLeftThePath (-halfWidth);

			int n = 2;
            Vector3[] poss = new Vector3[]{posLeft, posRight};
            for (int i = 0; i < n; i++) {
                GameObject go = GameObject.Instantiate(m_Pool.m_BrickRoadTemplate.gameObject);
                BrickRoad bb = go.GetComponent<BrickRoad>();
                bb.Side = BrickRoadSide.CENTER;
                bb.Position = poss[i];
                bb.Width = 3f;
                bb.Length = data.Length;
                bb.Init();
                pPath.BrickRoad = bb;
            }
		} else {
            halfWidth = 6.375f;
            posLeft = pos.TransLeftThePath(halfWidth);
            posRight = pos.TransLeftThePath(-halfWidth);
			GameObject go = GameObject.Instantiate(m_Pool.m_BrickRoadTemplate.gameObject);
			BrickRoad bb = go.GetComponent<BrickRoad>();
			bb.Side = type == 0 ? BrickRoadSide.LEFT : BrickRoadSide.RIGHT;
			bb.Position = type == 0 ? posLeft : posRight;
			bb.Width = 6f;
			bb.Length = data.Length;
			bb.Init();
            pPath.BrickRoad = bb;
		}
	}

	/// <summary>
	/// Only Alternate and Parallel walls come from the pool; Narrow and any other type return null,
	/// which CreateWalls skips.
	/// </summary>
	private Obstacle GetNewWall (WallType pWallType, Side pWallSide) {
		switch (pWallType) {
		case WallType.Alternate:
			return m_Pool.GetNewAlternateWall ();
		case WallType.Parallel:
			return m_Pool.GetNewParallelWall ();
		case WallType.Narrow:
			return null;
		}
		return null;
	}

	/// <summary>
	/// Coin x is the coin template's x plus the data x offset, and z is the path start moved
	/// forward by the data y. Each coin is then pushed out of any wall it overlaps.
	/// </summary>
	private void CreateCoins (IPathWithWalls pPath) {
		var data = pPath.PathData as IPathData;
		Vector3 startPos = data.StartPos;
		Coin newCoin;
		Vector3 pos = m_Pool.m_CoinTemplate.Trans.position;
		Vector2[] coinPoss = data.CoinData.CoinPositionOffsets;
		float posXOld = pos.x;
		float posY = m_Pool.m_CoinTemplate.Trans.position.y;
		foreach (Vector2 v2 in coinPoss) {
			newCoin = m_Pool.GetNewCoin ();
			pos.x = posXOld + v2.x;
			pos.y = posY;
			pos.z = startPos.z;
			pos = pos.TransFowardThePath (v2.y);
			pos = AdjustCoinPos (pos, pPath.Walls);
			newCoin.Trans.position = pos;
			pPath.AddCoin (newCoin);
		}
	}

    /// <summary>
    /// Like the walled version, but HorizontalOffset is added to x and the coins are not checked
    /// against walls.
    /// </summary>
    private void CreateCoins(INarrowPath pPath) {
        var data = pPath.PathData as IPathData;
        Coin newCoin;
        Vector3 pos = m_Pool.m_CoinTemplate.Trans.position;
        Vector2[] coinPoss = data.CoinData.CoinPositionOffsets;
        float posXOld = pos.x;
        float startPosZ = pPath.PathData.StartPos.z;
        float horizontalOffset = (pPath.PathData as INarrowPathData).HorizontalOffset;
        float posY = m_Pool.m_CoinTemplate.Trans.position.y;
        foreach (Vector2 v2 in coinPoss) {
            newCoin = m_Pool.GetNewCoin();
            pos.x = posXOld + v2.x + horizontalOffset;
            pos.y = posY;
            pos.z = startPosZ;
            pos = pos.TransFowardThePath(v2.y);
            newCoin.Trans.position = pos;
            pPath.AddCoin(newCoin);
        }
    }

    /// <summary>
    /// Two passes over the same loop: the first places the left lane's coins with LeftOffset; the
    /// second switches the array and offset to the right lane.
    /// </summary>
    private void CreateCoins(IDoubleNarrowPath pPath) {
        var data = pPath.PathData as IDoubleNarrowPathData;
        Coin newCoin;
        Vector3 pos = m_Pool.m_CoinTemplate.Trans.position;
        Vector2[] LeftCoinPoss = data.LeftCoinData.CoinPositionOffsets;
        Vector2[] rightCoinPoss = data.RightCoinData.CoinPositionOffsets;
        Vector2 coinPos = Vector2.zero;
        float posXOld = pos.x;
        float startPosZ = pPath.PathData.StartPos.z;
        float offset = data.LeftOffset;
        float posY = m_Pool.m_CoinTemplate.Trans.position.y;
        for (int i = 0; i < 2; i++) {
            for (int j = 0; j < LeftCoinPoss.Length; j++) {
                coinPos = LeftCoinPoss[j];
                newCoin = m_Pool.GetNewCoin();
                pos.x = posXOld + coinPos.x + offset;
                pos.y = posY;
                pos.z = startPosZ;
                pos = pos.TransFowardThePath(coinPos.y);
                newCoin.Trans.position = pos;
                pPath.AddCoin(newCoin);
            }
            LeftCoinPoss = data.RightCoinData.CoinPositionOffsets;
            offset = data.RightOffset;
        }
    }

    /// <summary>
    /// When the random check passes, a bird is placed at a fixed offset from the tile, on the side
    /// it was given. Both the tile and the path point to it, so the path ends up holding the last
    /// bird created on its tiles.
    /// </summary>
    private void CreateBirdInTrees (Tile pTile, INormalPath pPath) {
        bool needCreate = Utility.RandomBool(BIRD_TREE_PRABOBILITY);
        if (!needCreate) {
            return;
        }
        Bird bird = m_Pool.GetNewBird().GetComponent<Bird>();
        bird.IsOnLeftScreen = Utility.RandomBool();
        Vector3 pos = bird.IsOnLeftScreen ? BIRDS_TREE_POS_LOCAL[0] : BIRDS_TREE_POS_LOCAL[1];
        pos += pTile.Trans.position;
        bird.Position = pos;
        pPath.Bird = bird;
        pTile.Bird = bird;
    }

    /// <summary>
    /// Uses each object's mesh size y as its length along z. For a wall at z 50 with half length 2,
    /// a coin at z 49 falls in 48..52 and moves to 53. Only the first overlap is handled, and the
    /// moved position is not checked again.
    /// </summary>
    private Vector3 AdjustCoinPos (Vector3 pPos, IEnumerable<IReturnable> pExistObjs) {
        if (pExistObjs == null) {
            return pPos;
        }
        float halfLength, minZ, maxZ;
        foreach (IReturnable existObj in pExistObjs) {
            halfLength = existObj.Trans.GetMeshSize().y * 0.5f;
            minZ = existObj.Trans.position.z - halfLength;
            maxZ = existObj.Trans.position.z + halfLength;
            if (pPos.z >= minZ && pPos.z <= maxZ) {
                pPos.z += halfLength * 2f;
                break;
            }
        }
        return pPos;
    }

    private void CreateEdgeColliders (IPath pPath) {
		var pathData = pPath.PathData;
		Vector3 startPos = pathData.StartPos;
		Vector3 pos1 = startPos;
		Vector3 pos2 = pos1;
		Tile tileTemplate = m_Pool.m_NarrowTileTemplate;
		// Normal and Ramp paths measure against the full tile; every other type keeps the narrow
		// tile template.
		switch (pathData.RoadType) {
		case RoadType.Normal:
		case RoadType.Ramp:
			tileTemplate = m_Pool.m_TileTemplate;
			break;
		case RoadType.Narrow:
			tileTemplate = m_Pool.m_NarrowTileTemplate;
			break;
		}
		float halfWidthOfTile = tileTemplate.Width * 0.5f;
		float length = pathData.Length;
		float halfLength = length * 0.5f;

        float halfWidthOfCollider = m_Pool.m_EdgeColliderTemplate.Trans.GetMeshSize().x * 0.5f;

		// The two colliders sit just outside the tile edges, half a tile plus half a collider from
		// the road center. They are centered at mid-length and stretched with ScaleMesh from a z
		// of 1 to the path length.
		pos1.x = m_RoadCenter.x + halfWidthOfTile + halfWidthOfCollider;
        pos2.x = m_RoadCenter.x - halfWidthOfTile - halfWidthOfCollider;

        if (pathData.RoadType == RoadType.Narrow) {
            float horizontalOffset = (pathData as INarrowPathData).HorizontalOffset;
            pos1.x += horizontalOffset;
            pos2.x += horizontalOffset;
        }

		pos1 = pos1.TransFowardThePath (halfLength);
		pos2.z = pos1.z;
        pos1.y = m_Pool.m_EdgeColliderTemplate.Trans.position.y;
        pos2.y = pos1.y;
		// A final sideways nudge in opposite directions for the two colliders: 1 for narrow paths,
		// 0.5 for others.
		float xOffset = pathData.RoadType == RoadType.Narrow ? 1f : 0.5f;
		pos1 = pos1.TransLeftThePath (xOffset);
		pos2 = pos2.TransLeftThePath (-xOffset);
		EdgeCollider col1 = m_Pool.GetNewCollider ();
		EdgeCollider col2 = m_Pool.GetNewCollider ();
		col1.name = "left";
		col1.Trans.position = pos1;
        col2.Trans.position = pos2;
		Vector3 scaleS = new Vector3 (0f, 0f, 1f);
		Vector3 scaleE = new Vector3 (0f, 0f, length);
        col1.Trans.ScaleMesh(scaleS, scaleE);
        col2.Trans.ScaleMesh(scaleS, scaleE);
        pPath.AddEdgeCollider (col1);
		pPath.AddEdgeCollider (col2);
	}

    /// <summary>
    /// Places two collider pairs, left lane first and then right, each at its lane's length and
    /// offset from the road center and nudged by 0.5. The values computed at the end of the second
    /// pass are not used.
    /// </summary>
    private void CreateEdgeColliders(IDoubleNarrowPath pPath) {
        var pathData = pPath.PathData as IDoubleNarrowPathData;
        Vector3 startPos = pathData.StartPos;
        startPos.y = m_Pool.m_EdgeColliderTemplate.Trans.position.y;
        Vector3 pos1 = startPos;
        Vector3 pos2 = pos1;
        float halfWidthOfTile = m_Pool.m_NarrowTileTemplate.Width * 0.5f;
        float halfWidthOfCollider = m_Pool.m_EdgeColliderTemplate.Trans.GetMeshSize().x * 0.5f;
        float length = pathData.LeftLength;
        float halfLength = length * 0.5f;
        float posX = m_RoadCenter.x + pathData.LeftOffset;
        pos1.x = posX + halfWidthOfTile + halfWidthOfCollider;
        pos2.x = posX - halfWidthOfTile - halfWidthOfCollider;
        pos1 = pos1.TransFowardThePath(halfLength);
        pos2.z = pos1.z;
        for (int i = 0; i < 2; i++) {
            pos1 = pos1.TransLeftThePath(0.5f);
            pos2 = pos2.TransLeftThePath(-0.5f);
            EdgeCollider col1 = m_Pool.GetNewCollider();
            EdgeCollider col2 = m_Pool.GetNewCollider();
            col1.name = "left"+i;
            col2.name = "right"+i;
            col1.Trans.position = pos1;
            col2.Trans.position = pos2;
            Vector3 scaleS = new Vector3(0f, 0f, 1f);
            Vector3 scaleE = new Vector3(0f, 0f, length);
            col1.Trans.ScaleMesh(scaleS, scaleE);
            col2.Trans.ScaleMesh(scaleS, scaleE);
            pPath.AddEdgeCollider(col1);
            pPath.AddEdgeCollider(col2);
            length = pathData.RightLength;
            halfLength = length * 0.5f;
            pos1 = startPos.TransFowardThePath(halfLength);
            pos2.z = pos1.z;
            posX = m_RoadCenter.x + pathData.RightOffset;
            pos1.x = posX + halfWidthOfTile + halfWidthOfCollider;
            pos2.x = posX - halfWidthOfTile - halfWidthOfCollider;
        }
    }

    /// <summary>
    /// Puts the path's broken collider on the broken lane, just past that lane's end: its length
    /// plus half the collider's mesh size y from the start.
    /// </summary>
    private void CreateBrokenCollider (IBrokenNarrowPath pPath) {
        var data = pPath.PathData as IBrokenNarrowPathData;
        var col = pPath.BrokenPathCollider;
        Transform colTrans = col.transform;
        Side brokenSide = data.BrokenSide;
        Vector3 pos = data.StartPos;
        float length = brokenSide == Side.Left ? data.LeftLength : data.RightLength;
        float halfWidthOfCollider = colTrans.GetMeshSize().y * 0.5f;
        float posX = brokenSide == Side.Left ? data.LeftOffset : data.RightOffset;
        pos.x = m_RoadCenter.x + posX;
        pos = pos.TransFowardThePath(length + halfWidthOfCollider);
        colTrans.position = pos;
    }

    /// <summary>
    /// Puts the start colliders at the path's start z and keeps the left collider's y for both.
    /// Each x is 3.375 plus half its own mesh width from the lane center, one on each side.
    /// </summary>
    private void CreateStartColliders(INarrowPath pPath) {
        INarrowPathData pathData = pPath.PathData as INarrowPathData;
        Transform leftCol = pPath.LeftPathCollider.transform;
        Transform rightCol = pPath.RightPathCollider.transform;
        Vector3 pos = leftCol.position;
        Vector3 pathStartPos = pathData.StartPos;
        pos.z = pathStartPos.z;
        float posX = pathStartPos.x + pathData.HorizontalOffset;
        pos.x = posX;
        float leftWidth = 3.375f + leftCol.GetMeshSize().x * 0.5f;
        float rightWidth = 3.375f + rightCol.GetMeshSize().x * 0.5f;
        float leftPosX = pos.TransLeftThePath(leftWidth).x;
        pos.x = leftPosX;
        leftCol.position = pos;
        pos.x = posX;
        float rightPosX = pos.TransLeftThePath(-rightWidth).x;
        pos.x = rightPosX;
        rightCol.position = pos;
    }

	private void DestroyLevelData () {
        m_Mgr.RecycleChildren();
	}

	/// <summary>
	/// After an initial wait of BIRD_INTERVAL_MAX seconds, it repeats without end. Each flight puts
	/// the sky bird 40 ahead of the hero at a random height and side, plays its flight, and waits
	/// 20 to 30 seconds.
	/// </summary>
	private IEnumerator UpdateBirds () {
        yield return new WaitForSeconds(BIRD_INTERVAL_MAX);
        Bird bird = m_Pool.m_BirdInSky;
		float interval = BIRD_INTERVAL;
		float zBeforHero = DISTANCE_BEFORE_HERO;
		while (true) {
			float y = Random.Range (BIRD_Y_MIN, BIRD_Y_MAX);
			bird.SetY (y);
			float z = m_Hero.position.z.TransFowardThePath (zBeforHero);
			bird.SetZ (z);
			bird.IsOnLeftScreen = Utility.RandomBool ();
			bird.PlayFlyAnimation ();
			interval = Random.Range (BIRD_INTERVAL, BIRD_INTERVAL_MAX);
			yield return new WaitForSeconds (interval);
		}
	}

	private IEnumerator DoReplaceRampPath () {
        yield return new WaitForEndOfFrame();
		m_LevelGenerator.ReplaceStartRampPath ();
	}
}
