/*
 * Drives a rolling ball by script rather than by forces. While m_Started is set, FixedUpdate
 * rotates and translates the transform each physics step, using cached per-axis speeds. The Speed
 * and RoateSpeed setters keep those caches equal to m_Speed and m_RotateSpeed. Awake backs up the
 * inspector values as the left-facing direction, and turning mirrors the sideways speed and z spin
 * from that backup. Contacts are sorted by tag and raised as events, and a repeat contact from the
 * same object is dropped. Hitting an obstacle or the first edge starts a free fall that hands
 * travel to the rigidbody velocity; Begin arms a run and Stop resets it.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class BallHero : MonoBehaviour
{
    private const float VELOCITY_SLOWDOWN_VERTICAL = -30f; // When the ball fell down and cross its border.

    private const float VELOCITY_SLOWDOWN_HORIZONTAL = 8f;
    private const float EXPOSION_DISTANCE = -6f;
    private const float DECENMENT_VELOCITY_TRANSLATE_FACTOR = -0.6f;
    private const float DECENMENT_VELOCITY_ROTATION_FACTOR = 0.7f;
    private const float DELAY_STOP_ROLLING = 7f;

    private const string TAG_OBSTACLE = "Obstacle";
    private const string TAG_COIN = "Doll";
    private const string TAG_EDGE = "Edge";
    private const string TAG_BRICK = "Brick";
    private const string TAG_TILE = "Tile";
    private const string TAG_PATH = "Path";
    private const string TAG_RAMP_PATH = "RampPath";

    public FollowCollider m_GroundCollider;
    public ParticleSystem m_Tail;
    public SpriteRenderer m_ShadowRenderer;
    [HideInInspector]
    public bool m_Started;

    #region private variables	

    bool mRigidbodyEnabled;
    /// <summary>
    /// Set by the first obstacle hit and cleared by Begin, so a run reacts to one obstacle only.
    /// </summary>
    bool mObstacleCollied;
    /// <summary>
    /// Last object touched by either a collision or a trigger; another contact from it is ignored
    /// until a different object is touched, and Stop clears it.
    /// </summary>
    GameObject mLastCollidedObject;
    Rigidbody mRigidbody;
    Renderer mRenderer;
    Animator mAnimator;
    MeshFilter mMeshFilter;
    Transform mTrans;
    /// <summary>
    /// Left-facing speeds copied from the inspector in Awake; IsForwardLeft and Stop rebuild the
    /// current speeds from these.
    /// </summary>
    Vector3 mSpeed_Left;
    Vector3 mRotateSpeed_Left;
    /// <summary>
    /// Per-axis copies read by FixedUpdate; change them only through the Speed and RoateSpeed
    /// setters so they stay equal to m_Speed and m_RotateSpeed.
    /// </summary>
    float mSpeedX;
    float mSpeedY;
    float mSpeedZ;
    float mRotateSpeedX;
    float mRotateSpeedY;
    float mRotateSpeedZ;
	/// <summary>
	/// Shadow alpha read in Awake, restored whenever the shadow is shown again.
	/// </summary>
	float mShadowAlpha;
    /// <summary>
    /// Handle of the delayed stop started by an obstacle hit; non-null means one is already
    /// pending.
    /// </summary>
    IEnumerator mStopRollingCoroutine;
    /// <summary>
    /// Set by the first edge crossing so later edges do not restart the fall; cleared by Begin.
    /// </summary>
    bool mCrossBorder;
    bool mForwardLeft = true;

    #endregion

	#region Variables

	public float m_MaxAngularVelocity = 40f;
    /// <summary>
    /// With these defaults, x 15 is the left-facing sideways speed and z -80 is the travel along
    /// world z.
    /// </summary>
    public Vector3 m_Speed = new Vector3(15f, 0f, -80f);
    public Vector3 m_RotateSpeed = new Vector3(-1200f, 0f, -600f);

    #endregion

    #region Properties
    
    /// <summary>
    /// Write-only: assigning sets m_Speed and refreshes the cached components that FixedUpdate
    /// uses.
    /// </summary>
    Vector3 Speed
    {
        set
        {
            m_Speed = value;
            mSpeedX = m_Speed.x;
            mSpeedY = m_Speed.y;
            mSpeedZ = m_Speed.z;
        }
    }

    Vector3 RoateSpeed
    {
        set
        {
            m_RotateSpeed = value;
            mRotateSpeedX = m_RotateSpeed.x;
            mRotateSpeedY = m_RotateSpeed.y;
            mRotateSpeedZ = m_RotateSpeed.z;
        }
    }
    
    public bool IsForwardLeft
    {
        get
        {
            return mForwardLeft;
        }
        // Keeps the current y and z speed, including any SetVerticalVelocity change, and takes
        // only x and the z spin from the left backup. With the defaults, facing right gives speed
        // x -15 and spin z 600, and facing left gives x 15 and spin z -600.
        private set
        {
            // Update.
            mForwardLeft = value;

            var speed = m_Speed;
            var rs = m_RotateSpeed;
            speed.x = mForwardLeft ? mSpeed_Left.x : -mSpeed_Left.x;
            rs.z = mForwardLeft ? mRotateSpeed_Left.z : -mRotateSpeed_Left.z;
            Speed = speed;
            RoateSpeed = rs;
        }
    }

	#endregion

	#region Methods

	/// <summary>
	/// Swaps in the shop item's shared material and mesh and destroys the ones held before. If the
	/// item has no Renderer nothing changes; if it has no MeshFilter only the material is swapped.
	/// </summary>
	public void UpdateSkin(TallaFen.Tools.Shop.IShopItem pItem)
	{
		var trans = pItem.Trans;

		// Renderer.
		var renderer = trans.GetComponent<Renderer>();
		if (renderer == null)
		{
			return;
		}
		var oldMaterial = mRenderer.material;
		mRenderer.material = renderer.sharedMaterial;
		Destroy(oldMaterial);
		
		// Mesh.
		var met = trans.GetComponent<MeshFilter>();
		if (met == null)
		{
			return;
		}
		var oldMesh = mMeshFilter.mesh;
		mMeshFilter.mesh = met.sharedMesh;
		Destroy(oldMesh);
	}

	/// <summary>
	/// Arms a run: movement starts on the next FixedUpdate, the rigidbody becomes dynamic, and the
	/// obstacle and edge flags are cleared so both can trigger again.
	/// </summary>
	public void Begin()
    {
        // Update.
        m_Started = true;
        m_GroundCollider.m_IsEnabled = true;
        mRigidbody.isKinematic = false;
        mObstacleCollied = false;
        mCrossBorder = false;
    }

    public void TurnBall()
    {
        IsForwardLeft = !mForwardLeft;

        OnBallTurning(this);
    }

    /// <summary>
    /// Only halts the scripted movement in FixedUpdate; the rigidbody, any running coroutine and
    /// any pending shadow timer are left alone.
    /// </summary>
    public void Pause()
    {
        m_Started = false;
    }

    public void Resume()
    {
        m_Started = true;
    }

    public void Stop()
    {
        m_GroundCollider.m_IsEnabled = false;
        // Cancels the delayed stop so it cannot freeze the ball after the next Begin.
        if (mStopRollingCoroutine != null)
        {
            StopCoroutine(mStopRollingCoroutine);
            mStopRollingCoroutine = null;
        }
        // Cancels a pending shadow fade so it cannot hide the shadow during the next run.
        CancelInvoke("DisableShadow");
        mLastCollidedObject = null;

        // The ball goes back to facing left, with the left values and the cached fields that
        // FixedUpdate reads.
        Speed = mSpeed_Left;
        RoateSpeed = mRotateSpeed_Left;
        // Written to the field directly because the left speeds were already restored above.
        mForwardLeft = true;

        m_Started = false;
        // Kinematic, so physics no longer moves the ball until Begin.
        mRigidbody.isKinematic = true;
    }

    /// <summary>
    /// Hands travel to physics. With speed x 15 the velocity becomes (8, 0, -30), and with x -15 it
    /// becomes (-8, 0, -30); an x of 0 also gives -8. Scripted speed is zeroed while spin
    /// continues, the ground collider is switched off, and the shadow fades after 0.2 seconds.
    /// </summary>
    public void BeginFreeFall()
    {
        var v = m_Speed;
        v.z = VELOCITY_SLOWDOWN_VERTICAL;
        v.x = v.x > 0 ? VELOCITY_SLOWDOWN_HORIZONTAL : -VELOCITY_SLOWDOWN_HORIZONTAL;
        Speed = Vector3.zero;
        mRigidbody.velocity = v;
        m_GroundCollider.m_IsEnabled = false;
		Invoke("DisableShadow", 0.2f);
    }

    public void EndFreeFall()
    {
        SetShadowEnabled(true);
    }

    public void SetTailEnabled(bool pEnabled)
    {
        if (pEnabled)
        {
            m_Tail.Play();
        }
        else
        {
            m_Tail.Stop();
        }
    }

    public void SetForwardLeft(bool pIsForwardLeft)
    {
        IsForwardLeft = pIsForwardLeft;
    }

    /// <summary>
    /// Changes only the z component of the scripted speed, keeping x and y.
    /// </summary>
    public void SetVerticalVelocity(float pVerticalVelocity)
    {
        var speed = m_Speed;
        speed.z = pVerticalVelocity;
        Speed = speed;
    }

	#endregion

 	#region Unity Callbacks

	void Awake()
    {
		// Renderer
		mRenderer = GetComponent<Renderer>();

        // GetComponent.
        mRigidbody = GetComponent<Rigidbody>();
        mMeshFilter = GetComponent<MeshFilter>();
        mTrans = GetComponent<Transform>();

        // Backup.
        mSpeed_Left = m_Speed;
        mRotateSpeed_Left = m_RotateSpeed;
        // m_ShadowRenderer must be assigned before Awake, because its alpha is read here.
        mShadowAlpha = m_ShadowRenderer.color.a;
    }

    void Start()
    {
        // Update.
        mRigidbody = GetComponent<Rigidbody>();
        // Caps the rigidbody's angular velocity, 40 radians per second by default.
        mRigidbody.maxAngularVelocity = m_MaxAngularVelocity;

    }

    void FixedUpdate()
    {
        // Only calculate translation/rotation when the ball is rolling.
        // Free fall is included.
        var deltaTime = Time.fixedDeltaTime;
        if (m_Started)
        {
            // Spin is applied in local space and travel in world space, both scaled by the fixed
            // step. At 0.02 s the default speed moves the ball (0.3, 0, -1.6) per step.
            mTrans.Rotate(mRotateSpeedX * deltaTime, mRotateSpeedY
                * deltaTime, mRotateSpeedZ * deltaTime, Space.Self);
            mTrans.Translate(mSpeedX * deltaTime, mSpeedY * deltaTime, mSpeedZ * deltaTime, Space.World);
        }
    }

    void OnCollisionEnter(Collision collision)
    {
		var obj = collision.collider.gameObject;
		// A contact from the object handled last is dropped, whatever its tag.
		if (obj == mLastCollidedObject)
		{
			return;
		}

        // Only obstacles react to solid collisions; every other tag is handled in OnTriggerEnter.
        if (obj.CompareTag(TAG_OBSTACLE))
        {
            OnObstacleCollided();
        }

        mLastCollidedObject = obj;
    }

    void OnTriggerEnter(Collider collider)
    {
		var obj = collider.gameObject;
        if (obj == mLastCollidedObject)
        {
            return;
        }

        if (obj.CompareTag(TAG_COIN))
        {
            OnCoinCollided(obj.GetComponent<Coin>());
        }
        else if (obj.CompareTag(TAG_OBSTACLE))
        {
            OnObstacleCollided();
        }
        else if (obj.CompareTag(TAG_EDGE))
        {
            OnBallCrossBorder();
        }
        else if (obj.CompareTag(TAG_BRICK))
        {
            // Brick, tile, path and ramp triggers sit on a child, so the component is read from
            // the collider's parent and passed on as found.
            var parent = obj.transform.parent.gameObject;
            OnBrickRoadCollider(parent.GetComponent<BrickRoad>());
        }
        else if (obj.CompareTag(TAG_TILE))
        {
            var parent = obj.transform.parent.gameObject;
            var tile = parent.GetComponent<Tile>();
            OnTileCollided(tile);
        }
        else if (obj.CompareTag(TAG_PATH))
        {
            var parent = obj.transform.parent.gameObject;
            var path = parent.GetComponent<IPath>();
            OnPathCollided(path);
        }
        else if (obj.CompareTag(TAG_RAMP_PATH))
        {
            var parent = obj.transform.parent.gameObject;
            var path = parent.GetComponent<IRampPath>();
            OnBonusCollided(path);
        }

		mLastCollidedObject = obj;
    }

    #endregion

    #region Event Handlers

    protected virtual void OnCoinCollided(Coin pObject)
    {
        if (coinCollided != null)
        {
            coinCollided(pObject);
        }
    }

    protected virtual void OnObstacleCollided()
    {
        // Only the first obstacle of a run counts.
        if (mObstacleCollied)
        {
            return;
        }

        // Obstacle collided.
        mObstacleCollied = true;

        // Update.
        if (mStopRollingCoroutine == null)
        {
            // The field is assigned before the coroutine starts so that Stop can halt it.
            StartCoroutine(mStopRollingCoroutine = StopRolling());
        }

        // Free fall.
        BeginFreeFall();

        if (obstacleCollided != null)
        {
            obstacleCollided();
        }
    }

    protected virtual void OnBrickRoadCollider(BrickRoad pBrickRoad)
    {
        if (brickRoadCollided != null)
        {
            brickRoadCollided(pBrickRoad);
        }
    }

    protected virtual void OnBallCrossBorder()
    {
        // Only the first edge should be taken into consideration.
        if (!mObstacleCollied && !mCrossBorder)
        {
            // Trigger free fall input.
            // When the ball collide with an obstacle, it fells down too.
            BeginFreeFall();
            mCrossBorder = true;
        }

        if (ballCrossBorder != null)
        {
            ballCrossBorder();
        }
    }

    protected virtual void OnBallTurning(BallHero pObject)
    {
        if (ballTurning != null)
        {
            ballTurning(pObject);
        }
    }

    protected virtual void OnTileCollided(Tile pTile)
    {
        if (tileCollided != null)
        {
            tileCollided(pTile);
        }
    }

    protected virtual void OnPathCollided(IPath pPath)
    {
        if (pathCollided != null)
        {
            pathCollided(pPath);
        }
    }

    protected virtual void OnBonusCollided(IRampPath pPath)
    {
        if (bonusCollided != null)
        {
            bonusCollided(pPath);
        }
    }

    #endregion

    #region Input

    internal void SetPhysicsEnabled(bool pEnabled)
    {
        if (mRigidbodyEnabled != pEnabled)
        {
            mRigidbodyEnabled = pEnabled;
        }
    }

    #endregion

    /// <summary>
    /// Seven seconds after an obstacle hit, zeroes scripted and physics motion and makes the
    /// rigidbody kinematic, so the ball rests where it fell.
    /// </summary>
    IEnumerator StopRolling()
    {
        yield return new WaitForSeconds(DELAY_STOP_ROLLING);

        RoateSpeed = Vector3.zero;
        Speed = Vector3.zero;
        mRigidbody.velocity = Vector3.zero;
        mRigidbody.isKinematic = true;
    }

    /// <summary>
    /// Called by name through Invoke from BeginFreeFall and cancelled by name in Stop.
    /// </summary>
    void DisableShadow()
    {
        SetShadowEnabled(false);
    }

    void SetShadowEnabled(bool pEnabled)
    {
        // Only alpha changes; the shadow's RGB is kept.
        float a = pEnabled ? mShadowAlpha : 0;
        Color c = m_ShadowRenderer.color;
        c.a = a;
        m_ShadowRenderer.color = c;
    }

	#region Events

	public event Action<Coin> coinCollided;

    public event Action<BrickRoad> brickRoadCollided;

	public event Action obstacleCollided;

    public event Action ballCrossBorder;

    public event Action<BallHero> ballTurning;

    public event Action<Tile> tileCollided;

    public event Action<IPath> pathCollided;
    
    public event Action<IRampPath> bonusCollided;

	#endregion
}
