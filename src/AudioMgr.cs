/*
 * Plays the scene's sounds: each effect has its own inspector-assigned AudioSource and a Play
 * method that does nothing while sound is off, and most also skip an unassigned source. Inst is
 * set in Awake, so it is null until this component has woken. The sound flag is copied into the
 * shop and starts or stops the background track. Pausing is tracked separately, so Resume restarts
 * music only after Pause actually paused it. Coin pickups alternate between two sources and step
 * through a clip array when coins come in quick succession.
 */
using UnityEngine;
using TallaFen.Tools.Shop;

public class AudioMgr : MonoBehaviour
{
	/// <summary>
	/// Longest gap in seconds between coins for the clip sequence to continue instead of starting
	/// over.
	/// </summary>
	private const float COIN_INTERVAL_MAX = 1f;

    private static AudioMgr _inst;
	public UnityEngine.AudioSource m_ButtonAudio;
	public UnityEngine.AudioSource m_LotteryBeginAudio;
	public UnityEngine.AudioSource m_LotteryFinishedAudio;
	public UnityEngine.AudioSource m_GiftBeginAudio;
	public UnityEngine.AudioSource m_GiftFinishedAudio;
	public UnityEngine.AudioSource m_AdsFinishedAudio;
    public UnityEngine.AudioSource m_BackGroundAudio;
	public UnityEngine.AudioSource m_TurnningAudio;
    public UnityEngine.AudioSource m_SpeedupAudio;
	public UnityEngine.AudioSource m_CoinAudio1;
    public UnityEngine.AudioSource m_CoinAudio2;
    public UnityEngine.AudioSource m_WallCollidedAudio;
    public UnityEngine.AudioSource m_FallenAudio;
    public UnityEngine.AudioSource m_WallMovingAudio;
    public UnityEngine.AudioSource m_SkyBirdAudio;
    public UnityEngine.AudioSource m_TreeBirdAudio;
    public UnityEngine.AudioSource m_NewRecordAudio;
	/// <summary>
	/// Stepped through in order for quick coin runs; index 0 is used for the very first coin.
	/// </summary>
	public UnityEngine.AudioClip[] m_CoinAudioClips;

    private bool mIsAudioOn = true;
    /// <summary>
    /// Set only by PauseBackgroundAudio and cleared by ResumeBackgroundAudio. It stops a second
    /// pause from doing anything and lets Resume ignore a track that was never paused.
    /// </summary>
    private bool mIsBackgroundAudioPaused;
	/// <summary>
	/// Coin state: the source used last, the index stored for the next sequence step, and the
	/// Time.time of the last coin, where 0 means no coin has played yet.
	/// </summary>
	private UnityEngine.AudioSource mLastActiveCoinAudio;
	private int mLastCoinAudioClipIndex = 0;
	private float mCoinAudioTime = 0;

    public static AudioMgr Inst
    {
        get
        {
            return _inst;
        }
    }
	
    public bool IsAudioOn
    {
        get
        {
            return mIsAudioOn;
        }
        set
        {
            mIsAudioOn = value;
            // Reads the value back through AudioMgr.Inst, so this relies on Inst already being
            // assigned in Awake.
            Shop.Inst.IsSoundOn = AudioMgr.Inst.IsAudioOn;
            if (mIsAudioOn)
            {
                PlayBackgroundAudio();
            }
            else
            {
                StopBackgroundAudio();
            }
        }
    }

    void Awake()
    {
        _inst = this;
    }

    public void PlayBackgroundAudio()
    {
        if (mIsAudioOn && m_BackGroundAudio != null)
        {
            m_BackGroundAudio.Play();
        }
    }

    public void PauseBackgroundAudio()
    {
        if (m_BackGroundAudio != null && !mIsBackgroundAudioPaused)
        {
            m_BackGroundAudio.Pause();
            mIsBackgroundAudioPaused = true;
        }
    }

    public void ResumeBackgroundAudio()
    {
        // PlayBackgroundAudio still checks the sound flag, so resuming while sound is off stays
        // silent; the paused flag is cleared in either case.
        if (mIsBackgroundAudioPaused)
        {
            PlayBackgroundAudio();
        }
        mIsBackgroundAudioPaused = false;
    }

    public void StopBackgroundAudio()
    {
        if (m_BackGroundAudio != null)
        {
            m_BackGroundAudio.Stop();
        }
    }

    public void PlayFallAudio()
    {
        if (mIsAudioOn && m_FallenAudio != null)
        {
            m_FallenAudio.Play();
        }
    }

    public void PlayCollideAudio()
    {
        if (mIsAudioOn && m_WallCollidedAudio != null)
        {
            m_WallCollidedAudio.Play();
        }
    }

	public void PlayLotteryBeginAudio()
	{
		if (mIsAudioOn && m_LotteryBeginAudio != null)
		{
			m_LotteryBeginAudio.Play();
		}
	}

	public void PlayLotteryFinishedAudio()
	{
		if (mIsAudioOn && m_LotteryFinishedAudio != null)
		{
			m_LotteryFinishedAudio.Play();
		}
	}

	public void PlayVideoAdsFinishedAudio()
	{
		if (mIsAudioOn && m_AdsFinishedAudio != null)
		{
			m_AdsFinishedAudio.Play();
		}
	}

    public void PlayButtonAudio()
    {
        if (mIsAudioOn && m_ButtonAudio != null)
        {
            m_ButtonAudio.Play();
        }
    }

	public void PlayTurningAudio()
	{
		if (mIsAudioOn && m_TurnningAudio != null)
		{
			m_TurnningAudio.Play();
		}
	}

    public void PlaySpeedupAudio()
    {
        if (mIsAudioOn && m_SpeedupAudio != null)
        {
            m_SpeedupAudio.Play();
        }
    }

	public void PlayCoinAudio()
	{
		if (mIsAudioOn)
		{
			// Uses the source that did not play last, so a new coin does not cut off one still
			// playing. On the first call no source is stored yet, so m_CoinAudio1 is chosen.
			UnityEngine.AudioSource targetAudioSource = mLastActiveCoinAudio == m_CoinAudio1 ? m_CoinAudio2 : m_CoinAudio1;
			int lastIndex = -1;
			float curTime = Time.time;
			UnityEngine.AudioClip clip = null;
			if (mCoinAudioTime == 0)
			{
				clip = m_CoinAudioClips[0];
			}
			else
			{
				float lastTime = mCoinAudioTime;
				float deltaTime = curTime - lastTime;
				// Within the interval the stored index continues the sequence; after a longer gap
				// -1 makes it start over.
				if (deltaTime <= COIN_INTERVAL_MAX)
				{
					lastIndex = mLastCoinAudioClipIndex;
				}
				else
				{
					lastIndex = -1;
				}
				clip = Utility<UnityEngine.AudioClip>.GetNextItem(m_CoinAudioClips, lastIndex);
			}
			targetAudioSource.clip = clip;
            targetAudioSource.Play();
            mLastActiveCoinAudio = targetAudioSource;

			mCoinAudioTime = curTime;
			// Stores the following index, wrapping to 0 at the array end. With three clips and
			// quick coins the stored index goes 0, 1, 2 and then 3 wraps to 0; a gap over one
			// second resets -1 to a stored 0.
			lastIndex++;
			mLastCoinAudioClipIndex = lastIndex < m_CoinAudioClips.Length ? lastIndex : 0;
		}
	}

    public void PlayWallMovingAudio()
    {
        if (mIsAudioOn && m_WallMovingAudio != null)
        {
            m_WallMovingAudio.Play();
        }
    }

    public void PlaySkyBirdAudio()
    {
        if (mIsAudioOn && m_SkyBirdAudio != null)
        {
            m_SkyBirdAudio.Play();
        }
    }

    public void PlayTreeBirdAudio()
    {
        if (mIsAudioOn && m_TreeBirdAudio != null)
        {
            m_TreeBirdAudio.Play();
        }
    }

	public void PlayGiftBeginAudio()
	{
		if (mIsAudioOn && m_GiftBeginAudio != null)
		{
			m_GiftBeginAudio.Play();
		}
	}

	public void PlayGiftFinishedAudio()
	{
		if (mIsAudioOn && m_GiftFinishedAudio != null)
		{
			m_GiftFinishedAudio.Play();
		}
	}

	public void PlayNewRecordAudio()
	{
		if (mIsAudioOn && m_NewRecordAudio != null) 
		{
			m_NewRecordAudio.Play();
		}
	}
}
