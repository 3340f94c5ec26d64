// Stand-in for 2D Toolkit (tk2d): sprites keep their colour and the sprite set by name, text meshes
// their text, and animators step through their clips' frames in scaled time and report when a clip
// that does not loop has played through. Nothing is drawn.
using System;
using System.Linq;
using UnityEngine;

public class tk2dBaseSprite : MonoBehaviour
{
    public Color color = Color.white;
    public string spriteName;

    public void SetSprite(string name) { spriteName = name; }
}

public class tk2dSprite : tk2dBaseSprite { }

public class tk2dTextMesh : MonoBehaviour
{
    public string text = string.Empty;
    public Color color = Color.white;
}

public class tk2dSpriteAnimationClip
{
    public string name;
    public float fps;
    public int frames;
    public bool loop;

    public tk2dSpriteAnimationClip(string name, float fps, int frames, bool loop)
    {
        this.name = name;
        this.fps = fps;
        this.frames = frames;
        this.loop = loop;
    }
}

public class tk2dSpriteAnimator : MonoBehaviour
{
    // The first clip is the default one that Play() starts.
    public tk2dSpriteAnimationClip[] clips = new tk2dSpriteAnimationClip[0];
    public bool playAutomatically;
    public Action<tk2dSpriteAnimator, tk2dSpriteAnimationClip> AnimationCompleted;

    private tk2dSpriteAnimationClip m_clip;
    private float m_fps;
    private float m_time;
    private bool m_playing;

    public bool Playing { get { return m_playing; } }
    public float ClipFps { get { return m_fps; } set { m_fps = value; } }
    public tk2dBaseSprite Sprite { get { return GetComponent<tk2dBaseSprite>(); } }

    void Start()
    {
        if (playAutomatically)
            Play();
    }

    void Update()
    {
        if (!m_playing)
            return;
        m_time += Time.deltaTime;
        if (!m_clip.loop && m_time * m_fps >= m_clip.frames)
        {
            m_playing = false;
            if (AnimationCompleted != null)
                AnimationCompleted(this, m_clip);
        }
    }

    public void Play() { Play(m_clip ?? clips[0]); }

    public void Play(string name) { Play(clips.First(c => c.name == name)); }

    // A clip that is already playing goes on rather than restarting.
    private void Play(tk2dSpriteAnimationClip clip)
    {
        if (m_playing && m_clip == clip)
            return;
        m_clip = clip;
        m_fps = clip.fps;
        m_time = 0;
        m_playing = true;
    }

    public void Stop() { m_playing = false; }

    public bool IsPlaying(string name) { return m_playing && m_clip.name == name; }

    public void SetFrame(int frame) { m_time = m_fps > 0 ? frame / m_fps : 0; }
}

/// <summary>
/// The older animated sprite: it plays its clip once from the start, then calls
/// animationCompleteDelegate.
/// </summary>
public class tk2dAnimatedSprite : tk2dSprite
{
    public delegate void AnimationCompleteDelegate(tk2dAnimatedSprite sprite, int clipId);

    public tk2dSpriteAnimationClip clip;
    public int clipId;
    public AnimationCompleteDelegate animationCompleteDelegate;

    private float m_time;
    private bool m_done;

    void Update()
    {
        if (m_done)
            return;
        m_time += Time.deltaTime;
        if (m_time * clip.fps >= clip.frames)
        {
            m_done = true;
            if (animationCompleteDelegate != null)
                animationCompleteDelegate(this, clipId);
        }
    }
}
