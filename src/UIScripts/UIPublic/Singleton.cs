/*
 * Gives one shared T per type, created by a nested class's static constructor on the first
 * Instance call; value types return default(T).
 */
using System;

public class Singleton<T> where T : new()
{
    public static T Instance()
    {
        return SingletonCreator.instance;
    }

    private class SingletonCreator
    {

        internal static readonly T instance;

        static SingletonCreator()
        {
            instance = (default(T) != null) ? default(T) : Activator.CreateInstance<T>();
        }
    }
}
