/*
 * Drives the game from standard input. Main builds the scene and runs one frame, then reads
 * commands line by line, echoes each and hands its words to Run. Run turns a command into stub
 * input (a message to an object, a key press, a pause broadcast, a mouse drag) and advances the
 * engine by FRAME seconds at a time, or prints what the screen holds. The loop ends when input
 * runs out or the game calls Application.Quit.
 */
using System;
using System.Globalization;
using System.Linq;
using UnityEngine;

/// <summary>
/// The start: builds the scene, then runs frames of 1/60 s and turns each typed line into the
/// player's input, until the input ends or the game quits.
/// </summary>
public static class Program
{
    /// <summary>
    /// One step of about 0.0167 s used for every Frame call, so a wait is always a whole number of
    /// frames.
    /// </summary>
    const float FRAME = 1.0f / 60;

    public static void Main()
    {
        Scene.Build();
        // This first frame runs Start on every behaviour before any command reads or pokes the
        // scene.
        EngineLoop.Frame(FRAME);

        string line;
        while (!Application.quitRequested && (line = Console.ReadLine()) != null)
        {
            line = line.Trim();
            // Blank lines and lines starting with # are skipped before the echo, so they leave no
            // trace in the output.
            if (line.Length == 0 || line.StartsWith("#"))
                continue;
            Console.WriteLine("> " + line);
            Run(line.Split(' ', StringSplitOptions.RemoveEmptyEntries));
        }
    }

    static void Run(string[] words)
    {
        switch (words[0])
        {
            case "wait":
                // The invariant culture reads "0.5" the same in any locale. "wait 1" gives 1 /
                // (1/60) = 60 frames; "wait 0.02" gives 1.2, rounded to 1.
                int frames = (int)Math.Round(float.Parse(words[1], CultureInfo.InvariantCulture) / FRAME);
                for (int i = 0; i < frames && !Application.quitRequested; i++)
                    EngineLoop.Frame(FRAME);
                break;
            case "tap":
                GameObject target = GameObject.Find(words[1]);
                // GameObject.Find sees only objects active in the hierarchy, so a button under a
                // hidden popup is reported as missing.
                if (target == null)
                {
                    Console.WriteLine("No active object " + words[1]);
                    return;
                }
                target.SendMessage(words[2]);
                EngineLoop.Frame(FRAME);
                break;
            case "key":
                // "key 9" is the same as "key Alpha9".
                string name = words[1].Length == 1 && char.IsDigit(words[1][0]) ? "Alpha" + words[1] : words[1];
                Input.SetKeyDown(Enum.Parse<KeyCode>(name, true));
                EngineLoop.Frame(FRAME);
                break;
            case "swipe":
                Swipe();
                break;
            case "pause":
                // Any word other than "on" sends false, which is the resume case.
                EngineLoop.Broadcast("OnApplicationPause", words[1] == "on");
                EngineLoop.Frame(FRAME);
                break;
            case "screen":
                PrintScreen();
                break;
            default:
                Console.WriteLine("Commands: wait SECONDS, tap OBJECT METHOD, key KEYCODE, swipe, pause on|off, screen");
                break;
        }
    }

    /// <summary>
    /// Presses right of centre, drags 100 units left (past the 50 that launches) and releases.
    /// </summary>
    public static void Swipe()
    {
        // x 600 is 200 right of the 400 centre of the camera's 800-wide view. Each step gets its
        // own frame because Input clears the button flags at every frame's end: press, move with
        // the button held, then release.
        Input.mousePosition = new Vector3(600, 240, 0);
        Input.SetMouseButtonDown();
        EngineLoop.Frame(FRAME);
        Input.mousePosition = new Vector3(500, 240, 0);
        EngineLoop.Frame(FRAME);
        Input.SetMouseButtonUp();
        EngineLoop.Frame(FRAME);
    }

    static void PrintScreen()
    {
        // The screens stand 798 apart in Scene, so this x shows which screen is in view.
        Console.WriteLine("camera x: " + GameData.GAME_CAMERA.transform.position.x);
        foreach (tk2dTextMesh text in UnityEngine.Object.FindObjectsOfType(typeof(tk2dTextMesh)).Cast<tk2dTextMesh>())
            Console.WriteLine("text " + PathOf(text.transform) + ": " + text.text);
        foreach (UILabel label in UnityEngine.Object.FindObjectsOfType(typeof(UILabel)).Cast<UILabel>())
            Console.WriteLine("label " + PathOf(label.transform) + ": " + label.text);
        foreach (tk2dBaseSprite sprite in UnityEngine.Object.FindObjectsOfType(typeof(tk2dBaseSprite)).Cast<tk2dBaseSprite>().Where(s => s.spriteName != null))
            Console.WriteLine("sprite " + PathOf(sprite.transform) + ": " + sprite.spriteName);
        foreach (UITexture picture in UnityEngine.Object.FindObjectsOfType(typeof(UITexture)).Cast<UITexture>())
        {
            // A picture whose material has no _MainTex yet (such as an ad texture not loaded) is
            // left out.
            Texture texture = picture.material.GetTexture("_MainTex");
            if (texture != null)
                Console.WriteLine("picture " + PathOf(picture.transform) + ": " + texture.width + "x" + texture.height + " at y " + picture.transform.position.y);
        }
        foreach (AudioSource source in UnityEngine.Object.FindObjectsOfType(typeof(AudioSource)).Cast<AudioSource>().Where(s => s.isPlaying))
            Console.WriteLine("sound: " + source.name);
    }

    /// <summary>
    /// Walks up to the root, giving paths such as "GameView/Popup_Result/result_score".
    /// </summary>
    static string PathOf(Transform t)
    {
        return t.parent == null ? t.name : PathOf(t.parent) + "/" + t.name;
    }
}
