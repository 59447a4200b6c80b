using UnityEngine;

/// <summary>
/// Base of the game's managers: one instance, found in the scene or created on first use, and kept
/// across screens. Reached as Singleton&lt;X&gt;.Instance or X.Instance.
/// </summary>
public class Singleton<T> : MonoBehaviour where T : MonoBehaviour
{
	static T instance;

	public static T Instance {
		get {
			if (instance == null) {
				instance = FindObjectOfType<T> ();
				if (instance == null) {
					GameObject singleton = new GameObject (typeof(T).Name);
					instance = singleton.AddComponent<T> ();
					DontDestroyOnLoad (singleton);
				}
			}
			return instance;
		}
	}
}
