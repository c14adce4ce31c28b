/*
 * Keeps one MonoBehaviour instance per T in a static field that lasts across scene loads. Awake
 * registers the first instance, Instance creates "@TypeName" on demand, and OnApplicationQuit
 * clears the field.
 */
using UnityEngine;

namespace DorroNo
{
	// 유니티 MonoBehaviour로 구현된 싱글톤 객체이다.
	public class SingletonBehaviour<T> : MonoBehaviour
		where T : MonoBehaviour
	{
		protected virtual void Awake()
		{
			if (null != mInstance && mInstance.GetInstanceID() != GetInstanceID())
			{
				Log.Warning("Singleton '{0}' is already exist. So destroy component of '{1}'", typeof(T).Name, gameObject.name);
				// Only the duplicate component is destroyed; its GameObject stays.
				Destroy(this);
			}
			else if (null == mInstance)
			{
				mInstance = this as T;
				DontDestroyOnLoad(this.gameObject);
			}
			else if (mInstance.GetInstanceID() != GetInstanceID())
			{
				Log.Warning("Can't accessible code!");
			}
		}

		protected void OnApplicationQuit()
		{
			mInstance = null;
		}

		private static T mInstance = null;
		public static T Instance
		{
			get
			{
				if (mInstance == null)
				{
					GameObject go = new GameObject();
					// AddComponent runs Awake at once, and Awake already registers this new
					// instance.
					mInstance = go.AddComponent<T>();

					go.name = "@" + typeof(T).ToString();

					DontDestroyOnLoad(go);
					Debug.Log("[Singleton] An instance of " + typeof(T) +
					   " is needed in the scene, so '" + go +
					   "' was created with DontDestroyOnLoad.");
				}

				return mInstance;
			}
		}
	}
}
