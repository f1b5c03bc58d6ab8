using UnityEngine;

/// <summary>
/// The timing screen's note, judged already: it moves across at noteSpeed and, Timelag seconds
/// after it appears plus TimingManager.timingValue milliseconds, judges itself on bar BarNum with
/// the tap sound and the hit effect, then removes itself. Raising the value sounds the note later.
/// </summary>
public class NoteDesTiming : MonoBehaviour
{
	public int BarNum;
	public float noteSpeed;		//Notesの移動速度
	public float Timelag;		//出現〜判定の時間

	public GameObject touchEffect;

	private float[] posY = { 2f, 0f, -2.0f, -4.0f, 2f, 0f, -2.0f, -4.0f };
	private float[] effectPosX = { -7.25f, -7.25f, -7.25f, -7.25f, 7.25f, 7.25f, 7.25f, 7.25f };

	float StartTime;	//出現時のゲーム時間
	NoteMove notemove;
	CriAtomSource atomSource;

	// Use this for initialization
	void Start ()
	{
		StartTime = GameTimeGet.gameTime;
		notemove = GetComponent<NoteMove>();
		notemove.posY = posY[BarNum];
		//進む方向 左マイナス,右プラス
		if (BarNum < 4)
			notemove.direction = -1f;
		else
			notemove.direction = 1f;
		notemove.Notespeed = noteSpeed;
		atomSource = gameObject.AddComponent<CriAtomSource>();
		atomSource.cueSheet = "CueSheet_0";
		atomSource.androidUseLowLatencyVoicePool = true;
	}

	// Update is called once per frame
	void Update ()
	{
		// The value is read every frame, so moving the slider also moves a note on its way.
		if (GameTimeGet.gameTime >= StartTime + Timelag + TimingManager.timingValue / 1000f)
		{
			atomSource.Play("Clap1_short");
			GameObject effect = Instantiate(touchEffect);
			effect.transform.position = new Vector3(effectPosX[BarNum], posY[BarNum], 0f);
			// The clap plays from this object's source, so the object stays a second for it to
			// ring; enabled = false keeps it from being judged again.
			enabled = false;
			Destroy(gameObject, 1f);
		}
	}
}
