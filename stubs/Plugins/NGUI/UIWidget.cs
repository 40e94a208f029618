// Stands in for NGUI's widgets: UIRect, UIWidget, UIBasicSprite, UISprite, UITexture, UILabel, UIAtlas, UI2DSpriteAnimation.
// Nothing is drawn: each widget keeps its state (text, sprite, colour, size, depth) for the game to read.
using System.Collections.Generic;
using UnityEngine;

public class UIDrawCall
{
    public int renderQueue;
    public int sortingOrder;
}

// What widgets and panels share: an alpha, and the widget or panel they sit in.
public abstract class UIRect : MonoBehaviour
{
    public abstract float alpha { get; set; }

    public UIRect parent
    {
        get
        {
            Transform p = transform.parent;
            if (p == null)
            {
                return null;
            }
            UIRect r = NGUITools.FindInParents<UIRect>(p);
            return r != null ? r : p.GetComponent<UIWidget>();
        }
    }
}

public class UIWidget : UIRect
{
    public enum Pivot
    {
        Center,
    }

    public Color color = Color.white;
    public int width = 100;
    public int height = 100;
    public int depth;
    public Pivot rawPivot = Pivot.Center;

    // Nothing is drawn, so no widget ever has a draw call.
    public UIDrawCall drawCall
    {
        get { return null; }
    }

    public override float alpha
    {
        get { return color.a; }
        set { color.a = value; }
    }

    public Vector2 localSize
    {
        get { return new Vector2(width, height); }
    }

    public virtual void MakePixelPerfect()
    {
    }
}

public class UIBasicSprite : UIWidget
{
    public enum Type
    {
        Simple,
    }

    [SerializeField]
    float m_fillAmount = 1f;

    public Type type = Type.Simple;

    public float fillAmount
    {
        get { return m_fillAmount; }
        set { m_fillAmount = Mathf.Clamp01(value); }
    }
}

public class UISprite : UIBasicSprite
{
    public string spriteName;
    public UIAtlas atlas;
}

public class UITexture : UIBasicSprite
{
    public Texture mainTexture;

    public override void MakePixelPerfect()
    {
        if (mainTexture != null && mainTexture.width > 0 && mainTexture.height > 0)
        {
            width = mainTexture.width;
            height = mainTexture.height;
        }
    }
}

public class UISpriteData
{
}

// Art is blank: an atlas holds no sprite images, only the names a prefab stand-in gives it.
public class UIAtlas : MonoBehaviour
{
    // the names of the atlas's sprites, where a prefab stand-in lists them (their art stays blank)
    public List<string> spriteNames = new List<string>();

    public UISpriteData GetSprite(string name)
    {
        return null;
    }

    public List<string> GetListOfSprites()
    {
        return new List<string>(spriteNames);
    }
}

public class UILabel : UIWidget
{
    public enum Effect
    {
        None,
        Outline,
    }

    [SerializeField]
    string m_text = "";

    public int fontSize = 16;
    public Effect effectStyle = Effect.None;
    public Color effectColor = Color.black;
    public Color gradientTop = Color.white;
    public Color gradientBottom = Color.white;

    // A key of the language file given as text shows its localized text.
    public string text
    {
        get { return m_text; }
        set { m_text = string.IsNullOrEmpty(value) ? "" : Localization.Get(value); }
    }

    // The text as given, not looked up in the language file.
    public string oldText
    {
        get { return m_text; }
        set { m_text = value ?? ""; }
    }

    // Nothing is laid out on screen, so the position cannot pick a link: the first [url=...] of the text answers.
    public string GetUrlAtPosition(Vector3 worldPos)
    {
        int start = m_text.IndexOf("[url=");
        if (start < 0)
        {
            return null;
        }
        start += 5;
        int end = m_text.IndexOf(']', start);
        return end < 0 ? null : m_text.Substring(start, end - start);
    }
}

public class UI2DSpriteAnimation : MonoBehaviour
{
    public int framerate = 20;
}
