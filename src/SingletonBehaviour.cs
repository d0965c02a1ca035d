using UnityEngine;

/// <summary>
/// One instance per type: Awake registers it, OnDestroy unregisters it. Instance falls back to the
/// object in the scene when nothing has registered yet.
/// </summary>
public abstract class SingletonBehaviour<T> : MonoBehaviour where T : SingletonBehaviour<T> {
	private static T instance;

	public static T Instance {
		get {
			if (instance == null) {
				instance = Object.FindObjectOfType<T>();
			}
			return instance;
		}
	}

	public static T GetInstance() {
		return Instance;
	}

	protected void RegisterSingleton() {
		instance = (T)this;
	}

	protected void UnregisterSingleton() {
		if (instance == this) {
			instance = null;
		}
	}
}
