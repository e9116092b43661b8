/*
 * Pooled bird that flies sideways across the scene along a two-point iTween path. Setting
 * IsOnLeftScreen snaps it to a start x and turns it to face its travel. Each animation then moves
 * it m_FlyDistanceX away from its current x, and the escape animation also climbs to the height
 * recorded in Awake plus m_FlyDistanceY. The Animator is switched on when a tween starts and off
 * when it completes or the bird returns to the pool, and returning to the pool also halts the
 * tween.
 */
using System.Collections;
using UnityEngine;

public class Bird : ReturnableObject
{
    private const float ROTATION_LEFT = 270f;
    private const float ROTATION_RIGHT = 90f;
    /// <summary>
    /// World y at Awake; the escape target is this height plus m_FlyDistanceY, regardless of any
    /// later SetY.
    /// </summary>
    private float mBaseY;
    private Animator mAnimator;
    private bool mIsOnLeftScreen = true;
    public float m_Speed = 1f;
    public float m_FlyDistanceX = 40f;
    public float m_FlyDistanceY = 40f;
    public float m_MinX = -80f;
    public float m_MaxX = 20f;

    #region Properties

    /// <summary>
    /// Gets a value indicating whether this <see cref="Bird"/> is on left.
    /// </summary>
    /// <value><c>true</c> if the bird is on the LEFT of the screen; otherwise, <c>false</c>.</value>
    public bool IsOnLeftScreen
    {
        get
        {
            return mIsOnLeftScreen;
        }
        set
        {
            // Update.
            mIsOnLeftScreen = value;
            // Any assignment, even of the same value, moves and turns the bird.
            SetSide();
        }
    }

    public Vector3 Position
    {
        get
        {
            return transform.position;
        }
        set
        {
            transform.position = value;
        }
    }

    #endregion

    #region Methods

    public void SetY(float pY)
    {
        var pos = Position;
        pos.y = pY;
        Position = pos;
    }

    public void SetZ(float pZ)
    {
        var pos = Position;
        pos.z = pZ;
        Position = pos;
    }

    public void PlayFlyAnimation()
    {
        var param = new Hashtable();
        var oldPosition = Position;
        var newPosition = oldPosition;
        // Left-side birds move toward negative x: with the defaults they start at 20 and end at
        // -20, while right-side birds go from -80 to -40.
        var dis = IsOnLeftScreen ? -m_FlyDistanceX : m_FlyDistanceX;
        newPosition.x += dis;
        var path = new Vector3[2] {oldPosition, newPosition};
        param.Add("path", path);
        // Passed as iTween speed, so travel time follows the path length instead of a fixed
        // duration.
        param.Add("speed", m_Speed);
        // iTween calls OnTweenComplete by name on this object when the path ends.
        param.Add("oncomplete", "OnTweenComplete");
        param.Add("oncompletetarget", gameObject);

        // Start animation.
        mAnimator.enabled = true;
        iTween.MoveTo(gameObject, param);

        AudioMgr.Inst.PlaySkyBirdAudio();
    }

    public void PlayEscapeAnimation()
    {
        var param = new Hashtable();
        var oldPosition = Position;
        var newPosition = oldPosition;
        var dis = IsOnLeftScreen ? -m_FlyDistanceX : m_FlyDistanceX;
        newPosition.x += dis;
        // Absolute height, not an offset from the current y.
        newPosition.y = mBaseY + m_FlyDistanceY;
        var path = new Vector3[2] { oldPosition, newPosition };
        param.Add("path", path);
        param.Add("speed", m_Speed);
        param.Add("oncomplete", "OnTweenComplete");
        param.Add("oncompletetarget", gameObject);

        // Start animation.
        mAnimator.enabled = true;
        iTween.MoveTo(gameObject, param);

        AudioMgr.Inst.PlayTreeBirdAudio();
    }

    #endregion

    #region Unity Callbacks

    void Awake()
    {
        // GetComponent.
        mBaseY = transform.position.y;
        mAnimator = GetComponent<Animator>();
    }

    #endregion

    #region Event Handlers

    protected void OnTweenComplete()
    {
        mAnimator.enabled = false;
    }

    #endregion

    #region Helpers

    void SetSide()
    {
        // Left uses m_MaxX and right uses m_MinX as the start x.
        var dirZ = IsOnLeftScreen ? m_MaxX : m_MinX;
        var pos = Position;
        pos.x = dirZ;
        Position = pos;

        // Update rotation.
        var rotY = IsOnLeftScreen ? ROTATION_LEFT : ROTATION_RIGHT;
        var localRotation = transform.rotation.eulerAngles;
        localRotation.y = rotY;
        transform.localRotation = Quaternion.Euler(localRotation);
    }

    #endregion

    #region Event Handlers

    protected override void OnEnqueued()
    {
        base.OnEnqueued();
        mAnimator.enabled = false;
        // Stops any running tween so a recycled bird does not keep moving.
        iTween.Stop(gameObject);
    }

    #endregion
}
