/*
 * Loads each game sound into its own AudioSource and plays it by its Resources path. Init must run
 * first: addSound makes a child object per path and stores its source in a static dictionary keyed
 * by that path, and the play, stop and volume calls look sources up there. The play and pause
 * calls return at once while GameData's IsSound is off. One background track is tracked in
 * playingBgm, which PlayBgm replaces and PauseBgm pauses and resumes.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Bounds of the AudioSource 0 to 1 volume scale.
/// </summary>
public class SoundVolume
{
	public static float MIN = 0.0f;
    public static float MAX = 1.0f;
}

/// <summary>
/// Resources paths of the audio clips; each also serves as the key of its AudioSource.
/// </summary>
public class GameSound
{
    public static string BUTTON_CLICK = "Sounds/Button_click";
    public static string FISH_JUMP = "Sounds/Fish_jump";
    public static string GET_COIN = "Sounds/Get_coin";
    public static string READY_BGM = "Sounds/Item_loop";
    public static string MAMA_HIT = "Sounds/Mama_hit";
    public static string GAME_BGM = "Sounds/Next";
    public static string INK_SHOT = "Sounds/Octopus_hit+ink_shot";
    public static string PENGUIN_DROP = "Sounds/Penguin_drop";
    public static string PENGUIN_FLY = "Sounds/Penguin_fly";
    public static string STAGE_FINISH = "Sounds/Stage_finish";
    public static string START_GAME = "Sounds/Start_game";
    public static string UNCLE_OCTOPUS_RISE = "Sounds/Uncle_Octopus_rise";
    public static string MAIN_BGM = "Sounds/Welcome to the Show";
    public static string WARNING = "Sounds/warning";
    public static string TIME_COUNT = "Sounds/beep";
    public static string TIME_END = "Sounds/countdown10";
}

public class SoundManager : MonoBehaviour
{
	private static SoundManager s_Instance = null;

    public static SoundManager Instance
	{
		get {
			// Reuses a manager already in the scene, otherwise creates one on a new SoundManager
			// object.
			if(s_Instance == null){
				s_Instance = FindObjectOfType(typeof(SoundManager)) as SoundManager;
			}
			if(s_Instance == null){
				GameObject obj = new GameObject("SoundManager");
				s_Instance = obj.AddComponent(typeof(SoundManager)) as SoundManager;
			}
			return s_Instance;
		}
	}	
	
	void Start(){
		// Keeps the manager and its child sources alive across scene loads.
		DontDestroyOnLoad(this);
	}
	void OnApplicationQuit(){
		s_Instance = null;
	}

	/// <summary>
	/// Static, so it is shared by every manager instance.
	/// </summary>
	static Dictionary<string, AudioSource> m_AudioSource = new Dictionary<string, AudioSource>();

    public AudioSource playingBgm;
    /// <summary>
    /// Playback position saved by PauseBgm(true) and restored on resume.
    /// </summary>
    float pauseTime = 0.0f;
	
    public void Init()
    {
        addSound(GameSound.BUTTON_CLICK);
        addSound(GameSound.FISH_JUMP);
        addSound(GameSound.GET_COIN);
        addSound(GameSound.READY_BGM);
        addSound(GameSound.MAMA_HIT);
        addSound(GameSound.GAME_BGM);
        addSound(GameSound.INK_SHOT);
        addSound(GameSound.PENGUIN_DROP);
        addSound(GameSound.PENGUIN_FLY);
        addSound(GameSound.STAGE_FINISH);
        addSound(GameSound.START_GAME);
        addSound(GameSound.UNCLE_OCTOPUS_RISE);
        addSound(GameSound.MAIN_BGM);
        addSound(GameSound.WARNING);
        addSound(GameSound.TIME_COUNT);
        addSound(GameSound.TIME_END);

        // Volumes are set after loading, since addSound starts each source at full volume.
        SetVolume(GameSound.TIME_COUNT, 0.7f);

        SetVolume(GameSound.WARNING, 0.3f);

        SetVolume(GameSound.MAMA_HIT, 0.5f);
    }

	public void Play(string sound){
        if (BaseSingleton<GameData>.Instance.IsSound == false)
        {
            return;
        }

		// Unknown sounds are ignored rather than raising an error.
		if (m_AudioSource.ContainsKey(sound))
        {
			m_AudioSource[sound].Play();
		}
	}
	
	public void Play(string sound, bool loop){
        if(BaseSingleton<GameData>.Instance.IsSound == false)
        {
            return;
        }

		if(loop){
			// The loop flag stays on the source until a play without looping clears it.
			m_AudioSource[sound].loop = true;
			m_AudioSource[sound].Play();
		}
		else{
			if (m_AudioSource.ContainsKey(sound))
				m_AudioSource[sound].loop = false;
			Play(sound);
		}
	}

	public void Stop(string sound)
    {
		if (m_AudioSource.ContainsKey(sound)) 
        {
			m_AudioSource[sound].Stop();
		}
	}

	public void PlayBgm(string sound, bool loop)
    {
        if (BaseSingleton<GameData>.Instance.IsSound == false)
        {
            return;
        }
        
        // Stopping first means that asking for the current track restarts it from the beginning.
        StopBgm();

		AudioSource bgm = m_AudioSource[sound];
		
		if (bgm.isPlaying == false && m_AudioSource.ContainsKey(sound)) 
        {
            playingBgm = bgm;

			bgm.loop = loop;
			bgm.volume = SoundVolume.MAX;

			bgm.Play();
		}
	}

    public void PauseBgm(bool flag)
    {
        if (BaseSingleton<GameData>.Instance.IsSound == false)
        {
            return;
        }

        if (playingBgm != null)
        {
            if (flag)
            {
                playingBgm.Pause();

                pauseTime = playingBgm.time;
            }
            else
            {
                playingBgm.Play();
                
                // e.g. paused at 42.5 seconds, resume plays and seeks back to 42.5, then clears
                // the saved time.
                playingBgm.time = pauseTime;

                pauseTime = 0;
            }
        }
    }
	
	public void PlayBgm(string sound){
        if (BaseSingleton<GameData>.Instance.IsSound == false)
        {
            return;
        }

		PlayBgm(sound, true);
	}
	
	public void StopBgm(){
		if (playingBgm != null) {
			playingBgm.Stop();
		}
	}
	
	public void SetVolume(string sound, float value){
		if (m_AudioSource.ContainsKey(sound)){
			m_AudioSource[sound].volume = value;
		}
	}

	public bool Playing(string sound){
		if (m_AudioSource.ContainsKey(sound) && m_AudioSource[sound].isPlaying){
			return true;
		}
		
		return false;
	}

	public AudioSource addSound(string sound){
		GameObject snd = new GameObject(sound);
		snd.transform.parent = this.gameObject.transform;
		
		AudioSource src = snd.AddComponent<AudioSource>();
		src.clip = Resources.Load(sound) as AudioClip;
		src.rolloffMode = AudioRolloffMode.Linear;
		src.volume = SoundVolume.MAX;
		
		// A missing clip throws after the child object and its source have already been made.
		if(src.clip == null){
			throw new System.Exception("Path Error : " + sound);
		}

		// A repeated path keeps the first source in the dictionary; the new one still exists as a
		// child but is never reached through it.
		if (!m_AudioSource.ContainsKey (sound)) {
			m_AudioSource.Add(sound, src);	
		}
		
		return src;
	}
}
