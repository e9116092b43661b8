/*
 * Scatters obstacle copies along z from m_MinZ to m_MaxZ, one per equal slice, with dolls
 * scattered in each slice. Random x values come from separate ranges for obstacles and dolls.
 */
using UnityEngine;

public class ObstacleSpawner : Spawner {

	public Transform m_ObstacleTemplate;
	public Transform m_DollTemplate;

	public float m_MaxZ = 650f;
	public float m_MinZ = -2000f;
	
	public float m_ObstacleMaxX = -30f;
	public float m_ObstacleMinX = -35f;

	public float m_DollMaxX = -30f;
	public float m_DollMinX = -35f;

	public int m_ObstacleCount = 100;
	public int m_DollCount = 400;

	protected override void OnReset () {
		base.OnReset ();
    }

	protected override void OnCreateObjects () {
		Vector3 pos = m_DollTemplate.position;
		float interval = (m_MaxZ - m_MinZ) / m_ObstacleCount;
		float z = m_MinZ;
		// This is integer division before the float conversion, so 450 dolls over 100 obstacles
		// gives 4 per slice. With the defaults each slice is 2650 / 100 = 26.5 long.
		float count = m_DollCount / m_ObstacleCount;
		float dollSeperation = 0.5f;
		while (z <= m_MaxZ) {
			pos.x = Random.Range (m_ObstacleMinX, m_ObstacleMaxX);
			pos.z = Random.Range (z, z + interval);
			GameObject go = GameObject.Instantiate (m_ObstacleTemplate.gameObject);
			go.transform.position = pos;
			for (int i = 0; i < count; i++) {
				pos.x = Random.Range (m_DollMinX, m_DollMaxX);
				// Dolls keep 0.5 inside each slice's edges.
				pos.z = Random.Range (z + dollSeperation, z + interval - dollSeperation);
				GameObject go2 = GameObject.Instantiate (m_DollTemplate.gameObject);
				go2.transform.position = pos;
			}
			z += interval;
		}
	}
}
