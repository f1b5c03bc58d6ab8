using UnityEngine;

/// <summary>
/// Moves a note along x at its lane height posY, direction (-1 left, +1 right) times Notespeed
/// units per second of game time, so a pause (timeScale 0) stops it. The NoteDes* classes set the
/// three fields in their Start.
/// </summary>
public class NoteMove : MonoBehaviour
{
	public float posY;		// レーンの高さ
	public float direction;	// 進む方向 左マイナス,右プラス
	public float Notespeed;	// Notesの移動速度

	// Update is called once per frame
	void Update ()
	{
		float posX = transform.localPosition.x + direction * Notespeed * Time.deltaTime;
		transform.localPosition = new Vector3(posX, posY, 0f);
	}
}
