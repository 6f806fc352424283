using System;
using System.Collections.Generic;

/// <summary>
/// Keeps objects for reuse. objects lists those handed out and not yet put back.
/// </summary>
public class ObjectPool<T>
{
    public List<T> objects = new List<T>();

    private List<T> _free = new List<T>();
    private Func<T> _create;

    /// <summary>
    /// Makes initialCount objects up front.
    /// </summary>
    public ObjectPool(Func<T> create, int initialCount)
    {
        this._create = create;

        for (int i = 0; i < initialCount; i++)
        {
            this._free.Add(create());
        }
    }

    /// <summary>
    /// A free object, or a new one when none is free.
    /// </summary>
    public T GetObject()
    {
        T obj;
        if (this._free.Count > 0)
        {
            obj = this._free[this._free.Count - 1];
            this._free.RemoveAt(this._free.Count - 1);
        }
        else
        {
            obj = this._create();
        }

        this.objects.Add(obj);
        return obj;
    }

    public void PutObject(T obj)
    {
        this.objects.Remove(obj);
        this._free.Add(obj);
    }
}
