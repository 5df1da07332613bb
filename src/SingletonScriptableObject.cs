using UnityEngine;

/// <summary>
/// instance is the loaded asset of type T, or a new instance with its defaults when none is loaded.
/// </summary>
public class SingletonScriptableObject<T> : ScriptableObject where T : ScriptableObject
{
    static T current;

    public static T instance
    {
        get
        {
            if (current == null)
            {
                var loaded = Resources.FindObjectsOfTypeAll<T>();
                current = loaded.Length > 0 ? loaded[0] : CreateInstance<T>();
            }
            return current;
        }
    }
}
