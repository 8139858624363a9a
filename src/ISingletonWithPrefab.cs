/*
 * Works like the plain lazy singleton, except that a missing T is cloned from a prefab asset
 * instead of being built on an empty GameObject. The clone is renamed and parented under the
 * ClientGameDefine.GetRoot root. After the application quit callback sets the flag, Instance
 * returns null without logging.
 */
using System.Runtime.Remoting.Messaging;
using UnityEngine;

public abstract class ISingletonWithPrefab<T> : MonoBehaviour
    where T : MonoBehaviour
{
    private static T instance;
    public static bool isShuttingDown = false;
    private static object _lock = new object();

    public static T Instance
    {
        get
        {
            if (instance == null)
            {
                if (isShuttingDown) return null;

                instance = FindObjectOfType(typeof(T)) as T;

                if (instance == null)//프리팹으로 생성하기.-성능때문
                {
                    // Loads the asset whose Resources path equals the type's simple name, so a
                    // class Foo is loaded from Resources/Foo, then clones it and keeps the T on
                    // the clone.
                    instance = Object.Instantiate(Resources.Load(typeof(T).Name, typeof(T))) as T;
                    GameObject obj = instance.gameObject;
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
