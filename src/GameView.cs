/*
 * Drives the main game scene: it scrolls the camera between the main, shop and game screens, runs
 * the wave loop that spawns fish and lets a leftward drag launch penguins, and shows the popups
 * around each wave and at game over. Shared state lives in the GameData singleton: isPlaying gates
 * the game, isWave marks a running wave, and IsMoveCamera together with m_currentGameScrollData
 * drives the scroll in Update. A round runs GameStart, ShowNextWavePopup, OnNextWave and
 * StartWave, then intervalMakeWave, which loops until isWave is false and then raises the wave
 * number and shows the next popup. GameOver stops every coroutine and plays a time-out or octopus
 * animation whose completion callback shows the result popup. OnResult fades that popup out and
 * scrolls back to the main screen, where GameData is reset.
 */
using UnityEngine;
using System.Collections;
using LitJson;
using System;
using System.Collections.Generic;

public class GameView : MonoBehaviour {

    public GameObject Popup_NextWave;
    public GameObject Popup_Result;
    public GameObject Popup_Exit;
    public GameObject Tutorial;
    public Transform Octopus;

    public tk2dSpriteAnimator Gameover_time;
    public tk2dSpriteAnimator Gameover_octopus;

	public GameObject MyInfo;
	public GameObject MySignIn;
	public tk2dSprite Loading;
	
	public tk2dSpriteAnimator ClearBonus;

	public GameObject Btn_OnSound, Btn_OffSound;

    public tk2dSpriteAnimator GoShop_Click;
    public tk2dSpriteAnimator GoShop;

    public tk2dSpriteAnimator GoStart;
    public tk2dSpriteAnimator Effect_Octopus_End;

    public GameObject ADPanel;

    /// <summary>
    /// Waves and WaveAngleValues are paired by index, so WaveAngleValues needs at least as many
    /// entries as Waves; each entry is a sine phase that Update advances by 2 radians per second.
    /// </summary>
    public Transform[] Waves;
    public GameObject[] Item_Icons;
    public float[] WaveAngleValues;

    /// <summary>
    /// Drag state for launching penguins; the start point is a world position taken from the camera
    /// ray under the pointer.
    /// </summary>
    private bool m_bMouseDown = false;
    private Vector3 m_vStartMouseDownPos = Vector3.zero;

    /// <summary>
    /// Scroll target that Update moves the camera toward; null when no scroll is running.
    /// </summary>
    private GameScrollData m_currentGameScrollData;

    /// <summary>
    /// Number of penguins launched in the current wave, passed to Penguin.Fly and reset by
    /// StartWave.
    /// </summary>
    private int m_createPenguinCount = 0;
    private float[] m_posData = new float[] { 200, 240, 280, 320, 360, 400, 440, 480, 520, 560, 600 };

    void Start()
    {
		// The tables are loaded and GameData is initialised before GameScrollDataList is read
		// below for the camera position.
		GameData.LoadTables();
		BaseSingleton<GameData>.Instance.Init ();
        SoundManager.Instance.Init();
        if(BaseSingleton<GameData>.Instance.IsSound)
        {
            SoundManager.Instance.PlayBgm(GameSound.MAIN_BGM);
        }
        SetSoundState(BaseSingleton<GameData>.Instance.IsSound);

        Popup_NextWave.SetActive(false);
        Popup_Result.SetActive(false);
        Popup_Exit.SetActive(false);
        // The camera starts at the main screen's position.
        GameData.GAME_CAMERA.transform.position = BaseSingleton<GameData>.Instance.GameScrollDataList[GameScrollType.MAIN].CameraPosition;


        // delayStart fades out the loading sprite, then signs in again if the player has signed in
        // before, and slides the ad panel in.
        StartCoroutine(delayStart());

        // The request address gets an extra store query only when the current store is T_STORE.
        string url = "http://ads.example/games/adv/reqAdvertiseInfo.php" + (BaseSingleton<GameData>.Instance.currentStore == GameData.T_STORE ? "?vender=sk" : string.Empty);
        BaseSingleton<ADManager>.Instance.Setup(url, "http://ads.example/games/adv/reqClick.php", changedADTextureListener);

        // The ad panel stays hidden until changedADTextureListener receives an ad with a texture.
        ADPanel.SetActive(false);
        Tutorial.SetActive(false);
        ClearBonus.gameObject.SetActive(false);
        ShowItemIcons(false);

        MyInfo.SetActive(false);
		MySignIn.SetActive (true);
		
        GoShop_Click.gameObject.SetActive(false);
    }
    /// <summary>
    /// Slides the ad panel on or off screen over 0.7 seconds with iTween: y 33 is the shown
    /// position and y 355 the hidden one; easeOutBack overshoots on the way in and easeInBack pulls
    /// back before leaving.
    /// </summary>
    void showADPanel(bool flag)
    {
        if (flag)
        {
            iTween.MoveTo(ADPanel, iTween.Hash("y", 33, "easeType", "easeOutBack", "time", 0.7f));
        }
        else
        {
            iTween.MoveTo(ADPanel, iTween.Hash("y", 355, "easeType", "easeInBack", "time", 0.7f));
        }
    }
    void OnApplicationPause(bool flag)
    {
        // Only a game in progress reacts; going to the background opens the exit popup, which
        // stops time and pauses the music.
        if (BaseSingleton<GameData>.Instance.isPlaying)
        {
            if (flag)
            {
                ShowExitPopup(flag);
            }
            else
            {
                SoundManager.Instance.PauseBgm(true);
            }
        }
    }
    void Update () {

        // Number keys act as shortcuts: 9 sets the wave score to the clear point and ends the wave
        // by clearing isWave, 6 plays the clear bonus, 0 adds 100 coins, 8 and 7 end the game by
        // octopus or by time, and 4 throws ink.
        if (Input.GetKeyDown(KeyCode.Alpha9))
        {
            BaseSingleton<GameData>.Instance.CurrentWaveScore = GameData.GetWaveClearPoint(BaseSingleton<GameData>.Instance.CurrentWave);
            GameData.UI_VIEW.UpdatePoint();
            BaseSingleton<GameData>.Instance.isWave = false;
        }
        if (Input.GetKeyDown(KeyCode.Alpha6))
        {
            GameData.GAME_VIEW.ShowClearBonus();
        }
        if (Input.GetKeyDown(KeyCode.Alpha0))
        {
            BaseSingleton<GameData>.Instance.UserCoin += 100;
            GameData.SHOP_VIEW.UpdateShopInfo();
        }
        if (Input.GetKeyDown(KeyCode.Alpha8))
        {
            GameOver(false);
        }
        if (Input.GetKeyDown(KeyCode.Alpha7))
        {
            GameOver(true);
        }
        if (Input.GetKeyDown(KeyCode.Alpha4))
        {
            AddInk();
        }

        // This check runs before the timeScale test below, so Escape or 1 can still close the exit
        // popup while time is stopped.
        if (Input.GetKeyDown(KeyCode.Escape) || Input.GetKeyDown(KeyCode.Alpha1))
        {
            ShowExitPopup(!Popup_Exit.activeSelf);
        }

        // While the exit popup holds timeScale at 0, dragging, the wave timer, the camera scroll,
        // the wave bobbing and the octopus all freeze.
        if (Time.timeScale <= 0)
        {
            return;
        }

        // Dragging and the wave timer only run during an active wave.
        if (BaseSingleton<GameData>.Instance.isPlaying && BaseSingleton<GameData>.Instance.isWave)
        {
            if (Input.GetMouseButtonDown(0))
            {
                m_vStartMouseDownPos = GameData.GAME_CAMERA.ScreenPointToRay(Input.mousePosition).origin;
                m_bMouseDown = true;
            }
            else if (Input.GetMouseButtonUp(0))
            {
                m_vStartMouseDownPos = Vector3.zero;
                m_bMouseDown = false;
            }

            // A drag of more than 50 world units to the left launches one penguin. For example, a
            // press at x=300 dragged to x=240 gives dx=60. Clearing m_bMouseDown means each press
            // launches at most one penguin.
            if (m_bMouseDown)
            {
                Vector3 mouse_pos = GameData.GAME_CAMERA.ScreenPointToRay(Input.mousePosition).origin;
                float dx = m_vStartMouseDownPos.x - mouse_pos.x;
                if (dx > 50)
                {
                    StartFlyPenguin();
                    m_bMouseDown = false;
                }
            }
            GameData.UI_VIEW.UpdateTime();
            // The wave is over when the elapsed time reaches the limit.
            BaseSingleton<GameData>.Instance.CurrentWaveElapsedTime += Time.deltaTime;
            if (BaseSingleton<GameData>.Instance.CurrentWaveLimitTime - BaseSingleton<GameData>.Instance.CurrentWaveElapsedTime <= 0)
            {
                GameOver(true);
            }
        }

        if (BaseSingleton<GameData>.Instance.IsMoveCamera && m_currentGameScrollData != null)
        {
            // The sign of gapX gives the direction of the move; stepX below keeps that sign.
            float gapX = m_currentGameScrollData.CameraPosition.x - GameData.GAME_CAMERA.transform.position.x;
            // The step is a fixed 500 units per second toward the target, capped by a step of
            // 3*gapX*dt so the camera slows as it gets close. With gapX=300 and dt=0.02, stepX=10
            // and easeStepX=18, so it moves 10. With gapX=100, stepX=10 and easeStepX=6, so it
            // moves 6.
            float stepX = gapX / Mathf.Abs(gapX) * Time.deltaTime * 500;
            float easeStepX = gapX * Time.deltaTime * 3;

            if (Mathf.Abs(stepX) > Mathf.Abs(easeStepX))
            {
                stepX = easeStepX;
            }

            GameData.GAME_CAMERA.transform.position = new Vector3(GameData.GAME_CAMERA.transform.position.x + stepX, GameData.GAME_CAMERA.transform.position.y, GameData.GAME_CAMERA.transform.position.z);

            // gapX is measured before this frame's step. Once it is under 1 unit the scroll ends:
            // Complete is called on the scroll data and the target is cleared so this block stops
            // running.
            if (Mathf.Abs(gapX) < 1.0)
            {
                BaseSingleton<GameData>.Instance.IsMoveCamera = false;
                m_currentGameScrollData.Complete();
                m_currentGameScrollData = null;
            }
        }
		// Each wave sprite bobs by adding sin(phase)/4 to its current y every frame, so it moves
		// at most 0.25 units per frame. Its z is LAYER_WAVE minus its index, which gives each wave
		// its own depth.
		if (BaseSingleton<GameData>.Instance.isPlaying) {
            for (int n = 0; n < Waves.Length; n++)
            {
                Transform moveTrans = Waves[n];
                float waveAngle = WaveAngleValues[n];
                float moveY = Mathf.Sin(waveAngle) / 4.0f + moveTrans.position.y;
                WaveAngleValues[n] = waveAngle + (Time.deltaTime * 2);
                moveTrans.position = new Vector3(moveTrans.position.x, moveY, GameData.LAYER_WAVE - n);
            }

			// The octopus eases toward a target y of -550 plus 50 per whole danger point, moving
			// distance*dt each frame. With a danger count of 1.5, the int cast gives 1 and a
			// target of -500; from y=-550 at dt=0.02 it moves 1 unit that frame, and it slows as
			// it nears the target.
			float distance = -550 + (int)BaseSingleton<GameData>.Instance.CurrentWaveDangerCount * 50 - Octopus.position.y;
			float moveYValue = distance * Time.deltaTime;
			Octopus.position = new Vector3(Octopus.position.x, Octopus.position.y + moveYValue, GameData.LAYER_OCTOPUS);
		}
    }
    /// <summary>
    /// Shows the loading sprite for 1.5 seconds, then lowers its alpha by 0.03 per step. The color
    /// is copied once and changed in place, while the loop condition reads the sprite's current
    /// alpha.
    /// </summary>
    public IEnumerator delayStart()
    {
        Loading.gameObject.SetActive(true);
        yield return new WaitForSeconds(1.5f);

        Color color = Loading.color;
        while (Loading.color.a > 0)
        {
            color.a -= 0.03f;
            Loading.color = color;
            yield return new WaitForSeconds(0.01f);
        }
        Loading.gameObject.SetActive(false);


        // The "sign" preference is set by OnSignState, so a player who signed in once is signed in
        // again automatically at start.
        if (PlayerPrefs.GetInt("sign") == 1)
        {
            AndroidNativeManager.Instance.OnSignIn();
        }
        showADPanel(true);
    }
	public void SetMyInfo(string data)
	{
		// The JSON is expected to hold "name", "rank" and "score"; adding string.Empty turns each
		// JsonData value into label text.
		JsonData myData = JsonMapper.ToObject(data);
        MyInfo.transform.FindChild("name").GetComponent<UILabel>().text = myData["name"] + string.Empty;
        MyInfo.transform.FindChild("rank").GetComponent<UILabel>().text = myData["rank"] + string.Empty;
        MyInfo.transform.FindChild("score").GetComponent<UILabel>().text = myData["score"] + string.Empty;

		MyInfo.SetActive (true);
	}
	/// <summary>
	/// Stores the sign-in flag used by delayStart on later launches. IsSign gates the leaderboard,
	/// and the sign-in button stays visible only while not signed in.
	/// </summary>
	public void OnSignState(bool flag)
	{
		PlayerPrefs.SetInt ("sign", 1);
		BaseSingleton<GameData>.Instance.IsSign = flag;
		GameData.SHOP_VIEW.UpdateShopInfo ();
		MySignIn.SetActive (!flag);
	}
    public void OnSignIn()
    {
        SoundManager.Instance.Play(GameSound.BUTTON_CLICK);
        AndroidNativeManager.Instance.OnSignIn();
    }
    public void OnShowLeaderboard()
	{
        SoundManager.Instance.Play(GameSound.BUTTON_CLICK);
        // The leaderboard opens only after a successful sign-in.
        if (BaseSingleton<GameData>.Instance.IsSign)
        {
            AndroidNativeManager.Instance.OnShowLeaderboard();
        }
    }
    public void GameStart()
	{
		// The isPlaying guard keeps a second call during play from opening another wave popup;
		// OnMoveCompleteGame is what calls this.
		if (!BaseSingleton<GameData>.Instance.isPlaying) {

			BaseSingleton<GameData>.Instance.isPlaying = true;

            ShowNextWavePopup();
        }
	}
	public void GameOver(bool bTime)
	{
        // This stops every coroutine on this component, including intervalMakeWave, pending fish
        // jumps, delayed danger counts and shadow fades, so nothing from the ended wave keeps
        // running.
        StopAllCoroutines();
        ClearBonus.gameObject.SetActive(false);

        BaseSingleton<GameData>.Instance.isPlaying = false;
        // bTime picks the time-out animation; otherwise the octopus animation plays. Assigning
        // AnimationCompleted replaces any earlier callback, so each completion shows the result
        // popup.
        if (bTime)
        {
            Gameover_time.gameObject.SetActive(true);
            Gameover_time.AnimationCompleted = gameOverTimeComplete;
            Gameover_time.Play();
            SoundManager.Instance.Play(GameSound.TIME_END);
        }
        else
        {
            Gameover_octopus.gameObject.SetActive(true);
            Gameover_octopus.AnimationCompleted = gameOverOctopusComplete;
            Gameover_octopus.Play();
            SoundManager.Instance.Play(GameSound.UNCLE_OCTOPUS_RISE);
        }
        GameData.UI_VIEW.GameOverListener();
        SoundManager.Instance.StopBgm();
    }
    /// <summary>
    /// ShowResultPopup hides the shadow, and this turns it back on and fades it in. delayResult
    /// later checks whether the shadow is active to tell the time-out path from the octopus path.
    /// </summary>
    private void gameOverTimeComplete(tk2dSpriteAnimator sprite, tk2dSpriteAnimationClip clip)
    {
		ShowResultPopup ();

        GameData.UI_VIEW.UpdateAll();
        
        Popup_Result.transform.FindChild("shadow").gameObject.SetActive(true);
        StartCoroutine(showShadow(Popup_Result.transform.FindChild("shadow").GetComponent<tk2dBaseSprite>()));
    }
    /// <summary>
    /// On the octopus path the result popup shows the Effect_Octopus_End child at full color
    /// instead of the shadow.
    /// </summary>
    private void gameOverOctopusComplete(tk2dSpriteAnimator sprite, tk2dSpriteAnimationClip clip)
    {
		ShowResultPopup ();
		GameData.UI_VIEW.UpdateAll();

        tk2dSpriteAnimator anim = Popup_Result.transform.FindChild("Effect_Octopus_End").GetComponent<tk2dSpriteAnimator>();
        anim.gameObject.SetActive(true);
        anim.Sprite.color = Color.white;
        anim.Play();
    }
    /// <summary>
    /// Fades a sprite in from alpha 0 in steps of 0.05 until it reaches at least 0.7, which takes
    /// about 14 steps. Waits of 0.005 seconds are shorter than a frame, so it advances at most one
    /// step per frame.
    /// </summary>
    private IEnumerator showShadow(tk2dBaseSprite shadow)
    {
        if(shadow == null)
        {
            yield return 0;
        }
        shadow.gameObject.SetActive(true);

        Color color = shadow.color;
        color.a = 0;
        shadow.color = color;
        while (color.a < 0.7)
        {
            color = shadow.color;
            color.a += 0.05f;
            shadow.color = color;
            yield return new WaitForSeconds(0.005f);
        }
    }
    /// <summary>
    /// Starts the sprite at alpha 0.7, lowers it by 0.05 per step until it is at or below 0, and
    /// then deactivates the sprite.
    /// </summary>
    private IEnumerator hideShadow(tk2dBaseSprite shadow)
    {
        if(shadow == null)
        {
            yield return 0;
        }
        Color color = shadow.color;
        color.a = 0.7f;
        shadow.color = color;

        while (color.a > 0)
        {
            color = shadow.color;
            color.a -= 0.05f;
            shadow.color = color;
            yield return new WaitForSeconds(0.005f);
        }
        shadow.gameObject.SetActive(false);
    }
    private IEnumerator delayResult()
    {
        tk2dBaseSprite shadow = Popup_Result.transform.FindChild("shadow").GetComponent<tk2dBaseSprite>();
        // The popup stays on screen until the fade-out finishes. The shadow sprite is faded if it
        // is active, and Effect_Octopus_End's sprite otherwise.
        yield return StartCoroutine(hideShadow(shadow.gameObject.activeSelf ? shadow : Effect_Octopus_End.Sprite));
        

        Gameover_time.gameObject.SetActive(false);
        Gameover_octopus.gameObject.SetActive(false);
        Popup_Result.SetActive(false);

        SoundManager.Instance.PlayBgm(GameSound.MAIN_BGM);
        ShowItemIcons(false);
        // OnMoveMain resets GameData and scrolls back to the main screen.
        OnMoveMain();
    }
	public void ShowResultPopup()
    {
        // ApplyWaveData runs before TotalScore, TotalCoin and the fish counts are read for
        // display.
        GameData.ApplyWaveData();

        Popup_Result.transform.FindChild("result_score").GetComponent<tk2dTextMesh>().text = string.Empty + BaseSingleton<GameData>.Instance.TotalScore;
        Popup_Result.transform.FindChild("result_coin").GetComponent<tk2dTextMesh>().text = string.Empty + BaseSingleton<GameData>.Instance.TotalCoin;
        Popup_Result.transform.FindChild("result_fish_0").GetComponent<tk2dTextMesh>().text = string.Empty + BaseSingleton<GameData>.Instance.GetFishCount_0;
        Popup_Result.transform.FindChild("result_fish_1").GetComponent<tk2dTextMesh>().text = string.Empty + BaseSingleton<GameData>.Instance.GetFishCount_1;
        Popup_Result.transform.FindChild("result_fish_2").GetComponent<tk2dTextMesh>().text = string.Empty + BaseSingleton<GameData>.Instance.GetFishCount_2;

        Popup_Result.SetActive(true);

        // Both overlays start hidden; the game-over callbacks then turn on the one that matches
        // how the game ended.
        Popup_Result.transform.FindChild("shadow").gameObject.SetActive(false);
        Popup_Result.transform.FindChild("Effect_Octopus_End").gameObject.SetActive(false);

        // The round's coins are added to the player's balance and the total score is submitted as
        // a string when the popup opens.
        BaseSingleton<GameData>.Instance.UserCoin += BaseSingleton<GameData>.Instance.TotalCoin;
        BaseSingleton<AndroidNativeManager>.Instance.OnSubmitScore(BaseSingleton<GameData>.Instance.TotalScore + string.Empty);
    }
    public void OnResult()
    {
        SoundManager.Instance.Play(GameSound.BUTTON_CLICK);
        SoundManager.Instance.Stop(GameSound.GAME_BGM);
        StartCoroutine(delayResult());
    }
    public void OnCloseTutorial()
    {
        SoundManager.Instance.Play(GameSound.BUTTON_CLICK);
        // The wave starts right away with the current wave number, without waiting for the
        // tutorial fade-out to finish.
        StartCoroutine(ShowTutorial(false));
        StartWave(BaseSingleton<GameData>.Instance.CurrentWave);
    }
    private IEnumerator ShowTutorial(bool flag)
    {
        SoundManager.Instance.Play(GameSound.BUTTON_CLICK);
        tk2dBaseSprite shadow = Tutorial.transform.FindChild("shadow").GetComponent<tk2dBaseSprite>();

        if (flag)
        {
            Tutorial.SetActive(true);
            yield return StartCoroutine(showShadow(shadow));
        }
        else
        {
            yield return StartCoroutine(hideShadow(shadow));

            Tutorial.SetActive(false);
        }
    }
    public void ShowExitPopup(bool flag)
    {
        Popup_Exit.SetActive(flag);
        // The shadow alpha is reset to 0.5 each time, because this path opens the popup without a
        // fade.
        Popup_Exit.transform.FindChild("shadow").GetComponent<tk2dBaseSprite>().color = new Color(1f, 1f, 1f, 0.5f);
        if (flag)
        {
            // A timeScale of 0 freezes gameplay in Update and every WaitForSeconds coroutine until
            // the popup closes and sets it back to 1.
            Time.timeScale = 0;
            SoundManager.Instance.PauseBgm(true);
        }
        else
        {
            SoundManager.Instance.PauseBgm(false);
            Time.timeScale = 1;
        }
    }
    private IEnumerator delayShowExitPopup(bool flag)
    {
        tk2dBaseSprite shadow = Popup_Exit.transform.FindChild("shadow").GetComponent<tk2dBaseSprite>();

        if (flag)
        {
            Popup_Exit.SetActive(true);
            yield return StartCoroutine(showShadow(shadow));
            Time.timeScale = 0;
        }
        else
        {
            Time.timeScale = 1;

            yield return StartCoroutine(hideShadow(shadow));
            Popup_Exit.SetActive(false);
        }
        SoundManager.Instance.PauseBgm(flag);
    }
    public void OnExitOK()
    {
        SoundManager.Instance.Play(GameSound.BUTTON_CLICK);
        AndroidNativeManager.Instance.Quit();
        ShowExitPopup(false);
    }
    public void OnExitNO()
    {
        SoundManager.Instance.Play(GameSound.BUTTON_CLICK);
        ShowExitPopup(false);
    }
    /// <summary>
    /// Resumes music that was paused; if no music exists, the main theme starts only when no game
    /// is in progress.
    /// </summary>
    public void OnSound()
    {
        SetSoundState(true);

        if (SoundManager.Instance.playingBgm != null)
        {
            SoundManager.Instance.PauseBgm(false);
        }
        else if (!BaseSingleton<GameData>.Instance.isPlaying)
        {
            SoundManager.Instance.PlayBgm(GameSound.MAIN_BGM);
        }
    }
    public void OffSound()
    {
        if (SoundManager.Instance.playingBgm != null)
        {
            SoundManager.Instance.PauseBgm(true);
        }
        SetSoundState(false);
    }
    /// <summary>
    /// Exactly one of the two sound buttons is shown, and the setting is stored in
    /// GameData.IsSound.
    /// </summary>
    public void SetSoundState(bool flag)
    {
        Btn_OnSound.SetActive(flag);
        Btn_OffSound.SetActive(!flag);
        BaseSingleton<GameData>.Instance.IsSound = flag;
    }
    /// <summary>
    /// Aims the camera scroll at the game screen; Update does the move. GoStart plays at 20 fps
    /// during the move and drops back to 2 fps in OnMoveCompleteGame.
    /// </summary>
    public void OnMoveGame()
    {
        showADPanel(false);
        SoundManager.Instance.Play(GameSound.BUTTON_CLICK);

        m_currentGameScrollData = BaseSingleton<GameData>.Instance.GameScrollDataList[GameScrollType.GAME];
        BaseSingleton<GameData>.Instance.IsMoveCamera = true;

        SoundManager.Instance.StopBgm();
        SoundManager.Instance.Play(GameSound.START_GAME);

        GoStart.ClipFps = 20f;
    }
    public void OnMoveCompleteGame()
    {
        GoStart.ClipFps = 2f;
        GameStart();
    }
    public void OnMoveMain()
    {
        SoundManager.Instance.Play(GameSound.BUTTON_CLICK);
        m_currentGameScrollData = BaseSingleton<GameData>.Instance.GameScrollDataList[GameScrollType.MAIN];
        BaseSingleton<GameData>.Instance.IsMoveCamera = true;
		// GameData is reset and the UI refreshed as the scroll starts, so the main screen shows
		// fresh values when it arrives.
		BaseSingleton<GameData>.Instance.Init ();
		GameData.UI_VIEW.UpdateAll ();
        
        GoShop.gameObject.SetActive(true);
        GoShop.Play();
        GoShop_Click.gameObject.SetActive(false);
    }
    public void OnMoveCompleteMain()
    {
        showADPanel(true);
    }
    public void OnMoveShop()
    {
        showADPanel(false);
        SoundManager.Instance.Play(GameSound.BUTTON_CLICK);

        m_currentGameScrollData = BaseSingleton<GameData>.Instance.GameScrollDataList[GameScrollType.SHOP];
        BaseSingleton<GameData>.Instance.IsMoveCamera = true;
        GoShop.gameObject.SetActive(false);
        GoShop_Click.gameObject.SetActive(true);
        GoShop_Click.Play();
    }
    public void OnMoveCompleteShop()
    {
    }
    public void ShowNextWavePopup()
    {
        // The popup shows the wave number counting from 1, padded to two digits: CurrentWave 0
        // shows "01" and 9 shows "10". The clear point, however, is looked up with CurrentWave
        // itself.
        int nextWave = BaseSingleton<GameData>.Instance.CurrentWave + 1;
        string waveText = nextWave < 10 ? "0" + nextWave : string.Empty + nextWave;

        Popup_NextWave.transform.FindChild("wave_count").GetComponent<tk2dTextMesh>().text = waveText;
        Popup_NextWave.transform.FindChild("wave_point").GetComponent<tk2dTextMesh>().text = string.Empty + GameData.GetWaveClearPoint(BaseSingleton<GameData>.Instance.CurrentWave);
        // The start button appears only before the first wave; later waves show the next button.
        Popup_NextWave.transform.FindChild("button_start").gameObject.SetActive(BaseSingleton<GameData>.Instance.CurrentWave <= 0);
        Popup_NextWave.transform.FindChild("button_next").gameObject.SetActive(BaseSingleton<GameData>.Instance.CurrentWave > 0);

        // Item choices are cleared for every wave; the player picks them again in this popup.
        BaseSingleton<GameData>.Instance.usePointItem = false;
        BaseSingleton<GameData>.Instance.usePackItem = false;
        BaseSingleton<GameData>.Instance.useTimeItem = false;
        UpdateNextWavePopupItemsState();

        Popup_NextWave.SetActive(true);
        ShowItemIcons(false);
        SoundManager.Instance.PlayBgm(GameSound.READY_BGM);
        StartCoroutine(showShadow(Popup_NextWave.transform.FindChild("shadow").GetComponent<tk2dBaseSprite>()));
    }
    /// <summary>
    /// Each count previews the stock after the wave starts, minus one for a selected item; for
    /// example, 3 time items with one selected shows 2. The actual deduction happens in StartWave.
    /// </summary>
    public void UpdateNextWavePopupItemsState()
    {
        Popup_NextWave.transform.FindChild("item0").FindChild("count").GetComponent<tk2dTextMesh>().text = (BaseSingleton<GameData>.Instance.UserPointItemCount - (BaseSingleton<GameData>.Instance.usePointItem ? 1 : 0)) + string.Empty;
        Popup_NextWave.transform.FindChild("item1").FindChild("count").GetComponent<tk2dTextMesh>().text = (BaseSingleton<GameData>.Instance.UserPackItemCount - (BaseSingleton<GameData>.Instance.usePackItem ? 1 : 0)) + string.Empty;
        Popup_NextWave.transform.FindChild("item2").FindChild("count").GetComponent<tk2dTextMesh>().text = (BaseSingleton<GameData>.Instance.UserTimeItemCount - (BaseSingleton<GameData>.Instance.useTimeItem ? 1 : 0)) + string.Empty;

        Popup_NextWave.transform.FindChild("item0").FindChild("check").gameObject.SetActive(BaseSingleton<GameData>.Instance.usePointItem);
        Popup_NextWave.transform.FindChild("item1").FindChild("check").gameObject.SetActive(BaseSingleton<GameData>.Instance.usePackItem);
        Popup_NextWave.transform.FindChild("item2").FindChild("check").gameObject.SetActive(BaseSingleton<GameData>.Instance.useTimeItem);
    }
    public void OnUsePointItem()
    {
        SoundManager.Instance.Play(GameSound.BUTTON_CLICK);
        // An item can be toggled only when the player owns at least one.
        if (BaseSingleton<GameData>.Instance.UserPointItemCount > 0)
        {
            BaseSingleton<GameData>.Instance.usePointItem = !BaseSingleton<GameData>.Instance.usePointItem;
            UpdateNextWavePopupItemsState();
        }
    }
    public void OnUsePackItem()
    {
        SoundManager.Instance.Play(GameSound.BUTTON_CLICK);
        if (BaseSingleton<GameData>.Instance.UserPackItemCount > 0)
        {
            BaseSingleton<GameData>.Instance.usePackItem = !BaseSingleton<GameData>.Instance.usePackItem;
            UpdateNextWavePopupItemsState();
        }
    }
    public void OnUseTimeItem()
    {
        SoundManager.Instance.Play(GameSound.BUTTON_CLICK);
        if (BaseSingleton<GameData>.Instance.UserTimeItemCount > 0)
        {
            BaseSingleton<GameData>.Instance.useTimeItem = !BaseSingleton<GameData>.Instance.useTimeItem;
            UpdateNextWavePopupItemsState();
        }
    }
    public void OnNextWave()
    {
        SoundManager.Instance.Play(GameSound.BUTTON_CLICK);
        GameData.UI_VIEW.NextWaveListener();
        StartCoroutine(delayNextWave());
    }
    private IEnumerator delayNextWave()
    {
        yield return StartCoroutine(hideShadow(Popup_NextWave.transform.FindChild("shadow").GetComponent<tk2dBaseSprite>()));
        Popup_NextWave.SetActive(false);

        // On the first run the tutorial is shown instead of starting the wave, and OnCloseTutorial
        // starts it. The preference is then set so later waves start directly.
        if (PlayerPrefs.HasKey("tutorial") && PlayerPrefs.GetInt("tutorial") == 1)
        {
            StartWave(BaseSingleton<GameData>.Instance.CurrentWave);
        }
        else
        {
            StartCoroutine(ShowTutorial(true));
            PlayerPrefs.SetInt("tutorial", 1);
        }
    }
    /// <summary>
    /// Item_Icons is indexed by the GameData item constants. false hides all three icons, and true
    /// shows only the selected items.
    /// </summary>
    public void ShowItemIcons(bool flag)
    {
        Item_Icons[GameData.ITEM_POINT].SetActive(flag ? BaseSingleton<GameData>.Instance.usePointItem : false);
        Item_Icons[GameData.ITEM_PACK].SetActive(flag ? BaseSingleton<GameData>.Instance.usePackItem : false);
        Item_Icons[GameData.ITEM_TIME].SetActive(flag ? BaseSingleton<GameData>.Instance.useTimeItem : false);
    }
    public void ShowClearBonus()
    {
        // The coroutine is stopped and started by name, so a repeat call restarts the 1.63-second
        // timer instead of letting an earlier run hide the new animation early.
        StopCoroutine("delayShowClearBonus");
        StartCoroutine("delayShowClearBonus");
    }
    private IEnumerator delayShowClearBonus()
    {
        ClearBonus.gameObject.SetActive(true);
        ClearBonus.Stop();
        ClearBonus.Play();
        yield return new WaitForSeconds(1.63f);
        ClearBonus.gameObject.SetActive(false);
    }
    public void StartFlyPenguin()
    {
        // The Penguin prefab is loaded from Resources and parented to this object on every launch.
        // The launch count is passed to Fly before it is incremented, so the first penguin of a
        // wave gets 0.
        GameObject go = (GameObject)Instantiate(Resources.Load("Prefabs/Penguin"));
        go.transform.position = new Vector3(GameData.START_FLY_X, GameData.START_FLY_Y, GameData.LAYER_FISH);
        go.transform.parent = gameObject.transform;
        Penguin penguin = go.GetComponent<Penguin>();
        penguin.Fly(m_createPenguinCount);
        SoundManager.Instance.Play(GameSound.PENGUIN_FLY);
        m_createPenguinCount++;
    }
    private void StartWave(int wave)
    {
		SoundManager.Instance.StopBgm ();
        SoundManager.Instance.PlayBgm(GameSound.GAME_BGM, false);

        // The time item doubles the wave limit by adding WAVE_LIMIT_TIME a second time.
        BaseSingleton<GameData>.Instance.CurrentWaveLimitTime = Define.WAVE_LIMIT_TIME + (BaseSingleton<GameData>.Instance.useTimeItem ? Define.WAVE_LIMIT_TIME : 0);
        // Selected items are taken from the stock here, once per wave.
        BaseSingleton<GameData>.Instance.UserPointItemCount -= BaseSingleton<GameData>.Instance.usePointItem ? 1 : 0;
        BaseSingleton<GameData>.Instance.UserPackItemCount -= BaseSingleton<GameData>.Instance.usePackItem ? 1 : 0;
        BaseSingleton<GameData>.Instance.UserTimeItemCount -= BaseSingleton<GameData>.Instance.useTimeItem ? 1 : 0;
        

        // isWave and CurrentWave are set before ApplyWaveData and InitWaveData run.
        BaseSingleton<GameData>.Instance.isWave = true;
        BaseSingleton<GameData>.Instance.CurrentWave = wave;

        m_createPenguinCount = 0;
        GameData.ApplyWaveData();
        GameData.InitWaveData();

        GameData.UI_VIEW.UpdateAll();

        ShowItemIcons(true);

        ArrayList list = TableHelper.GetTableListValue(typeof(WaveTableData), "WaveIndex", BaseSingleton<GameData>.Instance.CurrentWave.ToString()) as ArrayList;

        // When no rows exist for this wave number, the rows for the indexes in
        // FINAL_WAVE_ROTATION_INDEX_LIST are used instead.
        if (list.Count <= 0)
        {
            list = TableHelper.GetTableListValueByColumns(typeof(WaveTableData), "WaveIndex", Define.FINAL_WAVE_ROTATION_INDEX_LIST) as ArrayList;
        }

        // Fisher–Yates shuffle: each position n swaps with a random position from n to the end
        // (the integer Random.Range excludes its max), so every order of the rows is equally
        // likely.
        for (int n = 0; n < list.Count; n++)
        {
            object temp = list[n];
            int rand = UnityEngine.Random.Range(n, list.Count);
            list[n] = list[rand];
            list[rand] = temp;
        }
        StartCoroutine(intervalMakeWave(list));
    }
    private IEnumerator intervalMakeWave(ArrayList list)
    {
        // One second passes before the first round. isWave is checked only at the top of each
        // round, so the end of a wave is seen after the current round's wait.
        yield return new WaitForSeconds(1.0f);
        int subIndex = 0;
        while (true)
        {
            if(!BaseSingleton<GameData>.Instance.isWave)
            {
                BaseSingleton<GameData>.Instance.CurrentWave += 1;
                GameData.ClearEffectList();
                ShowNextWavePopup();
                break;
            }
			// The per-round fish and penguin counters are reset before each round spawns.
			BaseSingleton<GameData>.Instance.GetFishCount = 0;
            BaseSingleton<GameData>.Instance.PenguinCount = 0;

            float g_factor = Define.DEFAULT_GRAVITY;
            
            WaveTableData data = list[subIndex] as WaveTableData;

            // Rows are used in shuffled order and repeat cyclically; with 3 rows the order is 0,
            // 1, 2, 0, and so on.
            subIndex = (subIndex + 1) % list.Count;
            yield return new WaitForSeconds(data.Delay);

            float nextDelay = 0;

            int fishCount = 0;
            for (int n = 0; n < data.Data.Count; n++)
            {
                // Each row entry holds delay, height, fish type, target and gravity multiplier,
                // and its own index is the start lane. Type 0 leaves the lane empty.
                int type = (int)data.Data[n][2];
                if (type != 0) {
                    float delay = data.Data[n][0];
                    int height = (int)data.Data[n][1];
                    int start = n;
                    int target = (int)(data.Data[n][3]);
                    int g = (int)data.Data[n][4];

                    try {
                        // The prefab is chosen by type, for example "Prefabs/Fish2". Failures are
                        // logged per fish, so one bad entry does not stop the others.
                        GameObject go = (GameObject)Instantiate(Resources.Load("Prefabs/Fish" + type));
                        go.transform.parent = gameObject.transform;
                        Fish fish = go.GetComponent<Fish>();
                        fish.SetData(type, start, target, height, g * g_factor);
                        // nextDelay becomes the latest moment any fish of this round finishes its
                        // jump (its delay plus its flight time), so the next round waits until the
                        // last fish is done.
                        float currentDelay = delay + fish.GetDestTime();
                        if (currentDelay > nextDelay) {
                            nextDelay = currentDelay;
                        }
                        string log = data.WaveIndex + ", " + data.SubIndex + ", " + n + ", (" + data.Data[n][0] + ":" + data.Data[n][1] + ":" + data.Data[n][2] + ":" + data.Data[n][3] + ":" + data.Data[n][4] + ")";
                        StartCoroutine(delayJumpFish(fish, delay, log));
                        // Type 3 is not counted in fishCount.
                        if (type != 3) {
                            fishCount++;
                        }
                    }
                    catch (Exception e) {
                        Debug.Log("Exception : " + e);
                    }
                }
            }

            // TotalFishCount holds the count for the current round only.
            BaseSingleton<GameData>.Instance.TotalFishCount = fishCount;

            yield return new WaitForSeconds(nextDelay);
        }
    }
    private IEnumerator delayJumpFish(Fish fish, float delay, string log)
    {
        yield return new WaitForSeconds(delay);
        fish.Jump();
        SoundManager.Instance.Play(GameSound.FISH_JUMP);
    }
    public void destroyFish(Fish fish)
    {
        // The vanish effect appears 50 units above the fish and removes itself through
        // destroyAnimation when its clip ends. The fish is destroyed at once.
        GameObject effect = (GameObject)Instantiate(Resources.Load("Prefabs/Effect_Vanish_Fish"), fish.gameObject.transform.position + new Vector3(0, 50f, 0), Quaternion.Euler(Vector3.zero));
        effect.transform.parent = gameObject.transform;
        tk2dSpriteAnimator anim = effect.GetComponent<tk2dSpriteAnimator>();
        anim.AnimationCompleted = destroyAnimation;
        Destroy(fish.gameObject);
    }
    public void AddInk()
    {
        StartCoroutine(delayEffectInk());
    }
    /// <summary>
    /// The ink sound plays first, and the blot appears 0.2 seconds later.
    /// </summary>
    private IEnumerator delayEffectInk()
    {
        SoundManager.Instance.Play(GameSound.INK_SHOT);
        yield return new WaitForSeconds(0.2f);

        GameObject go = (GameObject)Instantiate(Resources.Load("Prefabs/Ink"), Vector3.zero, new Quaternion());
        // The blot is parented to the camera so it stays on screen while the camera moves. Its
        // position is a random integer within ±400 by ±240, its scale 0.5–1.2 and its rotation
        // 0–359 degrees.
        go.transform.parent = GameData.GAME_CAMERA.transform;
        go.transform.localPosition = new Vector3(UnityEngine.Random.Range(-400, 400), UnityEngine.Random.Range(-240, 240), GameData.LAYER_SHADOW);
 
        float randScale = UnityEngine.Random.Range(0.5f, 1.2f);
        float randRotation = UnityEngine.Random.Range(0, 360);
        
        go.transform.localScale = new Vector3(randScale, randScale, 1);
        go.transform.localRotation = Quaternion.Euler(new Vector3(0, 0, randRotation));
        
        // The blot is tracked in CurrentWaveEffectList, which intervalMakeWave clears through
        // ClearEffectList when the wave ends.
        BaseSingleton<GameData>.Instance.CurrentWaveEffectList.Add(go);
    }
    public void OnADLink()
    {
        SoundManager.Instance.Play(GameSound.BUTTON_CLICK);
        // Opens the store page for the current ad link and then reports the click.
        BaseSingleton<AndroidNativeManager>.Instance.StartMarket(BaseSingleton<ADManager>.Instance.GetCurrentLink());
        BaseSingleton<ADManager>.Instance.OnClickListener();
    }
    private void changedADTextureListener(ADInfo adInfo)
    {
        // The panel is shown only for an ad that has a texture. The button is then sized to the ad
        // and shifted by half its size, and the texture's main texture is replaced.
        if (ADPanel.activeSelf == false && adInfo != null && adInfo.Texture != null)
        {
            ADPanel.SetActive(true);
        }
        ADPanel.transform.FindChild("button").localScale = new Vector3(adInfo.Width, adInfo.Height, 1);
        ADPanel.transform.FindChild("button").localPosition = new Vector3(adInfo.Width / -2, adInfo.Height / -2, -1);
        UITexture texture = ADPanel.transform.FindChild("texture").GetComponent<UITexture>();

        texture.transform.localScale = new Vector3(adInfo.Width, adInfo.Height, 1);
        texture.material.SetTexture("_MainTex", adInfo.Texture);
    }
    public void AddDangerCount()
    {
        StartCoroutine(delayAddDangerCount());
    }
    private IEnumerator delayAddDangerCount()
    {
        yield return new WaitForSeconds(0.5f);
        // After half a second the danger count rises by 1, or by 0.5 with the pack item. Because
        // Update uses the whole part, two hits are then needed to raise the octopus target by 50.
        BaseSingleton<GameData>.Instance.CurrentWaveDangerCount += BaseSingleton<GameData>.Instance.usePackItem ? 0.5f : 1.0f;
    }
    private void destroyAnimation(tk2dSpriteAnimator sprite, tk2dSpriteAnimationClip clip)
    {
        // Called when the vanish effect's clip ends; removes the effect object.
        DestroyObject(sprite.gameObject);
    }
}
