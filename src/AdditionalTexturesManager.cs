using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Textures made at run time (profile photos), registered as atlas elements under their names.
/// </summary>
public class AdditionalTexturesManager
{
    private static AdditionalTexturesManager _instance;

    private List<string> _names = new List<string>();

    public static AdditionalTexturesManager instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = new AdditionalTexturesManager();
            }
            return _instance;
        }
    }

    public bool Contains(string name)
    {
        return this._names.Contains(name);
    }

    public void LoadTexture(string name, Texture texture)
    {
        Futile.atlasManager.AddElement(name, texture);
        this._names.Add(name);
    }

    /// <summary>
    /// Forgets every element loaded here.
    /// </summary>
    public void Purge()
    {
        foreach (string name in this._names)
        {
            Futile.atlasManager.RemoveElement(name);
        }
        this._names.Clear();
    }
}
