/*
 * Base spawner whose public calls forward to protected virtual hooks that subclasses override;
 * OnBegin and OnStop set mStarted.
 */
using UnityEngine;

public class Spawner : MonoBehaviour, ISpawner 
{
  public Transform m_Hero;
  public Vector3 m_RoadCenter;

  /// <summary>
  /// True between Begin and Stop.
  /// </summary>
  protected bool mStarted = false;

  public void CreateObjects()
  {
    OnCreateObjects();
  }

  public void Reset()
  {
    OnReset();
  }

  public void Begin()
  {
    OnBegin();
  }

  public void Stop()
  {
    OnStop();
  }

  protected virtual void OnCreateObjects() {}

  protected virtual void OnReset() {}

  protected virtual void OnBegin()
  {
    mStarted = true;
  }

  protected virtual void OnStop()
  {
    mStarted = false;
  }
}
