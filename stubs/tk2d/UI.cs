// Stand-in for 2D Toolkit's UI: buttons (tk2dUIItem), the scrollbar, the tween item and the UI
// clock. tk2d's UI manager, which hit-tests the pointer against colliders, is replaced by Press and
// Release, which the host (or a test) calls on the item it taps.
using System;
using UnityEngine;

public static class tk2dUITime {
    /// <summary>The frame's length, unscaled: UI keeps moving while the game is paused.</summary>
    public static float deltaTime {
        get { return Time.unscaledDeltaTime; }
    }
}

public class tk2dUIItem : MonoBehaviour {
    public GameObject sendMessageTarget;
    public string SendMessageOnDownMethodName = "";
    public string SendMessageOnReleaseMethodName = "";
    public string SendMessageOnClickMethodName = "";

    public event Action OnDown;
    public event Action OnRelease;
    public event Action OnClick;
    public event Action<tk2dUIItem> OnDownUIItem;
    public event Action<tk2dUIItem> OnReleaseUIItem;
    public event Action<tk2dUIItem> OnClickUIItem;

    bool pressed;

    public bool IsPressed {
        get { return pressed; }
    }

    /// <summary>True when a tap can reach it: active, enabled, and its collider (if any) on.</summary>
    public bool IsTappable {
        get {
            Collider c = collider;
            return this && gameObject.activeInHierarchy && enabled && (c == null || c.enabled);
        }
    }

    /// <summary>The pointer goes down on this item.</summary>
    public void Press() {
        pressed = true;
        if (OnDown != null) {
            OnDown();
        }
        if (OnDownUIItem != null) {
            OnDownUIItem(this);
        }
        Send(SendMessageOnDownMethodName);
    }

    /// <summary>The pointer goes up; a click when it is still over the item.</summary>
    public void Release(bool click) {
        if (!pressed) {
            return;
        }
        pressed = false;
        if (OnRelease != null) {
            OnRelease();
        }
        if (OnReleaseUIItem != null) {
            OnReleaseUIItem(this);
        }
        Send(SendMessageOnReleaseMethodName);
        if (!click || !this) {
            return;
        }
        if (OnClick != null) {
            OnClick();
        }
        if (OnClickUIItem != null) {
            OnClickUIItem(this);
        }
        Send(SendMessageOnClickMethodName);
    }

    void Send(string methodName) {
        if (sendMessageTarget != null && !string.IsNullOrEmpty(methodName)) {
            sendMessageTarget.SendMessage(methodName, this);
        }
    }
}

public class tk2dUITweenItem : MonoBehaviour { }

/// <summary>A scrollbar: dragging its thumb by its length moves Value from 0 to 1, and each move is
/// reported through OnScroll and SendMessageOnScrollMethodName. Setting Value in code reports nothing.
/// The thumb stands at Value times the length along x from the scrollbar's origin, its end at 0.</summary>
public class tk2dUIScrollbar : MonoBehaviour {
    public tk2dUIItem thumbBtn;
    public float length = 200;
    public GameObject sendMessageTarget;
    public string SendMessageOnScrollMethodName = "";
    public event Action<tk2dUIScrollbar> OnScroll;
    [SerializeField] float value;
    bool dragging;
    float dragStartValue;
    float dragStartX;

    public float Value {
        get { return value; }
        set {
            this.value = Mathf.Clamp01(value);
            PlaceThumb();
        }
    }

    void PlaceThumb() {
        if (thumbBtn != null) {
            Vector3 position = thumbBtn.transform.localPosition;
            position.x = value * length;
            thumbBtn.transform.localPosition = position;
        }
    }

    void Awake() {
        if (thumbBtn != null) {
            thumbBtn.OnDown += OnThumbDown;
            thumbBtn.OnRelease += OnThumbRelease;
        }
    }

    void OnThumbDown() {
        dragging = true;
        dragStartValue = value;
        dragStartX = Input.mousePosition.x;
    }

    void OnThumbRelease() {
        Update();
        dragging = false;
    }

    void Update() {
        if (!dragging) {
            return;
        }
        float newValue = Mathf.Clamp01(dragStartValue + (Input.mousePosition.x - dragStartX) / length);
        if (newValue == value) {
            return;
        }
        Value = newValue;
        if (OnScroll != null) {
            OnScroll(this);
        }
        if (sendMessageTarget != null && SendMessageOnScrollMethodName.Length > 0) {
            sendMessageTarget.SendMessage(SendMessageOnScrollMethodName, this);
        }
    }
}
