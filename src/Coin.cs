/*
 * Collectible pickup that can be hidden without deactivating its object. DisableObj switches off
 * its collider and renderer and clears IsEnabled, and EnableObj turns all three back on. When the
 * coin is collected, ShowCollidingEffect plays a pooled effect at the coin's position and then
 * hands the coin back to ModulePool.
 */
using UnityEngine;

public class Coin : ReturnableObject, IObjCanBeDisabled
{
    #region Variables

    private Collider mCollider;
    private Renderer mRenderer;
    private bool mIsEnabled = true;

    #endregion

    #region Unity Callbacks

    void Awake()
    {
        // GetComponent.
        mCollider = GetComponent<Collider>();
        mRenderer = GetComponent<Renderer>();
    }

    #endregion

    #region Interface "IObjCanBeDisabled" Implementations

    public Collider Collider
    {
        get
        {
            return mCollider;
        }
    }

    public bool IsEnabled
    {
        get
        {
            return mIsEnabled;
        }
        // Changes only the flag; use EnableObj or DisableObj to also toggle the collider and
        // renderer.
        set
        {
            mIsEnabled = value;
        }
    }

    public void EnableObj()
    {
        IsEnabled = true;
        mCollider.enabled = true;
        mRenderer.enabled = true;
    }

    public void DisableObj()
    {
        IsEnabled = false;
        mCollider.enabled = false;
        mRenderer.enabled = false;
    }

    #endregion Interface "IObjCanBeDisabled" Implementations End

    #region Methods

    public void ShowCollidingEffect()
    {
        // Position is read before the coin is handed back to the pool.
        var pos = transform.position;
        var coinEffect = GameMgr.Inst.ObjectPool.GetNewCoinEffect();
        coinEffect.ShowCollidingEffect(pos);

        // Recycle this coin.
        ModulePool.HideObj(this);
    }

    #endregion

    #region Event Handlers

    protected override void OnEnqueued()
    {
        base.OnEnqueued();
    }

    protected override void OnDequeued()
    {
        base.OnDequeued();
    }

    #endregion
}
