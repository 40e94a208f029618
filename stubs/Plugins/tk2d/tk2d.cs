// Stands in for 2D Toolkit's tk2dSprite, tk2dSpriteAnimator, tk2dTextMesh and
// tk2dSpriteCollectionData. Drawing is blank: the sprite keeps its colour and sorting order
// (also on its renderer), the text mesh its text; the animator plays nothing.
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

// no clips to run: playing and stopping change nothing anyone reads
public class tk2dSpriteAnimator : MonoBehaviour
{
    public void Play(string name)
    {
    }

    public void Play(string name, float clipStartTime)
    {
    }

    public void Stop()
    {
    }
}

public class tk2dTextMesh : MonoBehaviour
{
    public string text;
}
