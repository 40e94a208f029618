// Stands in for NGUI's EventDelegate: a callback kept in a widget's event list
// (onSubmit, onChange, onFinished), given as a delegate or as a target and a method name.
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

[System.Serializable]
public class EventDelegate
{
    public delegate void Callback();

    Callback m_callback;
    [SerializeField]
    MonoBehaviour m_target;
    [SerializeField]
    string m_methodName;

    public EventDelegate(Callback call)
    {
        m_callback = call;
    }

    public EventDelegate(MonoBehaviour target, string methodName)
    {
        m_target = target;
        m_methodName = methodName;
    }

    public bool Execute()
    {
        if (m_callback != null)
        {
            m_callback();
            return true;
        }
        if (m_target == null || string.IsNullOrEmpty(m_methodName))
        {
            return false;
        }
        for (System.Type t = m_target.GetType(); t != null; t = t.BaseType)
        {
            // Only a parameterless instance method is looked up, on the target's class or a base
            // class. NGUI's EventDelegate also calls methods that take the parameters it was
            // given.
            MethodInfo mi = t.GetMethod(m_methodName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, System.Type.EmptyTypes, null);
            if (mi != null)
            {
                mi.Invoke(m_target, BindingFlags.DoNotWrapExceptions, null, null, null);
                return true;
            }
        }
        return false;
    }

    bool Same(Callback call)
    {
        return m_callback != null && m_callback.Equals(call);
    }

    public static void Execute(List<EventDelegate> list)
    {
        if (list == null)
        {
            return;
        }
        EventDelegate[] copy = list.ToArray();
        for (int i = 0; i < copy.Length; i++)
        {
            EventDelegate del = copy[i];
            if (del == null)
            {
                continue;
            }
            del.Execute();
        }
    }

    public static EventDelegate Add(List<EventDelegate> list, Callback callback)
    {
        for (int i = 0; i < list.Count; i++)
        {
            if (list[i] != null && list[i].Same(callback))
            {
                return list[i];
            }
        }
        EventDelegate del = new EventDelegate(callback);
        list.Add(del);
        return del;
    }

    public static EventDelegate Set(List<EventDelegate> list, Callback callback)
    {
        list.Clear();
        EventDelegate del = new EventDelegate(callback);
        list.Add(del);
        return del;
    }
}
