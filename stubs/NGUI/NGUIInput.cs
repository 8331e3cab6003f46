// Part of the small working replacement for the NGUI UI kit: events, buttons and input controls.
using System.Collections.Generic;
using UnityEngine;

/// <summary>Touch state and event targets; events reach objects as messages (OnClick, OnPress, ...).</summary>
public class UICamera : MonoBehaviour
{
    public enum ClickNotification { None, Always, BasedOnDelta }

    public class MouseOrTouch
    {
        public Vector2 pos;
        public Vector2 delta;
        public bool dragStarted;
        public ClickNotification clickNotification = ClickNotification.Always;
    }

    /// <summary>The touch being handled, or null outside of an event.</summary>
    public static MouseOrTouch currentTouch;
    public static RaycastHit lastHit;
    /// <summary>Receives the events that hit no object.</summary>
    public static GameObject fallThrough;
    /// <summary>Receives a copy of every event.</summary>
    public static GameObject genericEventHandler;
}

/// <summary>Turns an object's UI messages into delegate calls.</summary>
public class UIEventListener : MonoBehaviour
{
    public delegate void VoidDelegate(GameObject go);
    public delegate void BoolDelegate(GameObject go, bool state);
    public delegate void VectorDelegate(GameObject go, Vector2 delta);
    public delegate void ObjectDelegate(GameObject go, GameObject draggedObject);
    public delegate void InputDelegate(UIInput input);

    public VoidDelegate onClick;
    public BoolDelegate onPress;
    public VectorDelegate onDrag;
    public ObjectDelegate onDrop;
    /// <summary>Called when the text of the object's UIInput changes.</summary>
    public InputDelegate OnUIInputChange;

    void OnClick() { if (onClick != null) onClick(gameObject); }
    void OnPress(bool pressed) { if (onPress != null) onPress(gameObject, pressed); }
    void OnDrag(Vector2 delta) { if (onDrag != null) onDrag(gameObject, delta); }
    void OnDrop(GameObject go) { if (onDrop != null) onDrop(gameObject, go); }

    /// <summary>The object's listener, added if it has none.</summary>
    public static UIEventListener Get(GameObject go)
    {
        UIEventListener listener = go.GetComponent<UIEventListener>();
        if (listener == null) listener = go.AddComponent<UIEventListener>();
        return listener;
    }
}

/// <summary>Button; tweenTarget is the object it tints (itself unless set).</summary>
public class UIButton : MonoBehaviour
{
    public GameObject tweenTarget;

    void Awake() { if (tweenTarget == null) tweenTarget = gameObject; }
}

/// <summary>Button that swaps the sprite of its target by state; with no target, the first sprite on it or under it.</summary>
public class UIImageButton : MonoBehaviour
{
    public UISprite target;
    public UILabel TargetLabel;
    public string normalSprite;
    public string hoverSprite;
    public string pressedSprite;
    public string disabledSprite;

    [SerializeField] bool mEnabled = true;

    /// <summary>Whether the button takes clicks; follows its collider where it has one.</summary>
    public bool isEnabled
    {
        get
        {
            Collider col = GetComponent<Collider>();
            return col != null ? col.enabled : mEnabled;
        }
        set
        {
            mEnabled = value;
            Collider col = GetComponent<Collider>();
            if (col != null) col.enabled = value;
            UpdateImage();
        }
    }

    public void Enable(bool enable) { isEnabled = enable; }

    /// <summary>Shows the sprite of the current state (normal or disabled).</summary>
    public void UpdateImage()
    {
        if (target == null) return;
        if (isEnabled || string.IsNullOrEmpty(disabledSprite)) NormalImage();
        else target.spriteName = disabledSprite;
    }

    public void NormalImage()
    {
        if (target != null && !string.IsNullOrEmpty(normalSprite)) target.spriteName = normalSprite;
    }

    void OnEnable() { if (target == null) target = GetComponentInChildren<UISprite>(); UpdateImage(); }

    void OnPress(bool pressed)
    {
        if (target == null || !isEnabled) return;
        if (pressed && !string.IsNullOrEmpty(pressedSprite)) target.spriteName = pressedSprite;
        else NormalImage();
    }
}

/// <summary>Plays a click sound; nothing is played here.</summary>
public class UIButtonSound : MonoBehaviour
{
    /// <summary>The clips buttons play, set by the game.</summary>
    public static AudioClip[] audioClips;
}

/// <summary>Text entry; its text is the text of its label.</summary>
public class UIInput : MonoBehaviour
{
    public UILabel label;
    public int maxChars;
    /// <summary>Asks the input to take its label's text again (its text always is the label's here).</summary>
    public bool DoInit = true;

    [SerializeField] string mText = "";

    UILabel Label
    {
        get
        {
            if (label == null) label = GetComponentInChildren<UILabel>();
            return label;
        }
    }

    public string text
    {
        get { UILabel l = Label; return l != null ? l.text : mText; }
        set
        {
            string v = value ?? "";
            if (maxChars > 0 && v.Length > maxChars) v = v.Substring(0, maxChars);
            string old = text;
            mText = v;
            UILabel l = Label;
            if (l != null) l.text = v;
            DoInit = false;
            if (old != v)
            {
                UIEventListener listener = GetComponent<UIEventListener>();
                if (listener != null && listener.OnUIInputChange != null) listener.OnUIInputChange(this);
            }
        }
    }
}

/// <summary>Check box: a click toggles it; a change is reported to onStateChange.</summary>
public class UICheckbox : MonoBehaviour
{
    public delegate void OnStateChange(bool state);

    public OnStateChange onStateChange;

    [SerializeField] bool mChecked = true;

    public bool isChecked
    {
        get { return mChecked; }
        set
        {
            if (mChecked == value) return;
            mChecked = value;
            if (onStateChange != null) onStateChange(value);
        }
    }

    void OnClick() { if (enabled) isChecked = !isChecked; }
}

/// <summary>Slider with a value from 0 to 1.</summary>
public class UISlider : MonoBehaviour
{
    [SerializeField] float mValue = 1f;

    public float sliderValue { get { return mValue; } set { mValue = Mathf.Clamp01(value); } }
}

/// <summary>Scroll bar with a value from 0 to 1; a change is reported to onChange.</summary>
public class UIScrollBar : MonoBehaviour
{
    public delegate void OnScrollBarChange(UIScrollBar sb);

    public OnScrollBarChange onChange;

    [SerializeField] float mValue;
    [SerializeField] float mSize = 1f;

    public float scrollValue
    {
        get { return mValue; }
        set
        {
            float v = Mathf.Clamp01(value);
            if (v == mValue) return;
            mValue = v;
            if (onChange != null) onChange(this);
        }
    }

    public float barSize { get { return mSize; } set { mSize = Mathf.Clamp01(value); } }
}

/// <summary>Pop-up list: keeps its items and selection; a new selection is reported.</summary>
public class UIPopupList : MonoBehaviour
{
    public delegate void OnSelectionChange(string item);

    public List<string> items = new List<string>();
    public OnSelectionChange onSelectionChange;

    [SerializeField] string mSelection;

    public string selection
    {
        get { return mSelection; }
        set
        {
            if (mSelection == value) return;
            mSelection = value;
            if (onSelectionChange != null) onSelectionChange(value);
        }
    }
}

/// <summary>Sprite that follows the pointer while dragging; kept only as state.</summary>
public static class UICursor
{
    static UIAtlas mAtlas;
    static string mSprite;

    public static void Set(UIAtlas atlas, string sprite) { mAtlas = atlas; mSprite = sprite; }

    public static void Clear() { mAtlas = null; mSprite = null; }
}

/// <summary>Drags a target with the pointer: a drag moves it by the touch's move (a pixel is a unit of the UI root).</summary>
public class UIDragObject : MonoBehaviour
{
    public Transform target;

    public void OnPress(bool pressed) { }

    void OnDrag(Vector2 delta)
    {
        if (enabled && target != null) target.position += Vector3.Scale(new Vector3(delta.x, delta.y, 0f), target.root.localScale);
    }

    /// <summary>Keeps the target where it is (there is no drag to settle).</summary>
    public void FixTargetPosition() { }
}

/// <summary>Scrollable panel content; keeps its scroll bars and drag settings.</summary>
public class UIDraggablePanel : MonoBehaviour
{
    public delegate void OnDragFinished();

    /// <summary>Axes the content moves along.</summary>
    public Vector3 scale = new Vector3(0f, 1f, 0f);
    public bool disableDragIfFits;
    public UIScrollBar horizontalScrollBar;
    public UIScrollBar verticalScrollBar;
    public Vector3 currentMomentum = Vector3.zero;
    public OnDragFinished onDragFinished;

    /// <summary>Whether the content is taller than the panel's clip area.</summary>
    public bool shouldMoveVertically
    {
        get
        {
            UIPanel panel = GetComponent<UIPanel>();
            if (panel == null || panel.clipRange.w <= 0f) return false;
            return NGUIMath.CalculateRelativeWidgetBounds(transform).size.y > panel.clipRange.w;
        }
    }

    /// <summary>Back to the start of the content.</summary>
    public void ResetPosition() { SetDragAmount(0f, 0f, true); }

    /// <summary>Sets the scroll position (0..1 on each axis) through the scroll bars.</summary>
    public void SetDragAmount(float x, float y, bool updateScrollbars)
    {
        currentMomentum = Vector3.zero;
        if (!updateScrollbars) return;
        if (horizontalScrollBar != null) horizontalScrollBar.scrollValue = x;
        if (verticalScrollBar != null) verticalScrollBar.scrollValue = y;
    }

    /// <summary>Scrolls by delta (a fraction of the content) along the panel's axis.</summary>
    public void Scroll(float delta)
    {
        if (scale.y != 0f && verticalScrollBar != null) verticalScrollBar.scrollValue -= delta;
        else if (scale.x != 0f && horizontalScrollBar != null) horizontalScrollBar.scrollValue -= delta;
    }

    /// <summary>Pointer down or up on the content; a release ends the drag.</summary>
    public void Press(bool pressed)
    {
        if (!pressed && onDragFinished != null) onDragFinished();
    }
}

/// <summary>Lets a press on this object drag its panel.</summary>
public class UIDragPanelContents : MonoBehaviour
{
    public UIDraggablePanel draggablePanel;

    void OnPress(bool pressed)
    {
        if (enabled && draggablePanel != null) draggablePanel.Press(pressed);
    }
}
