// Stand-in for 2D Toolkit's sprite animation. A library holds clips by name; its placeholder file
// may name clips, one a line: "Name loop|once [frames] [fps]", and "* loop|once" sets the kind of
// every clip it does not name (by default a clip plays once, 15 frames at 30 a second). The
// animator plays a clip for its length in game time and then calls AnimationCompleted.
using System;
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;

public class tk2dSpriteAnimationClip {
    public enum WrapMode { Loop, LoopSection, Once, PingPong, RandomFrame, RandomLoop, Single }

    public string name;
    public float fps = 30;
    public int frameCount = 15;
    public WrapMode wrapMode = WrapMode.Once;

    public float Duration {
        get { return frameCount / fps; }
    }
}

public class tk2dSpriteAnimation : UnityEngine.Object {
    readonly Dictionary<string, tk2dSpriteAnimationClip> clips = new Dictionary<string, tk2dSpriteAnimationClip>();
    tk2dSpriteAnimationClip defaults = new tk2dSpriteAnimationClip();

    internal static tk2dSpriteAnimation FromText(string text) {
        tk2dSpriteAnimation library = new tk2dSpriteAnimation();
        foreach (string raw in text.Split('\n')) {
            string[] parts = raw.Trim().Split(new char[] { ' ', '\t' }, StringSplitOptions.RemoveEmptyEntries);
            if (parts.Length < 2) {
                continue;
            }
            tk2dSpriteAnimationClip clip = new tk2dSpriteAnimationClip();
            clip.name = parts[0];
            clip.wrapMode = parts[1] == "loop" ? tk2dSpriteAnimationClip.WrapMode.Loop : tk2dSpriteAnimationClip.WrapMode.Once;
            if (parts.Length > 2) {
                clip.frameCount = int.Parse(parts[2], CultureInfo.InvariantCulture);
            }
            if (parts.Length > 3) {
                clip.fps = float.Parse(parts[3], CultureInfo.InvariantCulture);
            }
            if (clip.name == "*") {
                library.defaults = clip;
            } else {
                library.clips[clip.name] = clip;
            }
        }
        return library;
    }

    /// <summary>
    /// An unknown name makes and stores a new clip from the "*" defaults here, where 2D Toolkit
    /// returns null, so playing any name never fails.
    /// </summary>
    public tk2dSpriteAnimationClip GetClipByName(string name) {
        tk2dSpriteAnimationClip clip;
        if (!clips.TryGetValue(name, out clip)) {
            clip = new tk2dSpriteAnimationClip();
            clip.name = name;
            clip.wrapMode = defaults.wrapMode;
            clip.frameCount = defaults.frameCount;
            clip.fps = defaults.fps;
            clips[name] = clip;
        }
        return clip;
    }
}

public class tk2dSpriteAnimator : MonoBehaviour {
    public tk2dSpriteAnimation Library;
    public string DefaultClip = "";
    public bool playAutomatically;
    public Action<tk2dSpriteAnimator, tk2dSpriteAnimationClip> AnimationCompleted;
    tk2dSpriteAnimationClip current;
    float clipTime;
    bool playing;

    public tk2dSpriteAnimationClip CurrentClip {
        get { return current; }
    }

    public bool Playing {
        get { return playing; }
    }

    public bool IsPlaying(string name) {
        return playing && current != null && current.name == name;
    }

    void Start() {
        if (playAutomatically && DefaultClip.Length > 0) {
            Play(DefaultClip);
        }
    }

    public void Play() {
        if (current != null) {
            Play(current.name);
        } else if (DefaultClip.Length > 0) {
            Play(DefaultClip);
        }
    }

    public void Play(string name) {
        PlayFromFrame(name, 0);
    }

    public void PlayFromFrame(int frame) {
        if (current != null) {
            PlayFromFrame(current.name, frame);
        } else if (DefaultClip.Length > 0) {
            PlayFromFrame(DefaultClip, frame);
        }
    }

    public void PlayFromFrame(string name, int frame) {
        if (Library == null) {
            UnityEngine.Debug.LogError("tk2dSpriteAnimator: no library to play " + name);
            return;
        }
        current = Library.GetClipByName(name);
        clipTime = frame / current.fps;
        playing = true;
    }

    public void Stop() {
        playing = false;
    }

    /// <summary>
    /// Only the clock advances here and no sprite frame is ever set, where 2D Toolkit's animator
    /// changes the sprite as frames pass.
    /// </summary>
    void Update() {
        if (!playing || current == null) {
            return;
        }
        clipTime += Time.deltaTime;
        if (current.wrapMode != tk2dSpriteAnimationClip.WrapMode.Once || clipTime < current.Duration) {
            return;
        }
        playing = false;
        if (AnimationCompleted != null) {
            AnimationCompleted(this, current);
        }
    }
}
