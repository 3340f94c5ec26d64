using UnityEngine;
using Xunit;

public class ServiceTests : SceneTest
{
    [Fact]
    public void AdBannerShowsOnTheMainScreenAndItsClickOpensTheLinkAndIsCounted()
    {
        Wait(3);
        Assert.True(View.ADPanel.activeSelf);
        Texture texture = View.ADPanel.transform.FindChild("texture").GetComponent<UITexture>().material.GetTexture("_MainTex");
        // The banner texture is BANNER_WIDTH wide and the click button is scaled to the banner
        // size, so the click area matches the image.
        Assert.Equal(AdService.BANNER_WIDTH, texture.width);
        Assert.Equal(new Vector3(AdService.BANNER_WIDTH, AdService.BANNER_HEIGHT, 1).ToString(), View.ADPanel.transform.FindChild("button").localScale.ToString());
        Assert.InRange(View.ADPanel.transform.position.y, 32, 34);

        string printed = Printed(() => Tap("GameView", "OnADLink"));

        Assert.Contains("OpenURL: market://details?id=example.sponsor", printed);
        Assert.Equal(1, Scene.Ads.Clicks);
    }

    [Fact]
    public void AdServerErrorShowsNoBanner()
    {
        // Registered before the three-second wait, a null response for AD_HOST makes the banner
        // request fail, so the panel stays hidden.
        WWW.RegisterService(Scene.AD_HOST, url => null);
        Wait(3);

        Assert.False(View.ADPanel.activeSelf);
    }

    [Fact]
    public void SignInShowsMyInfoAndALaterStartSignsInByItself()
    {
        Wait(3);
        // Before sign-in, OnShowLeaderboard prints nothing.
        Assert.Equal(string.Empty, Printed(() => Tap("GameView", "OnShowLeaderboard")));

        Tap("GameView", "OnSignIn");
        Assert.True(Data.IsSign);
        Assert.False(View.MySignIn.activeSelf);
        Assert.True(View.MyInfo.activeSelf);
        Assert.Equal("Player", View.MyInfo.transform.FindChild("name").GetComponent<UILabel>().text);
        Assert.Contains("Leaderboard", Printed(() => Tap("GameView", "OnShowLeaderboard")));

        // After Restart, sign-in is not immediate: IsSign is false after one second and true after
        // three, without OnSignIn.
        Restart();
        Wait(1);
        Assert.False(Data.IsSign);
        Wait(2);
        Assert.True(Data.IsSign);
        Assert.True(View.MyInfo.activeSelf);
    }

    [Fact]
    public void ResultPopupSubmitsTheScore()
    {
        Wait(3);
        Tap("GameView", "OnSignIn");
        StartFirstWave();
        Data.CurrentWaveScore = 420;
        Key(KeyCode.Alpha7);
        Assert.True(WaitFor(() => View.Popup_Result.activeSelf, 2));

        // The score set before key 7 is submitted once when the result popup appears. The
        // leaderboard then lists it after the player name.
        Assert.Equal(new long[] { 420 }, Scene.Activity.Scores);
        Assert.Contains("Player  420", Printed(() => Tap("GameView", "OnShowLeaderboard")));
    }
}
