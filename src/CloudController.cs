/*
 * Moves this object back and forth without end between two local positions at constant speed,
 * using an iTween ping-pong tween that begins in Start.
 */
using UnityEngine;
using System.Collections;

public class CloudController : MonoBehaviour
{ 
    public Vector3 m_StartPos, m_TargetPos;
    public float m_Speed;
    private Vector3 mDefaultPos;

    void Awake()
    {
        mDefaultPos = transform.position;
    }
	
	void Start()
	{
        PlayAnimation();
    }

    private void PlayAnimation()
    {
        Hashtable hash = new Hashtable();
        // With only two path points each leg is a straight line, and the linear ease keeps the
        // speed even along it.
        Vector3 start = m_StartPos, end = m_TargetPos;
        Vector3[] path = new Vector3[] { start, end };
        hash.Add("looptype", "pingPong");
        hash.Add("easetype", "linear");
        hash.Add("islocal", true);
        hash.Add("path", path);
        hash.Add("speed", m_Speed);
        iTween.MoveTo(gameObject, hash);
    }
}
