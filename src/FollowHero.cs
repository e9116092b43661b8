/*
 * Keeps this object at a fixed offset from the hero and turns its yaw to one of two set angles,
 * depending on which side the hero is heading. A coroutine updates it about every 0.02 seconds
 * rather than every frame.
 */
using UnityEngine;
using System.Collections;

public class FollowHero : MonoBehaviour
{
    public BallHero m_target;
    private Vector3 mDistance;
    public float m_LeftRotation = -7, m_RightRotation = 7;
    private Vector3 mBaseAngles;

    void Awake()
    {
        // The offset is taken from the scene layout when this object wakes, so m_target must
        // already be assigned.
        mDistance = m_target.transform.position - transform.position;
        mBaseAngles = transform.localRotation.eulerAngles;
    }

    void Start()
    {
        StartCoroutine(Loop());
    }

    private IEnumerator Loop()
    {
        while (true)
        {
            transform.position = m_target.transform.position - mDistance; 
            // Only the y angle changes; x and z keep the values read in Awake.
            Vector3 angle = mBaseAngles;
            if (m_target.IsForwardLeft)
            {
                angle.y = m_LeftRotation;
            }
            else
            {
                angle.y = m_RightRotation;
            }
            transform.localEulerAngles = angle;
            yield return new WaitForSeconds(0.02f);
        }
    }
}
