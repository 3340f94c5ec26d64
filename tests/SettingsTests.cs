/*
 * Covers the sound switch kept across Restart, the exit popup opened by Escape or by the app going
 * to the background, and debug keys 6 and 4. The pause tests read Time.timeScale and
 * CurrentWaveElapsedTime to tell whether play is frozen. They read Application.quitRequested to
 * tell whether a quit was asked for.
 */
using UnityEngine;
using Xunit;

public class SettingsTests : SceneTest
{
    [Fact]
    public void SoundOffAndOnIsKeptAfterARestart()
    {
        Wait(1);
        Tap("GameView", "OffSound");
        Assert.False(SoundManager.Instance.Playing(GameSound.MAIN_BGM));
        Assert.True(View.Btn_OffSound.activeSelf);
        // With sound off, other sounds such as the warning from OnInfoPointItem stay silent too,
        // not only the music.
        Tap("ShopView", "OnInfoPointItem");
        Assert.False(SoundManager.Instance.Playing(GameSound.WARNING));

        Restart();
        Wait(1);
        Assert.False(SoundManager.Instance.Playing(GameSound.MAIN_BGM));
        // The off state survives Restart, so the on button stays hidden.
        Assert.False(View.Btn_OnSound.activeSelf);

        Tap("GameView", "OnSound");
        Assert.True(SoundManager.Instance.Playing(GameSound.MAIN_BGM));
        Assert.True(View.Btn_OnSound.activeSelf);
        Restart();
        Wait(1);
        Assert.True(SoundManager.Instance.Playing(GameSound.MAIN_BGM));
    }

    [Fact]
    public void EscapeOpensTheExitPopupAndNoResumes()
    {
        StartFirstWave();
        Key(KeyCode.Escape);
        Assert.True(View.Popup_Exit.activeSelf);
        Assert.Equal(0, Time.timeScale);
        // A timeScale of 0 freezes the wave clock, so elapsed time must not change over a
        // one-second wait.
        float elapsed = Data.CurrentWaveElapsedTime;
        Wait(1);
        Assert.Equal(elapsed, Data.CurrentWaveElapsedTime);

        Tap("GameView", "OnExitNO");
        Assert.False(View.Popup_Exit.activeSelf);
        Assert.Equal(1, Time.timeScale);
        Wait(1);
        Assert.True(Data.CurrentWaveElapsedTime > elapsed);
        Assert.False(Application.quitRequested);
    }

    [Fact]
    public void GoingToTheBackgroundDuringPlayOpensTheExitPopupAndOkQuits()
    {
        StartFirstWave();
        EngineLoop.Broadcast("OnApplicationPause", true);
        Assert.True(View.Popup_Exit.activeSelf);
        // Coming back from the background leaves the popup open, so only a button closes it.
        EngineLoop.Broadcast("OnApplicationPause", false);
        Assert.True(View.Popup_Exit.activeSelf);

        Tap("GameView", "OnExitOK");
        Assert.True(Application.quitRequested);
    }

    [Fact]
    public void DebugKeysSixAndFourShowTheBonusAndThrowInk()
    {
        StartFirstWave();
        Key(KeyCode.Alpha6);
        Assert.True(View.ClearBonus.gameObject.activeSelf);
        Key(KeyCode.Alpha4);
        // Key 4 throws ink, which appears as one entry in CurrentWaveEffectList within half a
        // second.
        Assert.True(WaitFor(() => Data.CurrentWaveEffectList.Count == 1, 0.5f));

        // The clear bonus from key 6 is hidden again within 1.7 seconds.
        Wait(1.7f);
        Assert.False(View.ClearBonus.gameObject.activeSelf);
        // Below wave 5 the ink holds INK_MIN_TIME, then fades out in under a second.
        Assert.True(WaitFor(() => Data.CurrentWaveEffectList.Count == 0, Define.INK_MIN_TIME + 1));
    }
}
