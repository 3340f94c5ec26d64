/*
 * Holds the game's shared session state as a singleton: per-wave counters, run totals, item flags,
 * and static references to the camera and the game, shop and UI views that Awake looks up by
 * object name. Persistent values such as coins, item counts and the sound setting live in
 * PlayerPrefs and are read and written through properties rather than cached. Gameplay code calls
 * the static helpers, which reach the single instance to update the wave score, coins and fish
 * counts, spawn floating score and coin prefabs under the game view, and refresh the UI. Init
 * relies on Awake having run first, since it builds the scroll targets from GAME_VIEW callbacks
 * and refreshes SHOP_VIEW.
 */
using LitJson;
using System.Collections.Generic;
using UnityEngine;

public class GameData : BaseSingleton<GameData>
{
    public static int GOOGLE_PLAY = 0;
    /// <summary>
    /// Starts on GOOGLE_PLAY (0); T_STORE further down is the other store id, 1.
    /// </summary>
    public int currentStore = GOOGLE_PLAY;
    //----------------------게임 데이터 -------------------------//
    public bool IsSign;// 계정생성 여부 검사
    public bool IsMoveCamera; // 게임 카메라 이동상태에 따른 제어 변수

    public static int ITEM_POINT = 0;   // 포인트 2배 아이템
    public static int ITEM_PACK = 1;    // 포위녹기 방지 아이템  
    public static int ITEM_TIME = 2;


    //------------------웨이브 게임 데이터 ---------------------//
    public int CurrentWave;                   // 현재 웨이브 수
    public int CurrentWaveScore;              // 현재 웨이브 점수
    public int CurrentWaveCoin;               // 현재 웨이브 코인
    public float CurrentWaveDangerCount;      // 현재 웨이브 포위당한횟수
    public float CurrentWaveElapsedTime;      // 현재 웨이브 경과 시간 : 초

    public float CurrentWaveLimitTime;       // 최대 남은 시간 제어 (게임시 사용 x)  Define에서 LIMIT_TIME

    public int TotalFishCount;                // 한 웨이브 시작시 물고기 수 저장
    public int GetFishCount;                  // 획득한 물고기 수 카운트
    public int PenguinCount;                  // 펭귄 수 카운트

    //----------- 모든 맵 종합점수 계산용-----------//
    public int TotalScore;
    public int TotalCoin;
    public float TotalElapsedTime;

    public int GetFishCount_0;
    public int GetFishCount_1;
    public int GetFishCount_2;

    //-----------------------------점수계산에 사용되는 변수들---------------//
    public bool usePointItem;       // 점수 2배
    public bool usePackItem;        // 역감소
    public bool useTimeItem;        // 시간 증가 


    //------------------레이어들 ---------------//
    public static float LAYER_OCTOPUS = -1.0f;	// 크라켄
    public static float LAYER_FISH = -2.0f;		// 물고기
    public static float LAYER_EFFECT = -3.0f;	// 이펙트
    public static float LAYER_WAVE = -5.0f;		// 웨이브
    public static float LAYER_SHADOW = -9.0f;	// 그림자
    public static float LAYER_POPUP = -10.0f;	// 팝업
    public static float LAYER_POPUP_EXIT = -15.0f;	// 게임종료팝업

    //--------------------스크린 사이즈---------------//
    public static float SCREEN_WIDTH = 800.0f;  // 스크린 가로길이
    public static float SCREEN_HEIGHT = 480.0f; // 스크린 세로길이

    // 메인 게임 카메라
    public static Camera GAME_CAMERA;
    /// <summary>
    /// Keyed by GameScrollType, each entry pairs a camera x offset with the GAME_VIEW callback for
    /// when the move ends; Init fills all three entries.
    /// </summary>
    public Dictionary<int, GameScrollData> GameScrollDataList = new Dictionary<int, GameScrollData>();

    public int CurrentGameScrollViewType = GameScrollType.MAIN;

    public bool isPlaying;
    public bool isWave;

    public static GameView GAME_VIEW;
    public static ShopView SHOP_VIEW;
    public static UIView UI_VIEW;

    public static int T_STORE = 1;

    public static float START_FLY_X = 350.0f;
    public static float START_FLY_Y = 35.0f;
    public static float END_FLY_X = -450.0f;
    public static float START_JUMP_Y = -240.0f;

    public List<GameObject> CurrentWaveEffectList = new List<GameObject>();
    public bool IsSound
    {
        // A missing key counts as sound on, so sound plays on a fresh install even before Init
        // writes the key.
        get { return PlayerPrefs.HasKey("isSound") ? PlayerPrefs.GetInt("isSound") == 1 : true; }
        set { PlayerPrefs.SetInt("isSound", value ? 1 : 0); }
    }
    public int UserCoin
    {
        get { return PlayerPrefs.GetInt("coin"); }
        set { PlayerPrefs.SetInt("coin", value); }
    }

    /// <summary>
    /// "item_0" matches the key Init builds from "item_" + ITEM_POINT while ITEM_POINT stays 0, and
    /// the same holds for the pack and time counts below; missing keys read as 0.
    /// </summary>
    public int UserPointItemCount
    {
        get { return PlayerPrefs.GetInt("item_0"); }
        set { PlayerPrefs.SetInt("item_0", value); }
    }
    public int UserPackItemCount
    {
        get { return PlayerPrefs.GetInt("item_1"); }
        set { PlayerPrefs.SetInt("item_1", value); }
    }
    public int UserTimeItemCount
    {
        get { return PlayerPrefs.GetInt("item_2"); }
        set { PlayerPrefs.SetInt("item_2", value); }
    }
    void Awake()
    {
        // Each lookup needs an object with that exact name and component in the scene; the results
        // fill the static fields that every helper below depends on.
        GAME_CAMERA = GameObject.Find("Camera").GetComponent<Camera>();
        GAME_VIEW = GameObject.Find("GameView").GetComponent<GameView>();
        SHOP_VIEW = GameObject.Find("ShopView").GetComponent<ShopView>();
        UI_VIEW = GameObject.Find("UIView").GetComponent<UIView>() ;
    }

    public override void Init()
    {
        CurrentWave = 0;
        CurrentWaveScore = 0;
        CurrentWaveElapsedTime = 0;
        CurrentWaveDangerCount = 0;
        CurrentWaveCoin = 0;

        TotalFishCount = 0;
        GetFishCount = 0;
        PenguinCount = 0;

        TotalScore = 0;
        TotalCoin = 0;
        TotalElapsedTime = 0;

        GetFishCount_0 = 0;
        GetFishCount_1 = 0;
        GetFishCount_2 = 0;

        // The three screens sit side by side 798 units apart: game at x 0, main at 798, shop at
        // 1596.
        GameScrollDataList[GameScrollType.GAME] = new GameScrollData(GameScrollType.GAME, Vector3.zero, GAME_VIEW.OnMoveCompleteGame);
        GameScrollDataList[GameScrollType.MAIN] = new GameScrollData(GameScrollType.MAIN, new Vector3(798, 0.0f, 0.0f), GAME_VIEW.OnMoveCompleteMain);
        GameScrollDataList[GameScrollType.SHOP] = new GameScrollData(GameScrollType.SHOP, new Vector3(798 * 2, 0.0f, 0.0f), GAME_VIEW.OnMoveCompleteShop);
        isPlaying = false;
        isWave = false;
        // The "sign" key marks the first launch: only then are 3000 coins, zero items and sound-on
        // written, so later Init calls keep saved progress.
        if (PlayerPrefs.HasKey("sign") == false)
        {
            PlayerPrefs.SetInt("sign", 0);
            PlayerPrefs.SetInt("coin", 3000);

            PlayerPrefs.SetInt("item_" + ITEM_POINT, 0);
            PlayerPrefs.SetInt("item_" + ITEM_PACK, 0);
            PlayerPrefs.SetInt("item_" + ITEM_TIME, 0);
            PlayerPrefs.SetInt("isSound", 1);
        }

        SHOP_VIEW.UpdateShopInfo();
    }

    //------------------테이블 로드 -----------------//
    public static void LoadTables()
    {
        //----------웨이브 테이블----------------//
        if (Application.platform == RuntimePlatform.WindowsPlayer)
            TableHelper.AddReadTablesOutFile(Application.dataPath + "/../Config/WaveTableData.txt", typeof(WaveTableData));
        else
            TableHelper.AddReadTables("Tables/Data/WaveTableData", typeof(WaveTableData));

        //----------공통상수 테이블----------------//	
        if (Application.platform == RuntimePlatform.WindowsPlayer)
            Define.SetData(TableHelper.OutFileToReadTableFile(Application.dataPath + "/../Config/Define.txt"));
        else
        {
            // SetData runs only when the asset loads; if it is missing, the call is skipped.
            TextAsset txt = Resources.Load("Tables/Data/Define") as TextAsset;
            if (txt != null)
                Define.SetData(txt.text);
        }
    }

    // 웨이브 넘어가는 점수
    public static int GetWaveClearPoint(int wave)
    {
        // Each loop pass adds WAVE_LIMIT_SCORE * wave, and there are wave passes, so the target is
        // L + L·wave²: wave 0 gives L, wave 1 gives 2L, wave 2 gives 5L.
        int point = Define.WAVE_LIMIT_SCORE;
        for (int i = 0; i < wave; i++)
        {
            point += Define.WAVE_LIMIT_SCORE * wave;
        }
        return point;
    }

    // 물고기 점수 추가 팝업
    public static void AddPoint(Vector3 position, int point)
    {
        // The doubling item also changes the per-fish amount shown in the popup below.
        int count = point * (instance.usePointItem ? 2 : 1);
        BaseSingleton<GameData>.Instance.CurrentWaveScore += count;
        BaseSingleton<GameData>.Instance.GetFishCount++;
        // Reaching TotalFishCount means every fish of the wave has been caught; the set bonus is
        // then added on top of the fish points.
        if (BaseSingleton<GameData>.Instance.GetFishCount >= BaseSingleton<GameData>.Instance.TotalFishCount)
        {
            // Integer math runs left to right: FISH_SET_POINT times (wave + 1), divided by
            // PenguinCount, then doubled with the point item; PenguinCount must be nonzero here.
            // Example: 100 points on CurrentWave 1 with 3 penguins gives 200 / 3 = 66, or 132 with
            // the item.
            int bonus = Define.FISH_SET_POINT * (instance.CurrentWave + 1) / instance.PenguinCount * (instance.usePointItem ? 2 : 1);
            BaseSingleton<GameData>.Instance.CurrentWaveScore += bonus;
            GAME_VIEW.ShowClearBonus();

            ShowDisplayScore(new Vector3(0, 0, LAYER_WAVE), "+" + bonus, Color.white, "AddBonusScore");
        }
        // The check comes after the bonus, so the bonus itself can finish the wave; clearing
        // isWave marks the wave as over.
        if (BaseSingleton<GameData>.instance.CurrentWaveScore >= GetWaveClearPoint(BaseSingleton<GameData>.Instance.CurrentWave))
        {
            BaseSingleton<GameData>.instance.isWave = false;
            SoundManager.Instance.Play(GameSound.STAGE_FINISH);
        }
        ShowDisplayScore(new Vector3(position.x, position.y + 50, LAYER_EFFECT), "" + count, AddScore.INCREASE_TOP_COLOR, "AddScore");
        UI_VIEW.UpdatePoint();
    }

    // 포위 시 점수 감소 팝업
    public static void AddDisPoint(Vector3 position)
    {
        // The penalty grows with the wave and is halved with the pack item, truncated toward zero;
        // for example, 15 becomes 7.
        int disRemovePoint = (int)(Define.FISH_DIS_POINT * (instance.CurrentWave + 1) * (instance.usePackItem ? 0.5f : 1));
        // The deduction is capped at the current score, so the popup shows the amount actually
        // removed and the score never drops below zero.
        int removeValue = (BaseSingleton<GameData>.instance.CurrentWaveScore - disRemovePoint) > 0 ? disRemovePoint : BaseSingleton<GameData>.instance.CurrentWaveScore;

        BaseSingleton<GameData>.instance.CurrentWaveScore = Mathf.Max(0, BaseSingleton<GameData>.instance.CurrentWaveScore - removeValue);
        ShowDisplayScore(new Vector3(position.x, position.y + 50, LAYER_EFFECT), "" + removeValue, AddScore.DECREASE_TOP_COLOR, "AddScore");
        UI_VIEW.UpdatePoint();
    }

    // 획들한 점수 합산
    public static void ApplyWaveData()
    {
        // Score and coin are overwritten with this wave's values, while elapsed time accumulates
        // across waves.
        BaseSingleton<GameData>.instance.TotalScore = BaseSingleton<GameData>.instance.CurrentWaveScore;
        BaseSingleton<GameData>.instance.TotalCoin = BaseSingleton<GameData>.instance.CurrentWaveCoin;
        // Must be called once per wave, or the elapsed time is counted twice.
        BaseSingleton<GameData>.instance.TotalElapsedTime += BaseSingleton<GameData>.instance.CurrentWaveElapsedTime;
    }

    /// <summary>
    /// Resets only the time and danger counters; score, coin and fish counts are left untouched.
    /// </summary>
    public static void InitWaveData()
    {
        BaseSingleton<GameData>.instance.CurrentWaveElapsedTime = 0;
        BaseSingleton<GameData>.instance.CurrentWaveDangerCount = 0;
    }

    public static void CreateCoin(Vector3 start)
    {
        Vector3 end = start + new Vector3(0, 50, 0);
        // The coin spawns at the origin under GAME_VIEW and jumps to 50 units above start; start
        // sets only the target.
        GameObject obj = Instantiate(Resources.Load("Prefabs/Coin"), Vector3.zero, Quaternion.Euler(Vector3.zero)) as GameObject;
        obj.transform.parent = GAME_VIEW.transform;
        obj.GetComponent<Coin>().Jump(end, end);
        // The coin value is credited at once, not when the animation ends.
        BaseSingleton<GameData>.Instance.CurrentWaveCoin += Define.COIN_SINGLE_VALUE;

        SoundManager.Instance.Play(GameSound.GET_COIN);
    }

    /// <summary>
    /// name picks the prefab under Prefabs/, which must carry an AddScore component; start is a
    /// local position inside GAME_VIEW, its z taken from one of the LAYER_ depths by the callers
    /// shown.
    /// </summary>
    public static void ShowDisplayScore(Vector3 start, string score, Color color, string name)
    {
        GameObject obj = Instantiate(Resources.Load("Prefabs/" + name), Vector3.zero, Quaternion.Euler(Vector3.zero)) as GameObject;
        obj.transform.parent = GAME_VIEW.transform;
        obj.transform.localPosition = start;
        AddScore addScore = obj.GetComponent<AddScore>();
        addScore.Score(score);
        addScore.Show(color);
    }

    public static void ClearEffectList()
    {
        foreach (GameObject target in BaseSingleton<GameData>.instance.CurrentWaveEffectList)
        {
            DestroyObject(target);
        }
        // Clearing after destroying drops the stale references, so the next wave starts with an
        // empty list.
        BaseSingleton<GameData>.instance.CurrentWaveEffectList.Clear();
    }
}
