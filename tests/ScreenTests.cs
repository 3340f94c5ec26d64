/*
 * Checks the camera moves between the game, main and shop screens and what each arrival handler
 * does. Tests wait three seconds of scene time before the first tap, then four seconds after each
 * move for the scroll to finish. The camera's x tells which screen is shown: about 0 for the game,
 * 798 for main and 1595 for the shop. The second test follows an item chosen before the first wave
 * through the tutorial to the second wave.
 */
using UnityEngine;
using Xunit;

public class ScreenTests : SceneTest
{
    [Fact]
    public void CameraScrollsToEachScreenAndRunsItsArrivalHandler()
    {
        Wait(3);
        Tap("GameView", "OnMoveShop");
        // GoShop_Click shows as soon as OnMoveShop is tapped, before the scroll ends. At the shop
        // the ad panel sits near y 355.
        Assert.True(View.GoShop_Click.gameObject.activeSelf);
        Wait(4);
        Assert.InRange(GameData.GAME_CAMERA.transform.position.x, 1595, 1596);
        Assert.InRange(View.ADPanel.transform.position.y, 354, 356);

        Tap("GameView", "OnMoveMain");
        Wait(4);
        Assert.InRange(GameData.GAME_CAMERA.transform.position.x, 797, 799);
        // OnMoveCompleteMain brings the ad banner back down.
        Assert.InRange(View.ADPanel.transform.position.y, 32, 34);

        Tap("GameView", "OnMoveGame");
        Wait(4);
        Assert.InRange(GameData.GAME_CAMERA.transform.position.x, 0, 1);
        // OnMoveCompleteGame starts the game with the first wave's popup.
        Assert.True(Data.isPlaying);
        Assert.True(View.Popup_NextWave.activeSelf);
        // The first wave reads "01". button_start shows here, while button_next appears only after
        // a cleared wave.
        Assert.Equal("01", View.Popup_NextWave.transform.FindChild("wave_count").GetComponent<tk2dTextMesh>().text);
        Assert.True(View.Popup_NextWave.transform.FindChild("button_start").gameObject.activeSelf);
        Assert.Equal(2f, View.GoStart.ClipFps);
    }

    [Fact]
    public void ChosenItemIsSpentWhenTheWaveStartsAndTheTutorialShowsOnce()
    {
        Wait(3);
        Data.UserPointItemCount = 1;
        Tap("GameView", "OnMoveGame");
        Wait(4);

        // Choosing the pack item after the point item leaves usePackItem false. item0's count
        // already reads 0, while UserPointItemCount stays 1 until the wave truly begins.
        Tap("GameView", "OnUsePointItem");
        Tap("GameView", "OnUsePackItem");
        Transform item0 = View.Popup_NextWave.transform.FindChild("item0");
        Assert.Equal("0", item0.FindChild("count").GetComponent<tk2dTextMesh>().text);
        Assert.True(item0.FindChild("check").gameObject.activeSelf);
        Assert.False(Data.usePackItem);

        Tap("GameView", "OnNextWave");
        Wait(1);
        // On the first OnNextWave the tutorial opens and the wave waits, so isWave is false and
        // the item is not yet spent.
        Assert.True(View.Tutorial.activeSelf);
        Assert.False(Data.isWave);
        Assert.Equal(1, Data.UserPointItemCount);

        Tap("GameView", "OnCloseTutorial");
        Wait(1);
        Assert.False(View.Tutorial.activeSelf);
        Assert.True(Data.isWave);
        Assert.Equal(0, Data.UserPointItemCount);
        // Closing the tutorial starts the wave, takes the item from UserPointItemCount and shows
        // its icon at ITEM_POINT.
        Assert.True(View.Item_Icons[GameData.ITEM_POINT].activeSelf);

        ClearWave();
        Assert.True(View.Popup_NextWave.transform.FindChild("button_next").gameObject.activeSelf);
        // The second OnNextWave skips the tutorial, so it shows only once. CurrentWave 1 here is
        // the second wave.
        Tap("GameView", "OnNextWave");
        Wait(1);
        Assert.False(View.Tutorial.activeSelf);
        Assert.True(Data.isWave);
        Assert.Equal(1, Data.CurrentWave);
    }
}
