using System;
using UnityEngine;

/// <summary>
/// The screens that the camera scrolls between; also the keys of GameData.GameScrollDataList.
/// </summary>
public class GameScrollType
{
    public static int GAME = 0;
    public static int MAIN = 1;
    public static int SHOP = 2;
}

/// <summary>
/// One scroll target: where the camera stands for a screen, and what runs when it arrives there.
/// </summary>
public class GameScrollData
{
    public int Type;
    public Vector3 CameraPosition;

    private Action m_callback;

    public GameScrollData(int type, Vector3 cameraPosition, Action callback)
    {
        Type = type;
        CameraPosition = cameraPosition;
        m_callback = callback;
    }

    public void Complete()
    {
        if (m_callback != null)
            m_callback();
    }
}
