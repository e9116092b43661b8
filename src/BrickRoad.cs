/*
 * Builds a road from pooled bricks laid in a grid over a Width by Length rectangle centred on this
 * object, and can later make it crumble. Width and Length must be set before Init, which clears
 * the brick list, places the bricks and shifts the collider back along the path. Collapse starts a
 * coroutine on this component that tilts and drops the bricks one at a time, in the order they
 * were created. Any coin of the owning Path that lies over a falling brick drops as well, so Path
 * must be set first; NarrowPath's BrickRoad setter does that. Reset hands every brick back to the
 * object pool.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;


public class BrickRoad : MonoBehaviour {
	#region Variable
	
	/// <summary>
	/// Bricks fall this far in world y, while coins above them fall a fixed 30 units.
	/// </summary>
	private const float FALLEN_DISTANCE = -50f;
	private const float FALLEN_SPEED = 20f;
	private const float ROTATE_TIME = 2f;
	
	public Transform m_BrickTemplate;
	public Transform m_Collider;
	public float m_ColliderPosition = 20f;
	public float m_MinRotationX = 0;
	public float m_MaxRotationX = 30;
	public float m_MinRotationZ = 0;
	public float m_MaxRotationZ = 30;
	public float m_CollapseInterval = 0.1f;
	
	private List<Brick> mBricks = new List<Brick>();
	
	/// <summary>
	/// The brick footprint used to work out the grid: rows follow Length, columns follow Width.
	/// </summary>
	private float mBrickWidth = 3f;
	private float mBrickLength = 10f;
	
	#endregion
	
	#region Property
	public IPath Path { get; set; }
	
	public int BrickCount {
		get {
			return this.mBricks.Count;
		}
	}
	
	public float Width { get; set; }
	public float Length { get; set; }
	
	public Vector3 Position {
		get {
			return this.transform.position;
		}
		set {
			this.transform.position = value;
		}
	}
	#endregion
	
	public void Init () {
		this.mBricks.Clear();
		this.CreateBricks();
		this.SetCollider();
	}
	
	public void Collapse () {
		this.StartCoroutine(this.DoCollapse());
	}
	
	public void Reset () {
		foreach (Brick item in this.mBricks) {
			GameMgr.Inst.ObjectPool.Recycle(item);
		}	
	}
	
	#region Private
	private void CreateBricks () {
		// The counts round up, so the grid can overhang the rectangle; for example, Length 25
		// gives ceil(2.5) = 3 rows, and Width 7 gives ceil(2.33) = 3 columns.
		int rows = Mathf.CeilToInt(this.Length / this.mBrickLength);
		int colomns = Mathf.CeilToInt(this.Width/this.mBrickWidth);
		
		// The start point is moved half the width to the left and half the length back from the
		// centre, which gives the back-left corner, at the template brick's height.
		Vector3 middle = this.transform.position;
		middle = Utility<object>.TransLeftThePath(middle, this.Width * 0.5f);
		middle = Utility<object>.TransFowardThePath(middle, -this.Length * 0.5f);		
		middle.y = m_BrickTemplate.position.y;
		
		Brick newBrick;
		Vector3 iterator;
		Quaternion rotation = Quaternion.Euler(Vector3.zero);
		
		for (int i=0; i<rows; ++i) {
			// Row i is centred (i + 0.5) brick lengths forward of the back edge, and each row
			// restarts from the left edge.
			iterator = Utility<object>.TransFowardThePath(middle, (i+0.5f) * this.mBrickLength);
			for (int j=0; j<colomns; ++j) {
				newBrick = GameMgr.Inst.ObjectPool.GetNewBrick();
				// The first column moves half a brick away from the left edge and each later one
				// moves a full brick, so the iterator sits on each column's centre: for width 3
				// the offsets are 1.5, 4.5 and 7.5.
				iterator = Utility<object>.TransLeftThePath(iterator, -(j == 0 ? 0.5f : 1f)*this.mBrickWidth);
				newBrick.Trans.position = iterator;
				newBrick.Trans.rotation = rotation;
				this.mBricks.Add(newBrick);
			}
		}
	}
	
	private void SetCollider () {
		// The offset is applied to the collider's current position: half the road length plus
		// m_ColliderPosition, moved backwards along the path.
		float pos = this.Length * 0.5f + this.m_ColliderPosition;
		m_Collider.position = Utility<object>.TransFowardThePath(m_Collider.position, -pos);
	}
	
	private IEnumerator DoCollapse () {	
		// Read once before the loop; it is null when the path holds no coins.
		Coin[] coins = this.Path.Coins;
		Vector3 angle = Vector3.zero;
		for (int i=0; i<this.mBricks.Count; ++i){
			Brick item = this.mBricks[i];
			// Each brick gets its own random tilt about x and z, while y stays at 0, and iTween
			// turns it to that tilt over ROTATE_TIME seconds.
			float rotationX = Random.Range(this.m_MinRotationX, this.m_MaxRotationX);
			float rotationZ = Random.Range(this.m_MinRotationZ, this.m_MaxRotationZ);
			angle.x = rotationX;
			angle.z = rotationZ;
			iTween.RotateTo(item.transform.gameObject, angle, ROTATE_TIME);
	
			Hashtable args = new Hashtable();
			Vector3 startPos = item.transform.position;
			Vector3 endPos = startPos;
			endPos.y += FALLEN_DISTANCE;
			// A two-point iTween path runs straight down from where the brick stands, at
			// FALLEN_SPEED.
			Vector3[] path = new Vector3[] {
				startPos,
				endPos
			};
			args.Add("path", path);
			args.Add("speed", FALLEN_SPEED);
			iTween.MoveTo(item.gameObject, args);	
			
			if (coins != null && coins.Length > 0) {
				for (int j=0; j<coins.Length; ++j){
					Transform coinTrans = coins[j].transform;
					// Every coin is tested against every brick, so a coin falls when the brick
					// under it starts to fall.
					if (IsObjInside(coinTrans, item.transform)) {
						args = new Hashtable();
						startPos = coinTrans.position;
						endPos = startPos;
						endPos.y += -30;
						path = new Vector3[] {
							startPos,
							endPos
						};
						args.Add("path", path);
						args.Add("speed", FALLEN_SPEED);
						iTween.MoveTo(coinTrans.gameObject, args);
					}
					
				}	
			}
			// The bricks start falling m_CollapseInterval apart, so the whole collapse takes about
			// BrickCount times that interval plus the fall time.
			yield return new WaitForSeconds(this.m_CollapseInterval);
		}
	}
	#endregion
	
	public float BrickLength {
		get { return this.mBrickLength; }	
	}
	
	public float BrickWidth {
		get { return this.mBrickWidth; }
	}
	
	public BrickRoadSide Side {
		get; set;	
	}
	
	/// <summary>
	/// A flat bounds test: the area's mesh size, halved, is placed around its position in x and z
	/// only, ignoring y and rotation, with inclusive edges. For example, a mesh of size 3 by 10 at
	/// the origin contains x = 1.5, z = -5. Null arguments give false.
	/// </summary>
	public bool IsObjInside(Transform pTarget, Transform pArea) {
		if(pTarget == null || pArea == null)
			return false;
		Vector3 box = Utility<object>.GetMeshSize(pArea);
		float length = box.x * 0.5f;
		float width = box.z * 0.5f;
		float maxX, minX, maxZ, minZ;
				
		
		Vector3 center = pArea.transform.position;
		Vector3 pos = pTarget.position;
		maxX = center.x + length;
		minX = center.x - length;
		maxZ = center.z + width;
		minZ = center.z - width;
		
		if(pos.x >= minX && pos.x <= maxX && pos.z >= minZ && pos.z <= maxZ)
			return true;
		return false;
	}
}
