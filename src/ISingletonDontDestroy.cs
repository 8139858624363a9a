/*
 * Provides one lazily created, shared instance of a MonoBehaviour subclass T. Instance first
 * reuses any T already in the scene. Otherwise it builds a new GameObject carrying T and parents
 * it under the root returned by ClientGameDefine.GetRoot. After the application quit callback has
 * run, lookups return null instead of creating a new object.
 */
using System.Runtime.Remoting.Messaging;
using UnityEngine;

public abstract class ISingletonDontDestroy<T> : MonoBehaviour
    where T : MonoBehaviour
{
    private static T instance;

    /// <summary>
    /// Static in a generic class, so each closed T keeps its own flag.
    /// </summary>
    public static bool isShuttingDown = false;

    public static T Instance
    {
        get
        {
            if (instance == null)
            {
                // Returning here skips the error log below, so lookups after quitting are silent.
                if (isShuttingDown) return null;

                instance = FindObjectOfType(typeof(T)) as T;

                if (instance == null)
                {
                    GameObject obj = new GameObject();
                    instance = obj.AddComponent<T>();
                    obj.name = "(singleton) " + typeof(T).ToString();
                    obj.transform.parent = ClientGameDefine.GetRoot(ClientGameDefine.RootType.DontDestroySingleton);
                }
            }

            if (instance == null)
            {
                Debug.LogError("Singleton is null!");
            }

            return instance;
        }
    }

    public static T Initialize()
    {
        return Instance;
    }

    public static bool IsCreated()
    {
        return instance != null;
    }

    private void OnApplicationQuit()
    {
        isShuttingDown = true;
    }

    protected abstract void OnDestroy();
}
