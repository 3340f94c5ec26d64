/*
 * A score popup: Score sets its text, and Show then lifts it 50 units and fades its alpha to zero
 * over one second before destroying the object.
 */
using System.Collections;
using UnityEngine;

/// <summary>
/// A score popup: its text rises and fades out, then it removes itself.
/// </summary>
public class AddScore : MonoBehaviour {

    public static Color INCREASE_TOP_COLOR = new Color(1f, 0.85f, 0.2f, 1f);
    public static Color DECREASE_TOP_COLOR = new Color(1f, 0.25f, 0.25f, 1f);

    const float SHOW_TIME = 1.0f;
    const float RISE_HEIGHT = 50.0f;

    public void Score(string score) {
        GetComponent<tk2dTextMesh>().text = score;
    }

    public void Show(Color color) {
        StartCoroutine(show(color));
    }

    IEnumerator show(Color color) {
        tk2dTextMesh text = GetComponent<tk2dTextMesh>();
        Vector3 start = transform.localPosition;
        float time = 0;
        while (time < SHOW_TIME) {
            float rate = time / SHOW_TIME;
            text.color = new Color(color.r, color.g, color.b, color.a * (1 - rate));
            transform.localPosition = start + new Vector3(0, RISE_HEIGHT * rate, 0);
            yield return null;
            // Time is added after the yield, so the first frame draws at rate 0. The loop exits
            // before rate reaches 1, so the last frame still shows a faint label.
            time += Time.deltaTime;
        }
        Destroy(gameObject);
    }
}
