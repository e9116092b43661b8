/*
 * Keeps this object at the fixed offset from m_Target that it had at Start, reapplying it each
 * frame while m_IsEnabled is true.
 */
using System.Collections;
using UnityEngine;
public class FollowCollider : MonoBehaviour
{
    private const float LOOP_INTERVAL = 0.01f;

    public Transform m_Target;
    private Vector3 pos;
    private Vector3 mOffset;
    [HideInInspector]
    public bool m_IsEnabled = true;


    private void Start()
    {
        mOffset = m_Target.position - transform.position;
    }
    IEnumerator FollowTarget()
    {
        
        while (m_IsEnabled)
        {
              
            transform.position = m_Target.position - mOffset;
            yield return new WaitForSeconds(LOOP_INTERVAL);
        }
    }
    private void Update()
    {
        if (m_IsEnabled)
        {
            // With the target at (5,0,0) and this object at (2,0,0) at Start, the offset is
            // (3,0,0), so a target at (10,0,0) puts this object at (7,0,0).
            transform.position = m_Target.position - mOffset;
        }
    }
}
