using UnityEngine;

/// <summary>
/// A fish that jumps out of the sea at one column, flies an arc over the penguins' flight line and
/// dives back in at its target column; a fish that gets there uncaught vanishes.
/// </summary>
public class Fish : MonoBehaviour {

    // Columns step left from near the penguins' start toward the left edge of the screen.
    public static float COLUMN_START_X = 280.0f;
    public static float COLUMN_GAP = 80.0f;

    public bool isCollision;

    private int m_type;
    private float m_startX;
    private float m_vx;
    private float m_vy;
    private float m_gravity;
    private float m_destTime;
    private float m_time;
    private bool m_bJump;

    public void SetData(int type, int start, int target, int height, float gravity) {
        m_type = type;
        m_gravity = gravity;
        m_startX = COLUMN_START_X - start * COLUMN_GAP;

        // Rising to the peak takes v/g and falling back as long, with v = sqrt(2gh).
        m_vy = Mathf.Sqrt(2 * gravity * height);
        m_destTime = 2 * m_vy / gravity;
        m_vx = (COLUMN_START_X - target * COLUMN_GAP - m_startX) / m_destTime;

        transform.localPosition = new Vector3(m_startX, GameData.START_JUMP_Y, GameData.LAYER_FISH);
    }

    public float GetDestTime() {
        return m_destTime;
    }

    public void Jump() {
        m_time = 0;
        m_bJump = true;
    }

    /// <summary>
    /// Ends the flight; a caught fish rides with its penguin from here.
    /// </summary>
    public void Stop() {
        m_bJump = false;
    }

    void Update() {
        if (!m_bJump) {
            return;
        }

        m_time += Time.deltaTime;
        if (m_time >= m_destTime) {
            m_bJump = false;
            GameData.GAME_VIEW.destroyFish(this);
            return;
        }

        float y = GameData.START_JUMP_Y + m_vy * m_time - m_gravity * m_time * m_time / 2;
        transform.localPosition = new Vector3(m_startX + m_vx * m_time, y, GameData.LAYER_FISH);
    }
}
