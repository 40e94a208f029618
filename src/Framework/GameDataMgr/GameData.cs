/*
 * Holds a keyed dictionary as a singleton store, where T is the concrete subclass so that
 * Singleton<T>.Instance() returns one shared instance per store type. Add overwrites an existing
 * key; Delete and Get check the key first, so deleting a missing key does nothing and reading one
 * gives default(TValue).
 */
using SimpleJson;
using System.Collections.Generic;

public class GameData<T, TKey, TValue> : Singleton<T> where T : new()
{
    protected Dictionary<TKey, TValue> data = new Dictionary<TKey, TValue>();

    public Dictionary<TKey, TValue> Data
    {
        get { return data; }
    }

    public virtual void Add(TKey key, TValue value)
    {
        data[key] = value;
    }

    public virtual void Delete(TKey key)
    {
        if (Check(key))
        {
            data[key] = default(TValue);
            data.Remove(key);
        }
    }

    public virtual int Count
    {
        get
        {
            if (data == null)
                return 0;
            return data.Count;
        }
    }

    public virtual void Refresh(JsonObject js)
    { 
    
    }

    public virtual bool Check(TKey key)
    {
        return data.ContainsKey(key);
    }

    public virtual void DeleteAll()
    {
        data.Clear();
    }

    public virtual TValue Get(TKey key)
    {
        if (Check(key))
        {
            return data[key];
        }

        return default(TValue);
    }
}
