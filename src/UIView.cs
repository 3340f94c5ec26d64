/*
 * Updates the in-game HUD from the GameData singleton: wave number, goal and current score, coins,
 * remaining time, a danger gauge and an FPS counter. Update drives the gauge and FPS every frame,
 * while UpdateAll, UpdatePoint and UpdateTime refresh text when called. The listener methods reset
 * the timer animation at game over and on each new wave.
 */
using UnityEngine;

public class UIView : MonoBehaviour {

    public UILabel WaveCount;

    public UILabel Fps;

    public tk2dTextMesh GoalPoint;
    public tk2dTextMesh CurrentPoint;

    public tk2dTextMesh LimitTime_Minute;
    public tk2dTextMesh LimitTime_Second;

    public tk2dTextMesh CurrentCoin;

    public tk2dSpriteAnimator Time_Animation;

    public tk2dSpriteAnimator DangerGauge_Animation;

    public GameObject DangerGauge_Bar;
    /// <summary>
    /// Gauge bar x offset per danger point.
    /// </summary>
    private float m_dangerGaugeGap = 20;

    int fps = 0;
    int lastFPS = 0;

    private float fpsStartTime;

    float lastPlayTimeCountSound;

    void Update()
    {
        // At ten or more danger points the gauge animation plays instead of the bar moving.
        if (BaseSingleton<GameData>.Instance.CurrentWaveDangerCount >= 10)
        {
            if (DangerGauge_Animation.Playing == false)
            {
                DangerGauge_Animation.gameObject.SetActive(true);
                DangerGauge_Animation.Play();
            }
        }
        else
        {
            // The bar eases toward count*20, e.g. 3 points target x 60, and each frame covers
            // 10*deltaTime of the remaining gap.
            float x = (int)BaseSingleton<GameData>.Instance.CurrentWaveDangerCount * m_dangerGaugeGap - DangerGauge_Bar.transform.localPosition.x;
            float gap = x * Time.deltaTime * 10;

            DangerGauge_Bar.transform.localPosition = new Vector3(DangerGauge_Bar.transform.localPosition.x + gap, DangerGauge_Bar.transform.localPosition.y, DangerGauge_Bar.transform.localPosition.z);

            if (DangerGauge_Animation.Playing == true)
            {
                DangerGauge_Animation.gameObject.SetActive(false);
                DangerGauge_Animation.Stop();

                // When danger falls below ten again, the animation is hidden and the bar restarts
                // from 0.
                DangerGauge_Bar.transform.localPosition = new Vector3(0, DangerGauge_Bar.transform.localPosition.y, DangerGauge_Bar.transform.localPosition.z);
            }
        }

        // Frames are counted in one-second windows; the label shows the previous window's count,
        // and the frame that closes a window is added to it.
        if (Time.timeSinceLevelLoad - fpsStartTime <= 1)
        {
            fps++;
            Fps.text = "FPS : " + lastFPS;
        }
        else
        {
            lastFPS = fps + 1;
            fpsStartTime = Time.timeSinceLevelLoad;
            fps = 0;
        }
    }

    public void UpdateAll()
    {
        WaveCount.text = "WAVE : " + BaseSingleton<GameData>.Instance.CurrentWave;
        
        UpdatePoint();
        UpdateTime();
    }

    public void UpdatePoint()
    {
        GoalPoint.text = GameData.GetWaveClearPoint(BaseSingleton<GameData>.Instance.CurrentWave).ToString();
        CurrentPoint.text = BaseSingleton<GameData>.Instance.CurrentWaveScore.ToString();
        CurrentCoin.text = BaseSingleton<GameData>.Instance.CurrentWaveCoin.ToString();
    }

    public void UpdateTime()
    {
        // Shown time is the limit minus the elapsed time, e.g. 90 minus 15 shows 01:15.
        float currentTime = BaseSingleton<GameData>.Instance.CurrentWaveLimitTime - BaseSingleton<GameData>.Instance.CurrentWaveElapsedTime;

        LimitTime_Minute.text = getZeroNum((int)(currentTime / 60));
        LimitTime_Second.text = getZeroNum((int)(currentTime % 60));

        if (currentTime <= Define.WAVE_LIMIT_TIME_COUNT && BaseSingleton<GameData>.Instance.isPlaying)
        {
            // Beeps once per whole second: after a beep at 9.7 seconds left the mark becomes 9, so
            // the next beep waits until 9.0.
            if (lastPlayTimeCountSound >= currentTime)
            {
                SoundManager.Instance.Play(GameSound.TIME_COUNT);

                lastPlayTimeCountSound = (int)currentTime;
            }

            if (Time_Animation.IsPlaying("newClip") == false)
            {
                Time_Animation.Play();
            }
        }
    }

    public void GameStartListener()
    {
        
    }

    public void GameOverListener()
    {
        Time_Animation.Stop();
        Time_Animation.SetFrame(0);
    }

    public void NextWaveListener()
    {
        Time_Animation.Stop();
        Time_Animation.SetFrame(0);

        // Resetting the mark to the full limit lets the first countdown beep fire in the next
        // wave.
        lastPlayTimeCountSound = Define.WAVE_LIMIT_TIME;
    }

    string getZeroNum(int num)
    {
        // Pads single digits to two, e.g. 5 shows 05 and 12 stays 12.
        if (num > 9)
            return num + "";

        return "0" + num;
    }
}
