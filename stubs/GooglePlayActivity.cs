// Stand-in for the game's Android activity with Google Play games sign-in. No Google service is
// reached: signIn answers as the native side does, with messages to the GameView object
// (OnSignState, then SetMyInfo with the player's name, rank and best score); submitScore keeps the
// scores of a signed-in player; showLeaderboard prints them. The host registers it as
// UnityPlayer.currentActivity.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class GooglePlayActivity : AndroidJavaObject
{
    public string PlayerName = "Player";
    public List<long> Scores = new List<long>();

    private bool m_signedIn;

    public override void Call(string methodName, params object[] args)
    {
        switch (methodName)
        {
            case "signIn":
                m_signedIn = true;
                GameObject view = GameObject.Find("GameView");
                view.SendMessage("OnSignState", true);
                view.SendMessage("SetMyInfo", "{\"name\":\"" + PlayerName + "\",\"rank\":" + (Scores.Count > 0 ? 1 : 0) + ",\"score\":" + (Scores.Count > 0 ? Scores.Max() : 0) + "}");
                break;
            case "submitScore":
                if (m_signedIn)
                    Scores.Add(long.Parse((string)args[0]));
                break;
            case "showLeaderboard":
                Console.WriteLine("Leaderboard:");
                foreach (long score in Scores.OrderByDescending(s => s))
                    Console.WriteLine("  " + PlayerName + "  " + score);
                break;
            default:
                base.Call(methodName, args);
                break;
        }
    }
}
