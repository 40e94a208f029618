// Stands in for 2D Toolkit's tk2dSprite, tk2dSpriteAnimator, tk2dTextMesh and
// tk2dSpriteCollectionData. Drawing is blank: the sprite keeps its colour and sorting order
// (also on its renderer), the text mesh its text, the animator the clip it plays and how far it is.
using UnityEngine;

public class tk2dSpriteCollectionData : MonoBehaviour
{
}

public class tk2dSprite : MonoBehaviour
{
    [SerializeField]
    Color m_color = Color.white;
    [SerializeField]
    int m_sortingOrder;

    public Color color
    {
        get { return m_color; }
        set { m_color = value; }
    }

    public int SortingOrder
    {
        get { return m_sortingOrder; }
        set
        {
            m_sortingOrder = value;
            Renderer r = GetComponent<Renderer>();
            if (r != null)
            {
                r.sortingOrder = value;
            }
        }
    }
}

public class tk2dSpriteAnimator : MonoBehaviour
{
    string m_clip;
    float m_clipTime;
    bool m_playing;

    public bool Playing
    {
        get { return m_playing; }
    }

    public float ClipTimeSeconds
    {
        get { return m_clipTime; }
    }

    public void Play(string name)
    {
        Play(name, 0f);
    }

    public void Play(string name, float clipStartTime)
    {
        m_clip = name;
        m_clipTime = clipStartTime;
        m_playing = true;
    }

    public void Stop()
    {
        m_playing = false;
    }

    void Update()
    {
        if (m_playing)
        {
            m_clipTime += Time.deltaTime;
        }
    }
}

public class tk2dTextMesh : MonoBehaviour
{
    public string text;
}
