using UnityEngine;

/// <summary>
/// Calls into the game's Android activity: Google Play sign-in, leaderboard and score submission.
/// The activity answers sign-in through GameView.OnSignState and SetMyInfo.
/// </summary>
public class AndroidNativeManager : BaseSingleton<AndroidNativeManager>
{
    private AndroidJavaObject m_activity;

    private AndroidJavaObject activity
    {
        get
        {
            if (m_activity == null)
            {
                using (AndroidJavaClass unityPlayer = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
                {
                    m_activity = unityPlayer.GetStatic<AndroidJavaObject>("currentActivity");
                }
            }
            return m_activity;
        }
    }

    public void OnSignIn()
    {
        activity.Call("signIn");
    }

    public void OnShowLeaderboard()
    {
        activity.Call("showLeaderboard");
    }

    public void OnSubmitScore(string score)
    {
        activity.Call("submitScore", score);
    }

    public void StartMarket(string link)
    {
        Application.OpenURL(link);
    }

    public void Quit()
    {
        Application.Quit();
    }
}
