// The start example: it does the host's part and no more. It creates the start scene's root
// objects ("Manager", "Audios", "WaitBg"), runs frames, and turns the user's commands into input:
//   tap PATH          a tap on the tk2dUIItem of the active object at PATH
//   drag PATH DX DY   press on that item, move the pointer by DX, DY over some frames, release
//   key NAME          a key (e.g. Escape) held for one frame
//   wait N            run N frames
//   show              print the screen: each active object that draws (path, position, sprite
//                     or text)
// Tests start the game through the same code.
using System;
using System.Globalization;
using System.IO;
using System.Text;
using UnityEngine;

public class GameHost {
    /// <summary>Frames run after each tap, drag or key, so that what it started can settle.</summary>
    public const int SettleFrames = 25;
    const int DragFrames = 10;
    const int BootFrameLimit = 2000;

    /// <summary>Creates the start scene with the prefs kept in the given folder, and runs frames
    /// until the home screen is up.</summary>
    public static GameHost Boot(string prefsFolder) {
        Engine.Reset();
        PlayerPrefs.SetFolder(prefsFolder);

        GameObject audios = new GameObject("Audios");
        AudioSource background = AddAudioChild(audios, "Background");
        background.loop = true;
        AddAudioChild(audios, "Sound");
        audios.AddComponent<AudioController>();

        new GameObject("WaitBg");

        GameObject manager = new GameObject("Manager");
        manager.AddComponent<Profile>();
        manager.AddComponent<PurchaseController>();
        manager.AddComponent<UIMidlt>();

        GameHost host = new GameHost();
        for (int i = 0; i < BootFrameLimit && GameObject.Find("homeUI(Clone)") == null; i++) {
            Engine.Frame();
        }
        Engine.Frames(2);
        return host;
    }

    static AudioSource AddAudioChild(GameObject parent, string name) {
        GameObject child = new GameObject(name);
        child.transform.parent = parent.transform;
        AudioSource source = child.AddComponent<AudioSource>();
        source.playOnAwake = false;
        return source;
    }

    /// <summary>The tappable item of the active object at path, or null with the reason in error.</summary>
    public tk2dUIItem FindItem(string path, out string error) {
        GameObject go = GameObject.Find(path);
        error = null;
        if (go == null) {
            error = "no active object " + path;
            return null;
        }
        tk2dUIItem item = go.GetComponent<tk2dUIItem>();
        if (item == null) {
            error = path + " is not a button";
        } else if (!item.IsTappable) {
            error = path + " can't be tapped now";
        }
        return error == null ? item : null;
    }

    public void Tap(string path) {
        Vector3 position = Press(path);
        Release(position, true);
    }

    public void Drag(string path, float dx, float dy) {
        Vector3 start = Press(path);
        Vector3 position = start;
        for (int i = 1; i <= DragFrames; i++) {
            position = start + new Vector3(dx * i / DragFrames, dy * i / DragFrames, 0);
            Input.SetPointer(position, true);
            Input.SetTouches(TouchAt(position, TouchPhase.Moved));
            Engine.Frame();
        }
        Release(position, dx == 0 && dy == 0);
    }

    tk2dUIItem pressed;

    // The pointer goes down on the item at path, for one frame; gives where.
    public Vector3 Press(string path) {
        string error;
        pressed = FindItem(path, out error);
        if (pressed == null) {
            throw new InvalidOperationException(error);
        }
        Vector3 position = pressed.transform.position;
        Input.SetPointer(position, true);
        Input.SetTouches(TouchAt(position, TouchPhase.Began));
        pressed.Press();
        Engine.Frame();
        return position;
    }

    // The pointer goes up at position, then the frames run until things settle.
    public void Release(Vector3 position, bool click) {
        Input.SetPointer(position, false);
        Input.SetTouches(TouchAt(position, TouchPhase.Ended));
        pressed.Release(click);
        Engine.Frame();
        Input.SetTouches();
        Engine.Frames(SettleFrames);
    }

    static Touch TouchAt(Vector3 position, TouchPhase phase) {
        Touch touch = new Touch();
        touch.position = position;
        touch.phase = phase;
        return touch;
    }

    /// <summary>A key held down for some frames (one by default), then the frames run until things settle.</summary>
    public void Key(string name, int frames = 1) {
        KeyCode key = (KeyCode)Enum.Parse(typeof(KeyCode), name, true);
        Input.HoldKey(key);
        Engine.Frames(frames);
        Input.ReleaseKey(key);
        Engine.Frames(SettleFrames);
    }

    public void Wait(int frames) {
        Engine.Frames(frames);
    }

    /// <summary>The screen: each active object that draws, by path, with its sprite or text.</summary>
    public string Show() {
        StringBuilder sb = new StringBuilder();
        foreach (GameObject root in Engine.Roots) {
            ShowTree(root.transform, root.name, sb);
        }
        return sb.ToString();
    }

    static void ShowTree(Transform t, string path, StringBuilder sb) {
        if (!t.gameObject.activeSelf) {
            return;
        }
        Renderer renderer = t.renderer;
        Vector3 scale = t.lossyScale;
        if (renderer != null && renderer.enabled && scale.x != 0 && scale.y != 0) {
            tk2dBaseSprite sprite = t.GetComponent<tk2dBaseSprite>();
            tk2dTextMesh text = t.GetComponent<tk2dTextMesh>();
            Vector3 p = t.position;
            string at = string.Format(CultureInfo.InvariantCulture, " ({0:0},{1:0})", p.x, p.y);
            if (sprite != null) {
                tk2dSpriteAnimator animator = t.GetComponent<tk2dSpriteAnimator>();
                string clip = animator != null && animator.Playing ? " (clip " + animator.CurrentClip.name + ")" : "";
                sb.Append(path).Append(at).Append(": sprite ").Append(sprite.spriteName).Append(clip).Append('\n');
            }
            if (text != null) {
                sb.Append(path).Append(at).Append(": text \"").Append(text.text.Replace("\n", "\\n")).Append("\"\n");
            }
        }
        foreach (Transform child in t) {
            ShowTree(child, path + "/" + child.name, sb);
        }
    }

    /// <summary>Runs one command line; what it prints goes to output.</summary>
    public void Run(string line, TextWriter output) {
        string[] parts = line.Trim().Split(new char[] { ' ', '\t' }, StringSplitOptions.RemoveEmptyEntries);
        if (parts.Length == 0 || parts[0].StartsWith("#")) {
            return;
        }
        // A path may hold spaces ("TowerButton (Eggplant0)"): it is all that stands between the
        // command and its numbers.
        int numbers = parts[0] == "drag" ? 2 : 0;
        string path = string.Join(" ", parts, 1, Math.Max(parts.Length - 1 - numbers, 0));
        try {
            switch (parts[0]) {
                case "tap":
                    Tap(path);
                    break;
                case "drag":
                    Drag(path, Number(parts[parts.Length - 2]), Number(parts[parts.Length - 1]));
                    break;
                case "key":
                    Key(parts[1]);
                    break;
                case "wait":
                    Wait(int.Parse(parts[1], CultureInfo.InvariantCulture));
                    break;
                case "show":
                    output.Write(Show());
                    output.WriteLine("--");
                    break;
                default:
                    output.WriteLine("unknown command: " + parts[0]);
                    break;
            }
        } catch (InvalidOperationException e) {
            output.WriteLine(e.Message);
        } catch (IndexOutOfRangeException) {
            output.WriteLine("missing argument: " + line.Trim());
        }
    }

    static float Number(string text) {
        return float.Parse(text, CultureInfo.InvariantCulture);
    }
}
