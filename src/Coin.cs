using System.Collections;
using UnityEngine;

/// <summary>
/// The coin shown for a caught fish: it rises to its end point and is then removed.
/// </summary>
public class Coin : MonoBehaviour {

    const float RISE_TIME = 0.5f;

    public void Jump(Vector3 start, Vector3 end) {
        StartCoroutine(rise(start, end));
    }

    IEnumerator rise(Vector3 start, Vector3 end) {
        float time = 0;
        while (time < RISE_TIME) {
            transform.position = start + (end - start) * (time / RISE_TIME);
            yield return null;
            time += Time.deltaTime;
        }
        Destroy(gameObject);
    }
}
