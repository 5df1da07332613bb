using UnityEngine;

/// <summary>
/// An asset that belongs to a parent asset.
/// </summary>
public abstract class BaseScriptableData : ScriptableObject
{
    public abstract ScriptableObject parentData { get; }
}
