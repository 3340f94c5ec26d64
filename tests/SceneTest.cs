using System;
using System.Collections;
using System.IO;
using System.Reflection;
using UnityEngine;
using Xunit;

// The engine stand-in is one static scene, so tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Each test gets the player's scene anew with empty preferences; its first frame (GameView.Start)
/// runs on the first Wait.
/// </summary>
public abstract class SceneTest
{
    protected static GameData Data { get { return BaseSingleton<GameData>.Instance; } }
    protected static GameView View { get { return GameData.GAME_VIEW; } }

    protected SceneTest()
    {
        PlayerPrefs.filePath = Path.Combine(Path.GetTempPath(), "game-tests", "playerprefs.txt");
        PlayerPrefs.DeleteAll();
        Restart();
    }

    /// <summary>A new start of the game over the saved preferences.</summary>
    protected static void Restart()
    {
        EngineLoop.Clear();
        PlayerPrefs.Reload();
        // The sound table is static, and its sources went with the old scene.
        ((IDictionary)typeof(SoundManager).GetField("m_AudioSource", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null)).Clear();
        UnityEngine.Random.InitState(7);
        Scene.Build();
    }

    protected static void Wait(float seconds)
    {
        for (int i = 0; i < Math.Round(seconds * 60); i++)
            EngineLoop.Frame();
    }

    protected static bool WaitFor(Func<bool> condition, float maxSeconds)
    {
        for (int i = 0; i < maxSeconds * 60 && !condition(); i++)
            EngineLoop.Frame();
        return condition();
    }

    protected static void Tap(string objectName, string method)
    {
        GameObject.Find(objectName).SendMessage(method);
        EngineLoop.Frame();
    }

    protected static void Key(KeyCode key)
    {
        Input.SetKeyDown(key);
        EngineLoop.Frame();
    }

    /// <summary>Main screen to the first wave in play, through the start popup and the tutorial.</summary>
    protected static void StartFirstWave()
    {
        Wait(3);
        Tap("GameView", "OnMoveGame");
        Wait(4);
        Tap("GameView", "OnNextWave");
        Wait(1);
        Tap("GameView", "OnCloseTutorial");
    }

    /// <summary>
    /// Key 9 clears the wave; the next-wave popup opens once its sub-wave ends. The wait after
    /// lets the popup's shadow finish fading in, since a tap during that fade leaves it stuck.
    /// </summary>
    protected static void ClearWave()
    {
        Key(KeyCode.Alpha9);
        Assert.True(WaitFor(() => GameData.GAME_VIEW.Popup_NextWave.activeSelf, 10));
        Wait(1);
    }

    protected static T[] Find<T>() where T : Component
    {
        return Array.ConvertAll(UnityEngine.Object.FindObjectsOfType(typeof(T)), o => (T)o);
    }

    /// <summary>Whatever the game prints while the action runs.</summary>
    protected static string Printed(Action action)
    {
        TextWriter console = Console.Out;
        StringWriter output = new StringWriter();
        Console.SetOut(output);
        try
        {
            action();
        }
        finally
        {
            Console.SetOut(console);
        }
        return output.ToString();
    }
}
