/*
 * Pooled wall piece with a collider, a renderer and an optional shadow sprite. DisableObj hides it
 * and turns off its collision, and EnableObj restores both. PlayAnimation slides it along x
 * towards RealPosition with iTween, and SetShadowEnabled fades the shadow through its alpha.
 * ModulePool.Recycle chooses the pool from WallType, so that value decides where the wall goes
 * back.
 */
using System.Collections;
using UnityEngine;

public class Obstacle : ReturnableObject, IVisualModule, IObjCanBeDisabled {

    public WallType m_WallType;
    public SpriteRenderer m_ShadowRenderer;

    protected Collider mCollider;

    protected Renderer mRenderer;

    private float mShadowAlpha;
    
    private bool mIsEnabled = true;
    
    #region Unity API	
    /// <summary>
    /// The shadow's starting alpha is read once here; SetShadowEnabled(true) restores it later.
    /// </summary>
    private void Awake() {
        this.mCollider = this.GetComponent<Collider>();
        this.mRenderer = this.GetComponent<Renderer>();
        if (this.m_ShadowRenderer != null) {
            mShadowAlpha = m_ShadowRenderer.color.a;
        }
    }
    #endregion
    
    public Collider Collider {
        get {
            return this.mCollider;
        }
    }

    /// <summary>
    /// The target for PlayAnimation; only its x value is used.
    /// </summary>
    public Vector3 RealPosition {
        get; set;
    }

    public bool AnimationEnabled {
        get; set;
    }

    public WallType WallType {
        get {
            return this.m_WallType;
        }
        set {
            this.m_WallType = value;
        }
    }
	
	public bool IsEnabled {
		get {
			return this.mIsEnabled;	
		}
		set {
			this.mIsEnabled = value;	
		}
	}
	
	#region IVisualModule implementation
	public Renderer Renderer
	{
		get {
			return this.mRenderer;	
		}
	}
	#endregion
    
    public void PlayAnimation() {
        Vector3 start = this.transform.position;
        Vector3 end = this.RealPosition;
		// Start takes the end's y and z, so the wall moves only along x, and it returns early when
		// x already matches. The speed of 5 goes to iTween's speed option.
		start.y = end.y;
		start.z = end.z;
        if (start == end)
            return;

        Vector3[] path = new Vector3[] { start, end };
        float speed = 5f;
        Hashtable args = new Hashtable();
        args.Add("path", path);
        args.Add("speed", speed);
        iTween.MoveTo(this.gameObject, args);
    }
    
    #region ReturnableObject Implementation
    protected override void OnEnqueued()
    {
        base.OnEnqueued();
        // Returning to the pool turns animation off and brings the shadow back, so a reused wall
        // starts from a known state.
        this.AnimationEnabled = false;

		this.SetShadowEnabled(true);
    }

    protected override void OnDequeued()
    {
        base.OnDequeued();
    }
    
    /// <summary>
    /// Both methods rely on Awake having found a Collider and a Renderer on this object.
    /// </summary>
    public void EnableObj () {
		this.IsEnabled = true;
		mCollider.enabled = true;
    	mRenderer.enabled = true;
	}
	
	public void DisableObj () {
		this.IsEnabled = false;
		mCollider.enabled = false;
    	mRenderer.enabled = false;
	}
	#endregion
	
	public void SetShadowEnabled (bool pEnabled) {
		if (m_ShadowRenderer == null)
			return;
		// Restores the alpha cached in Awake, or sets it to 0 to hide the shadow.
		float alpha = pEnabled ? this.mShadowAlpha : 0f;
		Color color = this.m_ShadowRenderer.color;
		color.a = alpha;
		m_ShadowRenderer.color = color;
	}
}
