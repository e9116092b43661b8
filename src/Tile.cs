/*
 * Pooled road tile whose size depends on its RoadType and which exposes the collider, renderer and
 * animator fetched in Awake. Length is nonzero only for Normal and Narrow. Width is 16 for Normal
 * and Ramp, 6.75 for the three narrow kinds, and 0 for any other type. The Bird reference is
 * cleared when the tile returns to the pool.
 */
using UnityEngine;

public class Tile : ReturnableObject, IVisualModule
{
    public RoadType m_Type;

    protected Renderer mRenderer;
    protected Animator mAnimator;
    protected Collider mCollider;

    #region Properties

    public float Length
    {
        get
        {
            switch (m_Type)
            {
                case RoadType.Normal:
                    return PathData.TILE_LENGTH;
                case RoadType.Narrow:
                    return PathData.NARROW_TILE_LENGTH;
                default:
                    return 0;
            }
        }
    }

    public float Width
    {
        get
        {
            switch (m_Type)
            {
                case RoadType.Normal:
                case RoadType.Ramp:
                    return 16f;
                case RoadType.Narrow:
                case RoadType.DoubleNarrow:
                case RoadType.BrokenNarrow:
                    return 6.75f;
                default:
                    return 0;
            }
        }
    }
    
    /// <summary>
    /// Set from outside; it is null again after the tile is recycled.
    /// </summary>
    public Bird Bird { get; set; }

    public Collider Collider
    {
        get
        {
            return mCollider;
        }
    }

    public Renderer Renderer
    {
        get
        {
            return mRenderer;
        }
    }

    public Animator ColorAnimator
    {
        get
        {
            return mAnimator;
        }
    }

    #endregion

    #region Methods

    public void SetColliderEnabled(bool pEnabled)
    {
        // Does nothing when there is no collider or when the collider is already in the requested
        // state.
        if (mCollider != null && mCollider.enabled != pEnabled)
        {
            mCollider.enabled = pEnabled;
        }
    }

    #endregion

    #region Event Handlers

    protected virtual void Awake()
    {
        mCollider = GetComponent<Collider>();
        mRenderer = GetComponent<Renderer>();
        mAnimator = GetComponent<Animator>();
    }

    protected override void OnDequeued()
    {
        base.OnDequeued();
    }

    protected override void OnEnqueued()
    {
        base.OnEnqueued();

        Bird = null;
    }

    #endregion
}
