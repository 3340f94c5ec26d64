/*
 * Drives the scene through its game-over paths and checks what the player sees after each one.
 * Each test starts the first wave through the SceneTest helpers. It then ends play in one of three
 * ways: the clock runs out, debug key 7 or 8 is pressed, or a Fish3 is swiped after the danger
 * count is raised. Assertions then read View, Data and SoundManager state after Wait and WaitFor
 * have run scene frames.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class GameOverTests : SceneTest
{
    [Fact]
    public void TimeRunsOutShowsTheResultCreditsCoinsAndReturnsToMain()
    {
        StartFirstWave();
        // The wave results are set directly after the wave starts. The result popup must then show
        // them as text: 340 as score, 30 coins and 2 for GetFishCount_1 in result_fish_1.
        Data.CurrentWaveScore = 340;
        Data.CurrentWaveCoin = 30;
        Data.GetFishCount_1 = 2;

        // Waits up to 91 seconds of scene time for the wave clock to end play. WaitFor returns
        // false on timeout, which fails the assertion.
        Assert.True(WaitFor(() => !Data.isPlaying, 91));
        Assert.True(View.Gameover_time.gameObject.activeSelf);
        Assert.True(WaitFor(() => View.Popup_Result.activeSelf, 2));

        Transform result = View.Popup_Result.transform;
        Assert.Equal("340", result.FindChild("result_score").GetComponent<tk2dTextMesh>().text);
        Assert.Equal("30", result.FindChild("result_coin").GetComponent<tk2dTextMesh>().text);
        Assert.Equal("2", result.FindChild("result_fish_1").GetComponent<tk2dTextMesh>().text);
        // A time-out game over shows the popup's shadow and keeps the octopus end effect hidden,
        // while the octopus test asserts the reverse.
        Assert.True(result.FindChild("shadow").gameObject.activeSelf);
        Assert.False(result.FindChild("Effect_Octopus_End").gameObject.activeSelf);
        // Coins are credited when the popup appears, before OnResult is tapped, so 3030 already
        // includes the wave's 30.
        Assert.Equal(3030, Data.UserCoin);

        // The result's shadow fades in before the button is pressed.
        Wait(1);
        Tap("GameView", "OnResult");
        Wait(4);
        Assert.False(View.Popup_Result.activeSelf);
        Assert.False(View.Gameover_time.gameObject.activeSelf);
        // ScreenTests shows that OnMoveMain leaves the camera at an x between 797 and 799, so
        // OnResult returns to the main screen. The shop's coin label is refreshed and TotalScore
        // is reset.
        Assert.InRange(GameData.GAME_CAMERA.transform.position.x, 797, 799);
        Assert.Equal("3030", GameData.SHOP_VIEW.MyCoin.text);
        Assert.Equal(0, Data.TotalScore);
        Assert.True(SoundManager.Instance.Playing(GameSound.MAIN_BGM));
    }

    [Fact]
    public void OctopusGameOverShowsTheOctopusEffect()
    {
        StartFirstWave();
        // Key 8 ends play at once, so isPlaying is false on the next line without any wait.
        Key(KeyCode.Alpha8);

        Assert.False(Data.isPlaying);
        Assert.True(View.Gameover_octopus.gameObject.activeSelf);
        Assert.True(WaitFor(() => View.Popup_Result.activeSelf, 2));
        Assert.False(View.Popup_Result.transform.FindChild("shadow").gameObject.activeSelf);
        Assert.True(View.Effect_Octopus_End.gameObject.activeSelf);
        Assert.True(View.Effect_Octopus_End.Playing);

        Tap("GameView", "OnResult");
        Wait(1);
        Assert.False(View.Popup_Result.activeSelf);
        Assert.False(View.Gameover_octopus.gameObject.activeSelf);
    }

    [Fact]
    public void DebugKeySevenEndsTheGameByTime()
    {
        StartFirstWave();
        Key(KeyCode.Alpha7);

        Assert.False(Data.isPlaying);
        Assert.True(View.Gameover_time.gameObject.activeSelf);
        Assert.True(SoundManager.Instance.Playing(GameSound.TIME_END));
    }

    [Fact]
    public void TenthOctopusHitEndsTheGame()
    {
        StartFirstWave();
        ClearWave();
        Tap("GameView", "OnNextWave");
        Wait(1);
        // The count is raised only after OnNextWave and a one-second wait, so the hit below is
        // counted in the running second wave.
        Data.CurrentWaveDangerCount = 10;

        // Waits up to 15 seconds for a Fish3 above y 0 so the swipe has a target. The hit must
        // then end play within one second and start the danger gauge animation.
        Assert.True(WaitFor(() => Find<Fish>().Any(f => f.tag == "Fish3" && f.transform.position.y > 0), 15));
        Program.Swipe();

        Assert.True(WaitFor(() => !Data.isPlaying, 1));
        Assert.True(View.Gameover_octopus.gameObject.activeSelf);
        Assert.True(GameData.UI_VIEW.DangerGauge_Animation.Playing);
    }
}
