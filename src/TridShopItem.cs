/*
 * Exposes one shop entry's data as an IShopItem: width, description, unlock type, store item IDs,
 * price fields and an audio clip. Its Name is the GameObject name, which ShopItems.GetItems checks
 * for duplicates among siblings. Setting IsActivated raises ItemActivated only when the value
 * changes, and the idle animation methods save and restore the item's rotation.
 */
using TallaFen.Tools.Shop;
using UnityEngine;
using System;


public class TridShopItem : MonoBehaviour, IShopItem 
{
    [HideInInspector]
    public float m_Width = 20f;
    public string m_Description = string.Empty;
    public ItemUnlockType m_UnlockType = ItemUnlockType.Money;
    public string m_ItemID_Android;
    public string m_ItemID_IOS;
    public AudioClip m_Audio;

    private bool mIsActivated = false;
    private Quaternion mBaseRotation;

    private string mPriceUnit = string.Empty;
    private float mPriceAmount = 0;

    public event Action<IShopItem> ItemActivated;
    public void PlayAudio()
    {
        Shop.Inst.PlayAudio(m_Audio);
    }
    public bool IsActivated
    {
        get
        {
            return OnGetIsActivated();
        }
        set
        {
            OnSetIsActivated(value);
        }
    }

    public float Width
    {
        get { return m_Width; }
    }

    public string Price
    {
        get;
        set;
    }

    public string ID
    {
        get
        {
            return m_ItemID_Android; 
        }
    }

    /// <summary>
    /// Because this is the GameObject name, renaming the object changes the item's identity, and
    /// two sibling items with the same name make ShopItems.GetItems throw.
    /// </summary>
    public string Name
    {
        get
        {
            return gameObject.name;
        }
    }

    public string DisplayName
    {
        get;
        set;
    }

    public string Description
    {
        get
        {
            return m_Description;
        }
        set
        {
            m_Description = value;
        }
    }

    public ItemUnlockType UnlockType
    {
        get
        {
            return m_UnlockType;
        }
        set
        {
            m_UnlockType = value;
        }
    }

    public Transform Trans
    {
        get
        {
            return gameObject.transform;
        }
    }

    public string PriceUnit
    {
        get
        {
            return mPriceUnit;
        }
        set
        {
            mPriceUnit = value;
        }
    }

    public float PriceAmount
    {
        get
        {
            return mPriceAmount;
        }
        set
        {
            mPriceAmount = value;
        }
    }

    /// <summary>
    /// Call this before StopIdleAnimation, which restores the rotation captured here.
    /// </summary>
    public void StartIdleAnimation()
    {
        mBaseRotation = Trans.rotation;
    }

    public void StopIdleAnimation()
    {
        Trans.rotation = mBaseRotation;
    }

    protected virtual bool OnGetIsActivated()
    {
        return mIsActivated;
    }

    /// <summary>
    /// Fires ItemActivated only on a real change: setting true twice raises the event once.
    /// Subclasses can override both hooks to keep the flag elsewhere.
    /// </summary>
    protected virtual void OnSetIsActivated(bool pIsActivated)
    {
        if (mIsActivated != pIsActivated)
        {
            mIsActivated = pIsActivated;
            if (ItemActivated != null)
            {
                ItemActivated(this);
            }
        }
    }
}
