using UnityEngine;

//! Template Singleton 클래스
public class ISingleton<T> : MonoBehaviour where T : MonoBehaviour
{
    /// <summary>
    /// Returns the scene's existing T if there is one, otherwise creates a GameObject carrying T.
    /// </summary>
    public static T Instance 
	{
        get {
			if (instance == null)
			{
				instance = FindObjectOfType(typeof(T)) as T;
				if (instance == null)
				{
					// The new object is named and placed under the singleton root, so all created
					// singletons sit under one parent.
					GameObject go = new GameObject();
					instance = go.AddComponent<T>();
					go.name = "(singleton) " + typeof(T).ToString();
					go.transform.parent = ClientGameDefine.GetRoot(ClientGameDefine.RootType.Singleton);
				}
			}

			// 원인 : Awake에서도 ISingleton.Instance를 호출할 시 인스턴스 생성 여부를 판단 못해서 다시 만드는 듯.
			if(instance == null)
				Debug.LogError("Singleton is null!");

			return instance; 
        }
    }

	private static object _lock = new object();
    // 명시적으로 생성자를 호출
    // 호출하지 않아도 상관 없지만, 초기화 시점을 조절 하고자 할때 사용
    public static T Initialize() { return Instance; }
    /// <summary>
    /// Unlike Instance, this never finds or creates an object.
    /// </summary>
    public static bool IsCreated() { return (instance != null); }
    ///////////////////////////////////////////////////////////////////////////////
    // * Private 멤버
    ///////////////////////////////////////////////////////////////////////////////
    private static T instance;  ///< instance 변수

	/// <summary>
	/// Virtual so derived singletons can release their own resources.
	/// </summary>
	protected virtual void OnDestroy() {}
}
