// Part of the small working replacement for the NGUI UI kit: widgets (sprites, labels, fonts, atlases, panels).
using System.Collections.Generic;
using UnityEngine;

/// <summary>Base of everything that shows on screen; keeps colour and depth.</summary>
public class UIWidget : MonoBehaviour
{
    [SerializeField] Color mColor = Color.white;
    [SerializeField] int mDepth;

    public Color color { get { return mColor; } set { mColor = value; } }

    public float alpha
    {
        get { return mColor.a; }
        set { Color c = mColor; c.a = value; mColor = c; }
    }

    public int depth { get { return mDepth; } set { mDepth = value; } }

    /// <summary>Size of the widget before its transform's scale: one unit for sprites.</summary>
    public virtual Vector2 relativeSize { get { return new Vector2(1f, 1f); } }

    /// <summary>Nothing is drawn, so the size is left as it is.</summary>
    public virtual void MakePixelPerfect() { }
}

/// <summary>Holds the sprites of a texture; nothing is loaded.</summary>
public class UIAtlas : MonoBehaviour
{
}

/// <summary>Sprite widget: keeps the atlas, sprite name and fill amount it is given.</summary>
public class UISprite : UIWidget
{
    public enum Type { Simple, Sliced, Tiled, Filled }

    [SerializeField] UIAtlas mAtlas;
    [SerializeField] string mSpriteName = "";
    [SerializeField] float mFillAmount = 1f;
    bool mGray;

    public virtual Type type { get { return Type.Simple; } }

    public UIAtlas atlas { get { return mAtlas; } set { mAtlas = value; } }

    public string spriteName { get { return mSpriteName; } set { mSpriteName = value; } }

    public float fillAmount { get { return mFillAmount; } set { mFillAmount = Mathf.Clamp01(value); } }

    /// <summary>Shows the sprite grey (or not); kept only as state since nothing is drawn.</summary>
    public void SetGray(bool gray) { mGray = gray; }
}

public class UISlicedSprite : UISprite
{
    public override Type type { get { return Type.Sliced; } }
}

public class UIFilledSprite : UISprite
{
    public override Type type { get { return Type.Filled; } }
}

/// <summary>Bitmap font: measures text; half a unit per narrow character, one per wide one.</summary>
public class UIFont : MonoBehaviour
{
    public enum SymbolStyle { None, Uncolored, Colored }

    public int size = 16;

    public float pixelSize = 1f;

    /// <summary>Printed size in font units (width of the longest line, number of lines).</summary>
    public Vector2 CalculatePrintedSize(string text, bool encoding, SymbolStyle symbolStyle)
    {
        return Measure(text, encoding);
    }

    internal static Vector2 Measure(string text, bool encoding)
    {
        if (string.IsNullOrEmpty(text)) return new Vector2(0f, 0f);
        float width = 0f, line = 0f;
        int lines = 1;
        for (int i = 0; i < text.Length; ++i)
        {
            char c = text[i];
            if (c == '\n') { lines++; line = 0f; continue; }
            if (encoding && c == '[')
            {
                int end = text.IndexOf(']', i);
                if (end > i && IsTag(text.Substring(i + 1, end - i - 1))) { i = end; continue; }
            }
            line += c < 0x2E80 ? 0.5f : 1f;
            if (line > width) width = line;
        }
        return new Vector2(width, lines);
    }

    static bool IsTag(string s)
    {
        if (s == "-") return true;
        if (s.Length != 6) return false;
        foreach (char c in s)
            if (!System.Uri.IsHexDigit(c)) return false;
        return true;
    }
}

/// <summary>Text widget: keeps the text, colour and font settings the game gives it.</summary>
public class UILabel : UIWidget
{
    /// <summary>Fonts picked by index from UIFonts.</summary>
    public enum DynamicFont { None, LeadShipLevel, ChildShipLevel }

    /// <summary>The fonts of the current language, indexed by DynamicFont.</summary>
    public static UIFont[] UIFonts;

    [SerializeField] string mText = "";
    [SerializeField] UIFont mFont;
    [SerializeField] DynamicFont mDynamicFont;
    [SerializeField] int mKey;

    public int lineWidth;
    public bool supportEncoding = true;
    public UIFont.SymbolStyle symbolStyle = UIFont.SymbolStyle.Uncolored;
    public bool password;
    public bool HasLink;

    public string text { get { return mText; } set { mText = value ?? ""; } }

    public UIFont font { get { return mFont; } set { mFont = value; } }

    /// <summary>Picks the font of this index from UIFonts.</summary>
    public DynamicFont dynamicFont
    {
        get { return mDynamicFont; }
        set
        {
            mDynamicFont = value;
            int i = (int)value;
            if (UIFonts != null && i >= 0 && i < UIFonts.Length && UIFonts[i] != null) mFont = UIFonts[i];
        }
    }

    /// <summary>Text id: setting it shows the localized text of that id.</summary>
    public int key
    {
        get { return mKey; }
        set { mKey = value; text = Localization.instance.Get(value.ToString()); }
    }

    public override Vector2 relativeSize { get { return UIFont.Measure(mText, supportEncoding); } }

    /// <summary>The link of the text ([url=...]...[/url]); nothing is laid out, so the first one.</summary>
    public string GetUrlAtPosition(Vector3 worldPos)
    {
        if (!HasLink || string.IsNullOrEmpty(mText)) return null;
        int i = mText.IndexOf("[url=");
        if (i < 0) return null;
        int end = mText.IndexOf(']', i);
        return end < 0 ? null : mText.Substring(i + 5, end - i - 5);
    }
}

/// <summary>Groups widgets; keeps its alpha and clip range.</summary>
public class UIPanel : MonoBehaviour
{
    [SerializeField] float mAlpha = 1f;

    public Vector4 clipRange;
    public bool widgetsAreStatic;

    public float alpha { get { return mAlpha; } set { mAlpha = Mathf.Clamp01(value); } }
}
