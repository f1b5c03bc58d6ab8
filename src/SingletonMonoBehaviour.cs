using UnityEngine;

/// <summary>
/// Base of the scene-wide managers (MusicDataManager, SoundManager). Instance is the scene's
/// component of type T, looked up again once the one held has been destroyed.
/// </summary>
public class SingletonMonoBehaviour<T> : MonoBehaviour where T : MonoBehaviour
{
	private static T instance;

	public static T Instance
	{
		get
		{
			// A destroyed component compares equal to null, so a new scene's T is found again.
			if (instance == null)
			{
				instance = FindObjectOfType<T>();
			}
			return instance;
		}
	}
}
