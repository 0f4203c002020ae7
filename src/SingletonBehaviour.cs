using UnityEngine;

/// <summary>
/// Lazy scene lookup; the result is cached only once an object is found.
/// </summary>
public class SingletonBehaviour<T> : MonoBehaviour where T:UnityEngine.MonoBehaviour
{

    protected static T _instance;

    public static T instance
    {
        get
        {
            // If _instance hasn't been set yet, we grab it from the scene!
            // This will only happen the first time this reference is used.
            if (_instance == null)
                _instance = (T)GameObject.FindObjectOfType(typeof(T));
            return _instance;
        }
    }

    /// <summary>
    /// Keeps the first of these alive across scene reloads; a later one (the reloaded scene's) destroys itself.
    /// Returns whether this is the one kept.
    /// </summary>
    protected bool KeepAcrossLoads()
    {
        if (instance != this)
        {
            Destroy(gameObject);
            return false;
        }
        DontDestroyOnLoad(gameObject);
        return true;
    }
}
