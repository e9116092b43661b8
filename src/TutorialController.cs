/*
 * Pauses the hero at set distances during a tutorial. A polling coroutine compares the hero's z
 * travel with the current entry of m_PauseDistances. Pause moves to the next step, pauses the hero
 * and shows a click prompt, and Continue resumes. After the last distance, the tutorial hides its
 * UI and returns to the home UI.
 */
using UnityEngine;
using System.Collections;

public class TutorialController : MonoBehaviour {
    private const float LOOP_INTERVAL = 0.04f;

    public TutorialUI m_TutorialUI;
    public StartUI m_HomeUI;
    public SwitchUI m_SwitchUI;

    public BallHero m_Hero;
    public float[] m_PauseDistances;
    private float mDistance;
    private Transform mHeroTrans;
    private float mHeroPosZ;
    public bool Started;

    /// <summary>
    /// Stays at -1 until StartTutorial; it then counts entries of m_PauseDistances already reached.
    /// </summary>
    private int mCurrentStepIndex = -1;
    private bool mPaused = true;

    public void StartTutorial () {
        enabled = true;
        m_TutorialUI.Show ();
        Started = true;
        mPaused = false;
        mCurrentStepIndex = 0;
        mDistance = m_PauseDistances [mCurrentStepIndex];
        StartCoroutine(Loop());
    }

    public void Continue () {
        // Acts only while paused, so repeated taps cannot start more than one loop.
        if (mPaused) {
            GameMgr.Inst.m_Hero.Resume ();
            GameMgr.Inst.m_HeroController.TurnBall ();
            mPaused = false;
            StartCoroutine(Loop());
        }
    }

    public void Stop () {
        m_SwitchUI.Show(m_HomeUI);
        GameMgr.Inst.EndTutorialRound ();
        Started = false;
        mPaused = true;
        // Ends any running Loop so it cannot call Pause after the tutorial ends.
        StopAllCoroutines ();
        enabled = false;
    }


    void Awake () {
        mHeroTrans = m_Hero.transform;
        // Travel is measured from the hero's z at Awake.
        mHeroPosZ = mHeroTrans.position.z;
    }

    private float distanceMoved;
    private void Pause () {
        mCurrentStepIndex++;
        mPaused = true;
        if (mCurrentStepIndex == m_PauseDistances.Length) {
            TryStop ();
        } else {
            mDistance = m_PauseDistances [mCurrentStepIndex];
            GameMgr.Inst.m_Hero.Pause ();
            m_TutorialUI.ShowClickUI ();
        }
    }

    public void TryStop () {
        m_TutorialUI.Hide ();
        Stop ();
    }

    /// <summary>
    /// Checks every LOOP_INTERVAL seconds and exits after pausing, so Continue must start it again.
    /// </summary>
    private IEnumerator Loop () {
        while (true) {
            distanceMoved = mHeroTrans.position.z - mHeroPosZ;
            if (distanceMoved <= mDistance) {
                Pause ();
                break;
            }
            yield return new WaitForSeconds (LOOP_INTERVAL);
        }
    }
}
