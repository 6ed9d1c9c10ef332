using UnityEngine;

/// <summary>
/// Finds the instance in the scene on first use and caches it; the cache refills after the object
/// is destroyed, since a destroyed Unity object tests false.
/// </summary>
public abstract class SingletonBehaviour<T> : MonoBehaviour where  T : MonoBehaviour
{

	/// <summary>
	/// Note: Unity singleton!
	/// Unlike standard singletone pattern, unity scene serves as a container to singletone.
	/// Each scene has to derive from a unique Singletone::Type.
	/// When Singleton::Instance is accessed the first time, unity will try to locate the instance 
	/// in scene.
	/// </summary>
	public static T Instance
	{
		get
		{
			// Instance required for the first time, we look for it
			if(!instance)
			{
				instance = (T) FindObjectOfType(typeof(T));
				
				if (!instance)
				{
					Debug.LogError(string.Format("Could not find valid instance of {0}", typeof(T)));
					// Leaves the cache empty so the next access searches again and logs again.
					instance = null;
				}
			}
			return instance;
		}
	}
	
	private static T instance;
}
