using UnityEngine;

/// <summary>
/// Bobs the octopus vertically between -1 and 1 in local space.
/// </summary>
public class OctopusMover : MonoBehaviour {

    private float m_angle = -5;

	// Update is called once per frame
	void Update () {
        // The sine is taken before the angle advances, so the first frame uses the starting angle
        // of -5.
        float y = Mathf.Sin(m_angle);
        m_angle += Time.deltaTime * 4;

        transform.localPosition = new Vector3(0, y , 0);
	}
}
