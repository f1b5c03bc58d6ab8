/*
 * Drives one long (hold) note on one of eight touch bars. Start sets the start and end target
 * times, takes a queue slot on the bar's TouchBar and builds a LineRenderer, and each Update
 * redraws the line, then judges the start on touch and the end on release. Once the start is
 * judged, isTouching follows the bar's touch state each frame, which switches createLongEnd
 * between the held and unheld line layouts. The start and the release are each graded Amazing,
 * Right, Safe or Miss into the static counters of StatusUIManager and ResultManager. The note
 * removes itself one frame after the release, or on timeout.
 */
using UnityEngine;
using System;

public class NoteDesLongOld : MonoBehaviour {

	private GameObject BarObj;
	private TouchBar Tbar;

	/// <summary>
	/// Index 0–7 into the per-bar arrays. Bars 0–3 are on the left and 4–7 on the right.
	/// </summary>
	public int BarNum;

	private float ScoreChanger;

	/// <summary>
	/// Set when the start is judged, by a hit or an early miss. A start that no touch ever reached
	/// never sets it.
	/// </summary>
	private bool Notebool;
	/// <summary>
	/// Set after the release judgment, so that the next frame's cleanup branch advances the bar
	/// queue and destroys the note.
	/// </summary>
	private bool outbool;
	private bool Missbool;

	public GameObject NoteObj;
	/// <summary>
	/// This note's place in its bar's queue. Only when it equals TouchBar.NoteDesCount can a touch
	/// judge this note's start.
	/// </summary>
	private int NoteNum;

	/// <summary>
	/// Half-widths of the timing windows around a target time, in gameTime units. They are tested
	/// from Amazing down, so the best matching grade wins.
	/// </summary>
	public float AmazingArea;
	public float RightArea;
	public float SafeArea;
	public float MissArea;

	public GameObject touchEffect;
	GameObject effectObj;

	CriAtomSource atomSource;

	private string[] AllBarObjs = new string[]{"TouchBarBaseL1", "TouchBarBaseL2", "TouchBarBaseL3",
		"TouchBarBaseL4", "TouchBarBaseR1", "TouchBarBaseR2", "TouchBarBaseR3", "TouchBarBaseR4"};

	private float[] BarPosX = new float[]{-7f, -7f, -7f, -7f, 7f, 7f, 7f, 7f};
	private float[] posY = new float[]{2f, 0f, -2f, -4f, 2f, 0f, -2f, -4f};
	public float DestroyPosition = 8f;

	private float[] effectPosX = new float[]{-7.25f, -7.25f, -7.25f, -7.25f, 7.25f, 7.25f, 7.25f, 7.25f};

	/// <summary>
	/// Static, so the same delay is added to the game time for every note's start target.
	/// </summary>
	public static float Timelag;
	private float TargetTimeStart;
	private float TargetTimeEnd;
	public float startTime;
	public float endTime;
	private float NowTime;
	bool isCreateEnd = false;

	GameObject longStartObj; //long開始時のObject
	public GameObject longEndObj; //long終了時までのObject
	GameObject newEndObj; //longの終了Note
	GameObject longLineObj; //longのLine
	LineRenderer longLine; //Lineの描画線
	public Material lineMaterial;

	NoteMove noteMove;
	public float noteSpeed;
	bool isTouching;

	private void Start(){
		longStartObj = transform.FindChild("NoteLongStart").gameObject;

		NoteObj.transform.localPosition = new Vector3(0f, posY[BarNum], 0f);
		noteMove = this.gameObject.GetComponent<NoteMove> ();

		TargetTimeStart = GameTimeGet.gameTime + Timelag;
		// Example: startTime 1000 and endTime 1800 give a 0.8 s hold after the start target.
		TargetTimeEnd = TargetTimeStart + (endTime - startTime) / 1000f;

		BarObj = GameObject.Find(AllBarObjs[BarNum]);

		Tbar = BarObj.GetComponent<TouchBar>();

		// Claims the next queue slot on the bar, so notes spawned on one bar are numbered 0, 1, 2
		// and so on.
		NoteNum = Tbar.NoteCount;
		Tbar.NoteCount++;

		if (BarNum < 4) {
			noteMove.direction = -1;
		} else {
			noteMove.direction = 1;
		}
		noteMove.Notespeed = noteSpeed;

		atomSource = gameObject.AddComponent<CriAtomSource>();
		atomSource.cueSheet = "CueSheet_0";
		atomSource.androidUseLowLatencyVoicePool = true;

		// This must run in Start because createLongEnd writes to longLine from the first Update.
		createLine ();
	}

	void Update() {

		createLongEnd ();

		NowTime = GameTimeGet.gameTime;
		// Before the start is judged, isTouching stays false; after that it mirrors the touch
		// state every frame. createLongEnd ran earlier this frame, so the line layout changes on
		// the next frame.
		if (Tbar.TouchObj () && Notebool) {
			Debug.Log ("touch," + NowTime);
			isTouching = true;
		} else if (Notebool) {
			Debug.Log ("out," + NowTime);
			isTouching = false;
		}

		// Start judgment needs four things: a touch, this note being next in the bar's queue,
		// unpaused time, and a time between MissArea before and SafeArea after the start target.
		if (Tbar.TouchObj () && Tbar.NoteDesCount == NoteNum && Time.timeScale > 0 && TargetTimeStart - MissArea < NowTime && TargetTimeStart + SafeArea > NowTime) {
			if (!Notebool) {
				ScoreChanger = 0.0f;
				StatusUIManager.judge = 0;

				atomSource.Play ("longSE");


				// Each hit grade spawns the effect; an early miss, between MissArea and SafeArea
				// before the target, spawns none.
				if (TargetTimeStart - AmazingArea < NowTime && TargetTimeStart + AmazingArea > NowTime) {
					playEffect ();

					ScoreChanger = 1f;
					StatusUIManager.judge = 3;
					ResultManager.amazingCount++;
					Debug.Log ("Amazing," + NowTime + "," + TargetTimeStart);
				} else if (TargetTimeStart - RightArea < NowTime && TargetTimeStart + RightArea > NowTime) {
					playEffect ();

					ScoreChanger = 0.8f;
					StatusUIManager.judge = 2;
					ResultManager.rightCount++;
					Debug.Log ("Right," + NowTime + "," + TargetTimeStart);
				} else if (TargetTimeStart - SafeArea < NowTime && TargetTimeStart + SafeArea > NowTime) {
					playEffect ();

					ScoreChanger = 0.5f;
					StatusUIManager.judge = 1;
					ResultManager.safeCount++;
					Debug.Log ("Safe," + NowTime + "," + TargetTimeStart);
				} else if (TargetTimeStart - MissArea < NowTime && TargetTimeStart - SafeArea >= NowTime) {
					StatusUIManager.judge = 0;
					StatusUIManager.judgeCount++;
					ResultManager.combo = 0;
					ResultManager.missCount++;

					Debug.Log ("Miss," + NowTime + "," + TargetTimeStart);
					Missbool = true;
				}

				// Any non-miss adds noteScore times the multiplier and extends the combo. Notebool
				// is then set so the start is judged only once.
				if (!Missbool) {
					StatusUIManager.longCount += 1;
					StatusUIManager.isLongOK = true;
					StatusUIManager.judgeCount += 1;
					ResultManager.score += StatusUIManager.noteScore * ScoreChanger;
					ResultManager.combo++;

					Missbool = false;
				}
				Notebool = true;
			}
		} else if (!(Tbar.TouchObj ()) && Notebool && !outbool) {

			ScoreChanger = 0f;
			StatusUIManager.judge = 0;

			// With SafeArea 0.15 and an end target of 13.5, letting go at 13.0 matches no window
			// and falls to the miss case.
			if (TargetTimeEnd - AmazingArea < NowTime && TargetTimeEnd + AmazingArea > NowTime) {
				Destroy (effectObj);

				ScoreChanger = 1f;
				StatusUIManager.judge = 3;
				ResultManager.amazingCount++;
				Debug.Log ("AmazingEnd," + NowTime + "," + TargetTimeEnd);
			} else if (TargetTimeEnd - RightArea < NowTime && TargetTimeEnd + RightArea > NowTime) {
				Destroy (effectObj);

				ScoreChanger = 0.8f;
				StatusUIManager.judge = 2;
				ResultManager.rightCount++;
				Debug.Log ("RightEnd," + NowTime + "," + TargetTimeEnd);
			} else if (TargetTimeEnd - SafeArea < NowTime && TargetTimeEnd + SafeArea > NowTime) {
				Destroy (effectObj);

				ScoreChanger = 0.5f;
				StatusUIManager.judge = 1;
				ResultManager.safeCount++;
				Debug.Log ("SafeEnd," + NowTime + "," + TargetTimeEnd);
			} else {
				StatusUIManager.judge = 0;
				StatusUIManager.judgeCount++;
				ResultManager.combo = 0;
				ResultManager.missCount++;

				Destroy (effectObj);

				Debug.Log ("MissEnd," + NowTime + "," + TargetTimeEnd);
				Missbool = true;
			}

			if (!Missbool) {

				StatusUIManager.longCount += 1;
				StatusUIManager.isLongOK = true;
				StatusUIManager.judgeCount += 1;
				ResultManager.score += StatusUIManager.noteScore * ScoreChanger;
				ResultManager.combo++;

				Missbool = false;
			}

			// Destruction is left to the outbool branch on the next frame.
			outbool = true;
		} else if (NowTime >= TargetTimeEnd + SafeArea) {
			Debug.Log ("MissStart," + NowTime + "," + TargetTimeStart);
			StatusUIManager.judge = 0;
			StatusUIManager.judgeCount += Notebool ? 1 : 2;	// a start already judged counts once more, for the end
			Tbar.NoteDesCount++;
			ResultManager.combo = 0;
			ResultManager.missCount += Notebool ? 1 : 2;

			Destroy(effectObj);

			Destroy(this.gameObject);
		} else if (outbool) {
			// Advancing NoteDesCount lets the next note queued on this bar be judged.
			Tbar.NoteDesCount++;
			Debug.Log ("des");

			Destroy(effectObj);
			Destroy(this.gameObject);
		}
	}

	/// <summary>
	/// Places the line each frame. Before the end note exists, the far end sits at the spawn point,
	/// x 0. Once the BGM time passes endTime, the end note is spawned once and becomes the far end.
	/// While held, the near end is pinned at the hit point instead of the start marker.
	/// </summary>
	void createLongEnd(){
		if (NoteMaker.atomSourceBGM.time > endTime) {　//終了アニメーション終了後
			if (!isCreateEnd) {
				newEndObj = Instantiate (longEndObj, new Vector3 (0f, posY [BarNum], 0f), Quaternion.identity);　//Long終端の音符を生成
				newEndObj.transform.parent = this.gameObject.transform;
				isCreateEnd = true;
			}

			if (isTouching) {
				if (Math.Abs(newEndObj.transform.position.x) > Math.Abs(effectPosX [BarNum])) {　//押されたとき、終端を超えたら消す
					updateLinePosition (new Vector3 (0f, posY [BarNum], 0f) , new Vector3(0f, posY [BarNum], 0f));
				} else {
					updateLinePosition (new Vector3 (effectPosX [BarNum], posY [BarNum], 0f), newEndObj.transform.position);
				}
			} else {
				updateLinePosition (longStartObj.transform.position, newEndObj.transform.position);
			}
		} else if (isTouching) {
			updateLinePosition (new Vector3 (effectPosX [BarNum], posY [BarNum], 0f), new Vector3(0f, posY [BarNum], 0f));
		} else {
			updateLinePosition (longStartObj.transform.position, new Vector3(0f, posY [BarNum], 0f));
		}
	}

	/// <summary>
	/// Builds a child LineRenderer with two points, 1.5 wide at the first point and 0 at the second
	/// until the tween widens it.
	/// </summary>
	void createLine(){
		longLineObj = new GameObject ();

		longLineObj.transform.parent = this.gameObject.transform;
		longLine = longLineObj.AddComponent<LineRenderer> ();
		longLine.material = lineMaterial;
		longLine.SetWidth (1.5f, 0.0f);
		longLine.SetVertexCount (2);

		updateLineWidth ();
	}

	void updateLinePosition(Vector3 start, Vector3 end){
		longLine.SetPosition (0, start);
		longLine.SetPosition (1, end);
	}

	/// <summary>
	/// Tweens the second point's width from 0 to 1.5 over the hold length in seconds, calling
	/// updateWidth by message on each step.
	/// </summary>
	void updateLineWidth(){
		float holdTime = (endTime - startTime) / 1000f;
		iTween.ValueTo(this.gameObject, iTween.Hash(
			"from", 0f,
			"to", 1.5f,
			"time", holdTime,
			"onUpdate", "updateWidth"
		));
	}

	void updateWidth(float width){
		longLine.SetWidth (1.5f, width);
	}

	/// <summary>
	/// Spawns the hit effect at the bar's hit point; right-side bars turn it 180 degrees about Y.
	/// effectObj keeps only the latest instance for the later Destroy calls.
	/// </summary>
	void playEffect(){
		effectObj = Instantiate (touchEffect);
		switch (BarNum) {
		case 0:
			effectObj.transform.position = new Vector3 (-7.25f, 2f, 0f);
			break;
		case 1:
			effectObj.transform.position = new Vector3 (-7.25f, 0f, 0f);
			break;
		case 2:
			effectObj.transform.position = new Vector3 (-7.25f, -2f, 0f);
			break;
		case 3:
			effectObj.transform.position = new Vector3 (-7.25f, -4f, 0f);
			break;
		case 4:
			effectObj.transform.position = new Vector3 (7.25f, 2f, 0f);
			effectObj.transform.rotation = Quaternion.Euler(0f, 180f, 0f);
			break;
		case 5:
			effectObj.transform.position = new Vector3 (7.25f, 0f, 0f);
			effectObj.transform.rotation = Quaternion.Euler(0f, 180f, 0f);
			break;
		case 6:
			effectObj.transform.position = new Vector3 (7.25f, -2f, 0f);
			effectObj.transform.rotation = Quaternion.Euler(0f, 180f, 0f);
			break;
		case 7:
			effectObj.transform.position = new Vector3 (7.25f, -4f, 0f);
			effectObj.transform.rotation = Quaternion.Euler(0f, 180f, 0f);
			break;
		default:
			effectObj.transform.position = new Vector3 (7.25f, 0f, 0f);
			break;
		}
	}
}
