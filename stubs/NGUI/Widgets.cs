// Replacement of the NGUI toolkit's widgets (global namespace): labels, sprites, textures, panels,
// toggles, buttons, inputs, progress bars and scroll views hold their state; nothing is drawn.
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

[System.AttributeUsage(System.AttributeTargets.All)]
public sealed class DoNotObfuscateNGUIAttribute : System.Attribute { }

public class UIWidget : MonoBehaviour
{
    public enum Pivot { TopLeft, Top, TopRight, Left, Center, Right, BottomLeft, Bottom, BottomRight }

    [SerializeField] protected Color mColor = Color.white;
    [SerializeField] protected Pivot mPivot = Pivot.Center;
    [SerializeField] protected int mWidth = 100;
    [SerializeField] protected int mHeight = 100;
    [SerializeField] protected int mDepth;

    public Color color { get { return mColor; } set { mColor = value; } }
    public float alpha { get { return mColor.a; } set { mColor.a = value; } }
    public Pivot pivot { get { return mPivot; } set { mPivot = value; } }
    public int width { get { return mWidth; } set { mWidth = value; } }
    public int height { get { return mHeight; } set { mHeight = value; } }
    public int depth { get { return mDepth; } set { mDepth = value; } }

    /// <summary>Where the pivot sits in the widget, from (0,0) bottom-left to (1,1) top-right.</summary>
    public Vector2 pivotOffset
    {
        get
        {
            int p = (int)mPivot;
            return new Vector2((p % 3) * 0.5f, 1f - (p / 3) * 0.5f);
        }
    }

    public virtual void MakePixelPerfect() { }
}

public class UILabel : UIWidget
{
    [SerializeField] private string mText = "";

    public string text { get { return mText; } set { mText = value ?? ""; } }
}

public class UISpriteData
{
    public string name = "Sprite";
    public int x, y, width, height;
}

public class UIAtlas : MonoBehaviour
{
    [SerializeField] private List<UISpriteData> mSprites = new List<UISpriteData>();


    public UISpriteData GetSprite(string name)
    {
        return mSprites.FirstOrDefault(s => s.name == name);
    }
}

public class UISprite : UIWidget
{
    [SerializeField] private UIAtlas mAtlas;
    [SerializeField] private string mSpriteName = "";
    [SerializeField] private float mFillAmount = 1f;

    public UIAtlas atlas { get { return mAtlas; } set { mAtlas = value; } }
    public string spriteName { get { return mSpriteName; } set { mSpriteName = value; } }
    public float fillAmount { get { return mFillAmount; } set { mFillAmount = Mathf.Clamp01(value); } }

    public UISpriteData GetAtlasSprite()
    {
        return mAtlas != null ? mAtlas.GetSprite(mSpriteName) : null;
    }

    /// <summary>Takes the size of its sprite in the atlas.</summary>
    public override void MakePixelPerfect()
    {
        UISpriteData data = GetAtlasSprite();
        if (data == null) return;
        width = data.width;
        height = data.height;
    }
}

public class UITexture : UIWidget
{
    [SerializeField] private Texture mTexture;

    public Texture mainTexture { get { return mTexture; } set { mTexture = value; } }
}

public class UIPanel : MonoBehaviour
{
    [SerializeField] private int mDepth;
    [SerializeField] private float mAlpha = 1f;

    public int depth { get { return mDepth; } set { mDepth = value; } }
    public float alpha { get { return mAlpha; } set { mAlpha = Mathf.Clamp01(value); } }
}

public class UIRoot : MonoBehaviour { }

public class UIButton : MonoBehaviour
{
    [SerializeField] private bool mEnabled = true;

    /// <summary>A disabled button takes no taps.</summary>
    public bool isEnabled { get { return mEnabled; } set { mEnabled = value; } }
}

public class UIButtonScale : MonoBehaviour { }

public class UIProgressBar : MonoBehaviour
{
    [SerializeField] private float mValue = 1f;

    public float value { get { return mValue; } set { mValue = Mathf.Clamp01(value); } }
}

public class UIInput : MonoBehaviour
{
    public UILabel label;
    [SerializeField] private string mValue = "";

    /// <summary>The typed text; the label shows it.</summary>
    public string value
    {
        get { return mValue; }
        set { mValue = value ?? ""; if (label != null) label.text = mValue; }
    }
}

/// <summary>An on/off toggle; toggles of one group (not 0) under the same root keep one on, unless optionCanBeNone.</summary>
public class UIToggle : MonoBehaviour
{
    public int group;
    public bool optionCanBeNone;
    [SerializeField] private bool startsActive;
    private bool mValue;
    private bool mStarted;

    public bool value
    {
        get { return mStarted ? mValue : startsActive; }
        set { Set(value); }
    }

    /// <summary>Turns the toggle on or off, as a tap does; before it starts, it sets how it starts.</summary>
    public void Set(bool state)
    {
        if (!mStarted) { startsActive = state; return; }
        if (!state && mValue && group != 0 && !optionCanBeNone && !Group().Any(t => t != this && t.mValue)) return;
        mValue = state;
        if (state && group != 0)
            foreach (UIToggle other in Group())
                if (other != this) other.mValue = false;
    }

    private IEnumerable<UIToggle> Group()
    {
        return transform.root.GetComponentsInChildren<UIToggle>(true).Where(t => t.group == group);
    }

    private void Start()
    {
        mStarted = true;
        Set(startsActive);
    }
}

public class UIScrollView : MonoBehaviour
{
    public UIWidget.Pivot contentPivot = UIWidget.Pivot.TopLeft;

    /// <summary>Brings the content back to its start: its children's offset from their first place.</summary>
    public void ResetPosition()
    {
        transform.localPosition = Vector3.zero;
    }
}
