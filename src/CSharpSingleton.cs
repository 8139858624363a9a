using System;
using UnityEngine;


/// Pure C# Singleton
/// http://msdn.microsoft.com/ko-kr/library/ms173179.aspx
public class CSharpSingleton<T> where T : new()	// new를 가질 수 있는 형태
{
	// 각종 참조형의 Singleton을 Pure C#에서 구현하는 방법입니다.
	// Singleton 패턴 구현 방법은 다양하나, Lazy 하게 사용 가능하며, 가장 구현이 간단한 singleton 에 대해서 살펴 보겠습니다.
	private static T instance;

	public static T Instance
	{
		get
		{
			if (instance == null)
				instance = Activator.CreateInstance<T>();

            if (instance == null)
                Debug.LogError("CSharpSingleton is null!");

			return instance;
		}
	}
}
