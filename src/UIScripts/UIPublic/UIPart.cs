/*
 * Returns entries of the public baseTf array by index, or a component of type T on that entry; an
 * out-of-range index or an empty slot logs a warning naming this object and returns null.
 */
using UnityEngine;
using FrameWork;

/// <summary>
/// Base UI part ,Contains a transform array.
/// </summary>
public class UIPart : MonoBehaviour
{
    public Transform[] baseTf;

    public T Get<T>(int index) where T : MonoBehaviour
    {
        if (index < 0 || index >= baseTf.Length || baseTf[index] == null)
        {
            Debuger.LogWarning("Indxe error CurIndex is " + index + " Cur Transform is" + transform.name);
            return null;
        }
        return baseTf[index].GetComponent<T>();
    }

    public Transform Get(int index)
    {
        if (index < 0 || index >= baseTf.Length || baseTf[index] == null)
        {
            Debuger.LogWarning("Indxe error CurIndex is " + index + " Cur Transform is" + transform.name);
            return null;
        }
        return baseTf[index];
    }
}
