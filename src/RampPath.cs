/*
 * Path segment that carries pooled wall obstacles and an optional bonus coin. Walls are attached
 * with AddWall, animated together, and reported with the base children by OnGetAllChildren. When
 * the segment returns to the pool, each wall is re-enabled and recycled, the list is emptied, and
 * the bonus coin is shown again. Turning IsBonus on hides the coin and plays the shared bonus
 * effect at its position along with the speed-up sound.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class RampPath : Path, IReturnable, IPath, IPathWithWalls, IRampPath
{
    public Transform m_BonusCoinTrans;
    public Renderer m_BonusCoinRenderer;

    protected bool mIsBonus;
    protected List<Obstacle> mWalls = new List<Obstacle>();

    #region Properties

    public Obstacle[] Walls
    {
        get
        {
            // Returns null rather than an empty array when there are no walls; otherwise it
            // returns a new array.
            return mWalls.Count == 0 ? null : mWalls.ToArray();
        }
    }

    public bool IsBonus
    {
        get
        {
            return mIsBonus;
        }
        set
        {
            // Reacts only to a change, so assigning true again does not replay the effect.
            if (mIsBonus != value)
            {
                mIsBonus = value;
                OnSetIsBonus();
            }
        }
    }

    public Transform BonusCoinTrans
    {
        get
        {
            return m_BonusCoinTrans;
        }
        set
        {
            m_BonusCoinTrans = value;
        }
    }

    #endregion

    public void AddWall(Obstacle pWall)
    {
        mWalls.Add(pWall);
    }

    public void PlayWallAnimation()
    {
        foreach (var wall in mWalls)
        {
            if (wall.AnimationEnabled)
            {
                wall.PlayAnimation();
            }
        }
    }

    protected override IReturnable[] OnGetAllChildren()
    {
        var childrens = base.OnGetAllChildren();

        var length1 = childrens == null ? 0 : childrens.Length;
        var length2 = length1 + mWalls.Count;
        // Null when there are neither base children nor walls. For example, 3 base children and 2
        // walls give a 5-element array with the walls last.
        if (length2 <= 0)
        {
            return null;
        }

        var result = new List<IReturnable>(length2);
        if (length1 > 0)
        {
            result.AddRange(childrens);
        }
        if (mWalls.Count > 0)
        {
            foreach (var wall in mWalls)
            {
                result.Add(wall);
            }
        }
        return result.ToArray();
    }

    #region Event Handlers

    protected override void OnEnqueued()
    {
        base.OnEnqueued();

        foreach (var wall in mWalls)
        {
            // Enabled before recycling so the wall comes back from the pool ready to use.
            wall.EnableObj();
            GameMgr.Inst.ObjectPool.Recycle(wall);
        }
        mWalls.Clear();

        // The coin renderer is restored here because turning IsBonus off does nothing but clear
        // the flag.
        m_BonusCoinRenderer.enabled = true;
        IsBonus = false;
    }

    protected override void OnDequeued()
    {
        base.OnDequeued();
    }

    protected override void OnSetColliderOnChildren(bool pEnabled)
    {
        base.OnSetColliderOnChildren(pEnabled);
    }

    protected virtual void OnSetIsBonus()
    {
        if (IsBonus)
        {
            m_BonusCoinRenderer.enabled = false;
            GameMgr.Inst.ObjectPool.m_BonusCoinEffect.ShowCollidingEffect(m_BonusCoinTrans.position);
            AudioMgr.Inst.PlaySpeedupAudio();
        }
    }

    protected override void OnEnter()
    {
        base.OnEnter();
    }

    #endregion

    private void SetObjectsEnabled(IEnumerable<IObjCanBeDisabled> pList, bool pEnabled)
    {
        foreach (var wall in pList)
        {
            if (pEnabled)
            {
                wall.EnableObj();
            }
            else
            {
                wall.DisableObj();
            }
        }
    }
}
