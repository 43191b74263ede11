/*
 * Lazily gives access to one MonoBehaviour of type T. It first searches the loaded scene, and if
 * none is found it creates a GameObject carrying T and keeps it across scene loads. A lock
 * serialises the lookup. Once OnApplicationQuit has run, Instance returns null, so no new object
 * is made during shutdown. Each closed type T has its own static fields.
 */
using UnityEngine;

public class ProtectedSingleton<T> : MonoBehaviour where T : MonoBehaviour {
    /// <summary>
    /// The check _instance == null uses Unity's overloaded equality, so it also becomes true after
    /// the cached object is destroyed, and the next access searches again.
    /// </summary>
    private static T _instance;

    private static object _lock = new object();

    /// <summary>
    /// Set only by OnApplicationQuit and never reset, so it stays true for the rest of the process.
    /// </summary>
    private static bool applicationIsQuitting = false;
    public static T Instance {
        get {
            // Once the application starts quitting, every later access returns null for the rest
            // of the run.
            if (applicationIsQuitting)
            {
                Debug.LogWarning("[Singleton] Instance '" + typeof(T) + "' already destroyed on application quit. Won't create again - returning null.");
                Debug.Log("Returning null");
                return null;
            }

            lock (_lock)
            {
                if (_instance == null)
                {
                    _instance = (T)FindObjectOfType(typeof(T));
                    if (_instance != null)
                    {
                        Debug.Log("[Singleton] FOUND: " + _instance.gameObject.name);
                        // Clears any hide flags on a found object so it shows in the hierarchy and
                        // is saved normally.
                        _instance.gameObject.hideFlags = HideFlags.None;
                        Debug.Log(_instance.gameObject);
                    }

                    // When duplicates exist, the early return keeps whichever one FindObjectOfType
                    // picked. Because _instance is already set, later calls return that one
                    // without searching again.
                    if (FindObjectsOfType(typeof(T)).Length > 1)
                    {
                        Debug.LogError("[Singleton] Something went really wrong " +
                            " - there should never be more than 1 singleton!" +
                            " Reopenning the scene might fix it.");
                        return _instance;
                    }

                    if (_instance == null)
                    {
                        GameObject singleton = new GameObject();
                        _instance = singleton.AddComponent<T>();
                        singleton.name = "(singleton) " + typeof(T).ToString();
                        
                        // Only objects created here survive scene loads. A found instance keeps
                        // its scene's lifetime.
                        DontDestroyOnLoad(singleton);

                        Debug.LogWarning("[Singleton] An instance of " + typeof(T) +
                            " is needed in the scene, so '" + singleton +
                            "' was created with DontDestroyOnLoad.");
                    }
                    else
                    {
                        Debug.Log("[Singleton] Using instance already created: " +
                            _instance.gameObject.name);
                    }
                }

                return _instance;
            }
        }
    }
    
    /// <summary>
    /// Only logs. It does not clear _instance, because a destroyed object already compares equal to
    /// null.
    /// </summary>
    public void OnDestroy () 
    {
        Debug.LogWarning("Singleton destroying!!");
    }

    public void OnApplicationQuit ()
    {
        applicationIsQuitting = true;
    }
}
