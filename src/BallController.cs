/*
 * Drives the ball hero from player input. Once the ball has started, each left mouse press seen in
 * LateUpdate turns the hero. The controller copies its started flag into the hero and, on reset,
 * puts the hero back at the controller's own starting position and rotation.
 */
using UnityEngine;

public class BallController : MonoBehaviour
{
    public BallHero m_Target;
    private Vector3 mDefaultPos;
    private Vector3 mDefaultRotation;
    private bool mStarted;
    private bool mInputEnabled = true;

    /// <summary>
    /// Copies the flag into the hero. Stop writes the field directly, so the hero's m_Started keeps
    /// whatever value it had.
    /// </summary>
    private bool Started
    {
        set
        {
            mStarted = value;
            m_Target.m_Started = mStarted;
        }
    }

    void Awake()
    {
        mDefaultPos = transform.position;
        mDefaultRotation = transform.localRotation.eulerAngles;
    }

	void LateUpdate()
	{
		if (mStarted && CheckInput())
		{
		    TurnBall();
		}
	}

    public void Begin()
    {
        // Guarded so that repeated calls do not begin the hero again.
        if (!mStarted)
        {
            Started = true;
            m_Target.Begin();
            m_Target.SetTailEnabled(true);
        }
    }
	
	public void Pause()
    {
        Started = false;
	}
	
	public void Resume()
    {
        Started = true;
	}

	public void Stop()
    {
        mStarted = false;
	}

    public void ResetHero()
    {
        m_Target.Stop();
        m_Target.EndFreeFall();
        // mDefaultPos comes from this controller's transform in Awake, not from the hero's own
        // position.
        m_Target.transform.position = mDefaultPos;
        m_Target.transform.localRotation = Quaternion.Euler(mDefaultRotation);
    }

    public void SetInputEnabled(bool pEnabled)
    {
        mInputEnabled = pEnabled;
    }

    public void TurnBall()
    {
        m_Target.TurnBall();
    }

    private bool CheckInput()
    {
        // GetMouseButtonDown is true only in the frame of the press, so holding the button turns
        // the ball once.
        return mInputEnabled && Input.GetMouseButtonDown(0);
    }
}
