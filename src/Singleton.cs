using UnityEngine;

namespace Day7SDK
{
	public class Singleton<T> : MonoBehaviour where T : MonoBehaviour
	{
		static T _instance;

		// The live one in the loaded scenes, else a new one that survives scene loads.
		public static T Instance
		{
			get
			{
				if (!_instance)
				{
					_instance = FindObjectOfType<T>();
					if (!_instance)
					{
						_instance = new GameObject(typeof(T).Name).AddComponent<T>();
						DontDestroyOnLoad(_instance.gameObject);
					}
				}
				return _instance;
			}
		}
	}
}
