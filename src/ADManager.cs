using System;
using System.Collections;
using LitJson;
using UnityEngine;

/// <summary>
/// One loaded ad: its picture and size.
/// </summary>
public class ADInfo
{
    public int Width;
    public int Height;
    public Texture2D Texture;
}

/// <summary>
/// Loads the ad list and the first ad's picture from the ad server and hands them to a listener;
/// reports clicks back. When a request fails, no ad is shown.
/// </summary>
public class ADManager : BaseSingleton<ADManager>
{
    private string m_clickUrl = string.Empty;
    private string m_currentId = string.Empty;
    private string m_currentLink = string.Empty;
    private Action<ADInfo> m_listener;

    public void Setup(string infoUrl, string clickUrl, Action<ADInfo> listener)
    {
        m_clickUrl = clickUrl;
        m_listener = listener;
        StartCoroutine(loadAD(infoUrl));
    }

    public string GetCurrentLink()
    {
        return m_currentLink;
    }

    public void OnClickListener()
    {
        StartCoroutine(request(m_clickUrl + "?id=" + m_currentId));
    }

    private IEnumerator loadAD(string infoUrl)
    {
        WWW info = new WWW(infoUrl);
        yield return info;
        if (hasError(info))
            yield break;

        // {"list":[{"id":..,"link":"..","image":".."}, ...]}
        JsonData data = JsonMapper.ToObject(info.text);
        if (!JsonHelper.JsonDataContainKey(data, "list") || data["list"].Count <= 0)
            yield break;
        JsonData ad = data["list"][0];
        if (!JsonHelper.JsonDataContainKey(ad, "image") || !JsonHelper.JsonDataContainKey(ad, "link"))
            yield break;

        WWW image = new WWW(ad["image"].ToString());
        yield return image;
        if (hasError(image))
            yield break;

        m_currentId = JsonHelper.JsonDataContainKey(ad, "id") ? ad["id"].ToString() : string.Empty;
        m_currentLink = ad["link"].ToString();

        ADInfo adInfo = new ADInfo();
        adInfo.Texture = image.texture;
        adInfo.Width = adInfo.Texture.width;
        adInfo.Height = adInfo.Texture.height;
        m_listener(adInfo);
    }

    private IEnumerator request(string url)
    {
        WWW www = new WWW(url);
        yield return www;
        hasError(www);
    }

    /// <summary>
    /// Whether the request failed; a failure is logged with its URL.
    /// </summary>
    private static bool hasError(WWW www)
    {
        if (string.IsNullOrEmpty(www.error))
            return false;
        Debug.Log("ADManager// " + www.error + " : " + www.url);
        return true;
    }
}
