/*
 * Fades out and removes a spawned ink effect. It starts at 0.8 alpha and waits a time that depends
 * on the wave, then lowers alpha each frame and destroys itself once transparent.
 */
using UnityEngine;

public class Ink : MonoBehaviour {

    private tk2dSprite m_sprite;

    private float m_time;
    private float m_limitTime;
    private float m_defaultAlpha = 0.8f; float m_alpha = 1f;

    // Use this for initialization
    void Awake() {
        m_sprite = GetComponent<tk2dSprite>();

        m_sprite.color = new Color(m_sprite.color.r, m_sprite.color.g, m_sprite.color.b, m_defaultAlpha);

        if(BaseSingleton<GameData>.Instance.CurrentWave < 5) {
            m_limitTime = Define.INK_MIN_TIME;
        } else {
            // From wave 5 the wait grows with the wave, e.g. wave 5 gives half of INK_MAX_TIME and
            // wave 10 the full value.
            m_limitTime = Define.INK_MAX_TIME * 0.1f * BaseSingleton<GameData>.Instance.CurrentWave;
        }
    }
	
	// Update is called once per frame
	void Update () {
        m_time += Time.deltaTime;
        
        if(m_time > m_limitTime) {
            m_alpha -= Time.deltaTime;

            // Alpha drops by one per second, so fading from 0.8 takes about 0.8 seconds.
            m_sprite.color -= new Color(0, 0, 0, Time.deltaTime);

            if (m_sprite.color.a <= 0) {
                destroy();
            }
        }
	}

    public void destroy() {
        if (BaseSingleton<GameData>.Instance.CurrentWaveEffectList.Contains(this.gameObject)) {
            BaseSingleton<GameData>.Instance.CurrentWaveEffectList.Remove(this.gameObject);
        }

        DestroyObject(this.gameObject);
    }
}
