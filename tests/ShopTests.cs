/*
 * Drives the shop screen with taps, waits and a debug key, then checks coins, item counts, the
 * message sprite and the warning sound. Each test starts from 3000 coins. Buying the point item
 * leaves 2000, so it costs 1000, and the time item then takes the remaining 2000.
 */
using UnityEngine;
using Xunit;

public class ShopTests : SceneTest
{
    /// <summary>
    /// Reads the text of the "count" child under the shop slot at that item index.
    /// </summary>
    static string ShopCount(int item)
    {
        return GameData.SHOP_VIEW.ItemList[item].transform.FindChild("count").GetComponent<tk2dTextMesh>().text;
    }

    [Fact]
    public void BuyingEachItemSpendsCoinsUntilTheyRunShort()
    {
        Wait(3);
        Tap("GameView", "OnMoveShop");
        Wait(4);

        Tap("ShopView", "OnBuyPointItem");
        Assert.Equal(1, Data.UserPointItemCount);
        Assert.Equal("1", ShopCount(GameData.ITEM_POINT));
        Assert.Equal("2000", GameData.SHOP_VIEW.MyCoin.text);

        // A purchase during the count's pop is ignored.
        Tap("ShopView", "OnBuyTimeItem");
        Assert.Equal(0, Data.UserTimeItemCount);
        // Waiting one second lets the pop end, so the next tap is counted.
        Wait(1);

        Tap("ShopView", "OnBuyTimeItem");
        Assert.Equal(1, Data.UserTimeItemCount);
        Assert.Equal(0, Data.UserCoin);
        Wait(1);

        // At 0 coins the pack purchase is refused with the no-coin sprite and the warning sound.
        // Raising the balance to 1500 coins then covers it.
        Tap("ShopView", "OnBuyPackItem");
        Assert.Equal(0, Data.UserPackItemCount);
        Assert.Equal("text_no_coin", GameData.SHOP_VIEW.Message.spriteName);
        Assert.True(SoundManager.Instance.Playing(GameSound.WARNING));

        Data.UserCoin = 1500;
        Tap("ShopView", "OnBuyPackItem");
        Assert.Equal(1, Data.UserPackItemCount);
        Assert.Equal("1", ShopCount(GameData.ITEM_PACK));
    }

    [Fact]
    public void DisablingTheShopDuringThePopLeavesItReadyToBuy()
    {
        Wait(3);
        Tap("GameView", "OnMoveShop");
        Wait(4);
        Tap("ShopView", "OnBuyPointItem");

        // Hiding the view in the middle of the pop must still leave the count at full scale and
        // let a second purchase through.
        GameData.SHOP_VIEW.gameObject.SetActive(false);
        Wait(0.1f);
        GameData.SHOP_VIEW.gameObject.SetActive(true);
        Assert.Equal(1, GameData.SHOP_VIEW.ItemList[GameData.ITEM_POINT].transform.FindChild("count").localScale.x);

        Tap("ShopView", "OnBuyPointItem");
        Assert.Equal(2, Data.UserPointItemCount);
    }

    [Fact]
    public void InfoMessageReturnsToTheDefaultAfterThreeSeconds()
    {
        Wait(1);
        Tap("ShopView", "OnInfoPackItem");
        Assert.Equal("text_icecream", GameData.SHOP_VIEW.Message.spriteName);
        Tap("ShopView", "OnInfoTimeItem");
        Assert.Equal("text_donut", GameData.SHOP_VIEW.Message.spriteName);
        Tap("ShopView", "OnInfoPointItem");
        Assert.Equal("text_lollipop", GameData.SHOP_VIEW.Message.spriteName);

        // The message goes back to the default three seconds after the last info tap. It is still
        // set at 2.9 s and back to the default at 3.1 s.
        Wait(2.9f);
        Assert.Equal("text_lollipop", GameData.SHOP_VIEW.Message.spriteName);
        Wait(0.2f);
        Assert.Equal("text_info", GameData.SHOP_VIEW.Message.spriteName);
    }

    [Fact]
    public void DebugKeyZeroAddsCoins()
    {
        Wait(1);
        Key(KeyCode.Alpha0);

        // Starting from 3000 coins, key 0 adds 100, and the coin label follows the new balance.
        Assert.Equal(3100, Data.UserCoin);
        Assert.Equal("3100", GameData.SHOP_VIEW.MyCoin.text);
    }
}
