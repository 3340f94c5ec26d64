/*
 * Runs the item shop screen: it shows owned counts, prices and coins, sells three items for coins,
 * and shows hint messages. Each buy handler checks the m_buying flag and the coin balance on the
 * GameData singleton, updates the counts, refreshes the labels and starts a pop animation on the
 * bought item's count. Update counts down the message timer and restores the default text when it
 * runs out.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class ShopView : MonoBehaviour {

    public List<GameObject> ItemList = new List<GameObject>();

    const float MESSAGE_HOLD_TIME = 3.0f;

    [HideInInspector]
    public int[] PriceList;

    public tk2dTextMesh MyCoin;
    public tk2dSprite Message;

    float m_messageRemainTime;

    bool m_buying;

    void Awake()
    {
        // PriceList, ItemList and the item_ preference keys are all indexed by the same position,
        // so their orders must agree with GameData.ITEM_POINT, ITEM_PACK and ITEM_TIME.
        PriceList = new int[] { Define.PRICE_POINT_ITEM, Define.PRICE_PACK_ITEM, Define.PRICE_TIME_ITEM };
    }

    /// <summary>
    /// Disabling the shop stops the pop coroutine, so its flag and the enlarged counts are reset
    /// here.
    /// </summary>
    void OnDisable()
    {
        m_buying = false;
        foreach (GameObject item in ItemList)
            item.transform.FindChild("count").localScale = new Vector3(1, 1, 1);
    }

    void Update()
    {
        if (m_messageRemainTime > 0.0f)
        {
            m_messageRemainTime -= Time.deltaTime;

            // OnInfoDefault rearms the timer, so the default text is set again every three seconds
            // while nothing else is shown.
            if (m_messageRemainTime <= 0.0f)
            {
                m_messageRemainTime = 0.0f;
                OnInfoDefault();
            }
        }
    }

    public void UpdateShopInfo()
    {
        // ItemList may hold at most three entries, one per price, or indexing PriceList fails.
        for (int i = 0; i < ItemList.Count; i++)
        {
            // Counts and the coin total come from the PlayerPrefs keys item_<index> and coin; a
            // missing key shows 0.
            ItemList[i].transform.FindChild("count").GetComponent<tk2dTextMesh>().text = PlayerPrefs.GetInt("item_" + i) + "";
            ItemList[i].transform.FindChild("price").GetComponent<tk2dTextMesh>().text = PriceList[i] + "";
        }

        MyCoin.text = PlayerPrefs.GetInt("coin") + "";
    }

    public void OnInfoPointItem()
    {
        SoundManager.Instance.Play(GameSound.WARNING);
        
        Message.SetSprite("text_lollipop");
        m_messageRemainTime = MESSAGE_HOLD_TIME;
    }

    public void OnInfoPackItem()
    {
        SoundManager.Instance.Play(GameSound.WARNING);
        
        Message.SetSprite("text_icecream");
        m_messageRemainTime = MESSAGE_HOLD_TIME;
    }

    public void OnInfoTimeItem()
    {
        SoundManager.Instance.Play(GameSound.WARNING);
        
        Message.SetSprite("text_donut");
        m_messageRemainTime = MESSAGE_HOLD_TIME;
    }

    public void OnInfoDefault()
    {
        Message.SetSprite("text_info");
        m_messageRemainTime = MESSAGE_HOLD_TIME;
    }

    public void OnInfoLackCoin()
    {
        Message.SetSprite("text_no_coin");
        m_messageRemainTime = MESSAGE_HOLD_TIME;
        
        SoundManager.Instance.Play(GameSound.WARNING);
    }

    public void OnBuyPointItem()
    {
        SoundManager.Instance.Play(GameSound.BUTTON_CLICK);
        
        // The click sound plays even when a running pop animation blocks this purchase.
        if(m_buying)
        {
            return;
        }

        int price = PriceList[GameData.ITEM_POINT];

        // Coins equal to the price are enough; otherwise nothing changes and the lack-of-coin
        // message shows.
        if(BaseSingleton<GameData>.Instance.UserCoin >= price)
        {
            BaseSingleton<GameData>.Instance.UserPointItemCount++;
            BaseSingleton<GameData>.Instance.UserCoin -= price;

            UpdateShopInfo();

            // The coroutine runs to its first yield at once, so m_buying is already true when this
            // call returns and further buys are blocked until the pop ends.
            StartCoroutine(onCompleteBuyItem(ItemList[GameData.ITEM_POINT].transform.FindChild("count").gameObject));
        }
        else
        {
            OnInfoLackCoin();
        }
    }

    public void OnBuyPackItem()
    {
        SoundManager.Instance.Play(GameSound.BUTTON_CLICK);
        
        if (m_buying)
        {
            return;
        }

        int price = PriceList[GameData.ITEM_PACK];

        if (BaseSingleton<GameData>.Instance.UserCoin >= price)
        {
            BaseSingleton<GameData>.Instance.UserPackItemCount++;
            BaseSingleton<GameData>.Instance.UserCoin -= price;

            UpdateShopInfo();

            StartCoroutine(onCompleteBuyItem(ItemList[GameData.ITEM_PACK].transform.FindChild("count").gameObject));
        }
        else
        {
            OnInfoLackCoin();
        }
    }

    public void OnBuyTimeItem()
    {
        SoundManager.Instance.Play(GameSound.BUTTON_CLICK);
        
        if (m_buying)
        {
            return;
        }

        int price = PriceList[GameData.ITEM_TIME];

        if (BaseSingleton<GameData>.Instance.UserCoin >= price)
        {
            BaseSingleton<GameData>.Instance.UserTimeItemCount++;
            BaseSingleton<GameData>.Instance.UserCoin -= price;

            UpdateShopInfo();

            StartCoroutine(onCompleteBuyItem(ItemList[GameData.ITEM_TIME].transform.FindChild("count").gameObject));
        }
        else
        {
            OnInfoLackCoin();
        }
    }

    IEnumerator onCompleteBuyItem(GameObject count)
    {
        m_buying = true;

        count.transform.localScale = new Vector3(1, 1, 1);
        Vector3 add = new Vector3(0.1f, 0.1f, 0.1f);
        Vector3 scale = count.transform.localScale;

        // Steps of 0.1 every 0.01 seconds grow the count to about double size in roughly ten
        // steps, then shrink it back the same way.
        while (count.transform.localScale.x < 2)
        {
            scale += add;
            count.transform.localScale = scale;

            yield return new WaitForSeconds(0.01f);
        }

        while (count.transform.localScale.x > 1)
        {
            scale -= add;
            count.transform.localScale = scale;

            yield return new WaitForSeconds(0.01f);
        }

        // Float steps may stop slightly off 1, so the scale is snapped back exactly.
        count.transform.localScale = new Vector3(1, 1, 1);

        m_buying = false;
    }
}
