using UnityEngine;

/// <summary>
/// instance is the scene's T, or a new GameObject holding a T when the scene has none. It has no
/// Awake, so a subclass's Awake does not hide one here.
/// </summary>
public class Singleton<T> : MonoBehaviour where T : MonoBehaviour
{
    static T current;

    public static T instance
    {
        get
        {
            if (current == null)
            {
                current = FindObjectOfType<T>();
                if (current == null)
                    current = new GameObject(typeof(T).Name).AddComponent<T>();
            }
            return current;
        }
    }
}
