/*
 * Checks what the scene sets up on a first start and what survives a restart.
 */
using UnityEngine;
using Xunit;

public class StartupTests : SceneTest
{
    [Fact]
    public void FirstStartLoadsTablesGivesCoinsAndShowsTheMainScreen()
    {
        Wait(0.1f);

        Assert.True(TableHelper.GetTablelistCount(typeof(WaveTableData)) > 0);
        // A first start grants 3000 coins, plays the main music and shows the sign-in panel
        // instead of the next-wave popup.
        Assert.Equal(3000, Data.UserCoin);
        Assert.Equal("3000", GameData.SHOP_VIEW.MyCoin.text);
        Assert.True(SoundManager.Instance.Playing(GameSound.MAIN_BGM));
        Assert.Equal(798, GameData.GAME_CAMERA.transform.position.x);
        Assert.False(View.Popup_NextWave.activeSelf);
        Assert.True(View.MySignIn.activeSelf);
    }

    [Fact]
    public void LaterStartKeepsSavedCoinsAndItems()
    {
        Wait(0.1f);
        Data.UserCoin = 120;
        Data.UserTimeItemCount = 2;

        // Coins and item counts set before the restart must come back, and the time item's count
        // must be shown again in its slot.
        Restart();
        Wait(0.1f);

        Assert.Equal(120, Data.UserCoin);
        Assert.Equal("2", GameData.SHOP_VIEW.ItemList[GameData.ITEM_TIME].transform.FindChild("count").GetComponent<tk2dTextMesh>().text);
    }
}
