using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// The "transOtoge" scene between song select and play: it goes straight on to the play scene,
/// "Untitled".
/// </summary>
public class TransOtoge : MonoBehaviour
{
	void Start ()
	{
		SceneManager.LoadScene("Untitled");
	}
}
