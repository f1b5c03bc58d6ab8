/*
 * Drives one long (hold) note on one of eight touch bars, from spawn until it judges itself and is
 * destroyed. Start fixes the start and end target times, takes the next queue slot on the bar's
 * TouchBar, and builds a two-point LineRenderer whose end width is tweened over the hold length.
 * Each Update first repositions the line and the end note through createLongEnd. It then runs an
 * optional auto-play path, tracks letting go and regrabbing mid-hold, and walks an else-if chain
 * that judges the start, the release, a timeout or the final cleanup. Results go into the static
 * counters of StatusUIManager and ResultManager.
 */
using UnityEngine;
using System;

public class NoteDesLong : MonoBehaviour {

	private GameObject BarObj;
	private TouchBar Tbar;

	/// <summary>
	/// Index 0–7 into every per-bar array below. Bars 0–3 are the left bars and 4–7 the right,
	/// which decides the move direction, the line offset and whether the effect is mirrored.
	/// </summary>
	public int BarNum;

	/// <summary>
	/// Multiplier applied to StatusUIManager.noteScore for a judgment: 1, 0.8 or 0.5 for a hit, and
	/// 0 when no window matched.
	/// </summary>
	private float ScoreChanger;

	/// <summary>
	/// Set once the start has been judged, hit or miss, so it is graded only once. The hold and
	/// release branches require it.
	/// </summary>
	private bool Notebool;
	/// <summary>
	/// True while the hold counts as held after an accepted start. It is cleared on an early
	/// release and set again when the bar is touched again.
	/// </summary>
	private bool Notebool2;
	/// <summary>
	/// Set after the release judgment, so that the next Update takes the cleanup branch that
	/// advances the bar queue and destroys the note.
	/// </summary>
	private bool outbool;
	/// <summary>
	/// Marks the current judgment as a miss so that the shared scoring block is skipped.
	/// </summary>
	private bool Missbool;
	/// <summary>
	/// Set once auto mode has judged the start. It also keeps the late-start miss branch from
	/// firing.
	/// </summary>
	private bool Autobool;

	public GameObject NoteObj;
	/// <summary>
	/// This note's place in its bar's queue. A touch may judge its start only when this equals
	/// TouchBar.NoteDesCount, so notes on one bar are taken in spawn order.
	/// </summary>
	private int NoteNum;

	/// <summary>
	/// Half-widths of the timing windows around a target time, in the same units as
	/// GameTimeGet.gameTime. The grading chains test Amazing first, so a time that lies inside
	/// several windows gets the best grade.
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
	/// <summary>
	/// Y of each bar's lane, used for the note, the end note, the line and the effect.
	/// </summary>
	private float[] posY = new float[]{2f, 0f, -2f, -4f, 2f, 0f, -2f, -4f};
	public float DestroyPosition = 8f;

	/// <summary>
	/// X of each bar's hit point. playEffect uses the same coordinates, and createLongEnd pins the
	/// held line here.
	/// </summary>
	private float[] effectPosX = new float[]{-7.25f, -7.25f, -7.25f, -7.25f, 7.25f, 7.25f, 7.25f, 7.25f};

	/// <summary>
	/// Static, so one value is shared by every note: the delay added to the current game time to
	/// get the start target.
	/// </summary>
	public static float Timelag;
	private float TargetTimeStart;
	private float TargetTimeEnd;
	public float startTime;
	public float endTime;
	private float NowTime;
	/// <summary>
	/// Ensures the end note is instantiated only once.
	/// </summary>
	bool isCreateEnd = false;

	GameObject longStartObj; //long開始時のObject
	public GameObject longEndObj; //long終了時までのObject
	GameObject newEndObj; //longの終了Note
	GameObject longLineObj; //longのLine
	LineRenderer longLine; //Lineの描画線
	public Material lineMaterial;
	public Material lineMaterial2;

	NoteMove noteMove;
	public float noteSpeed;
	bool isTouching;

	/// <summary>
	/// Remembers that this note paused its own sound, so only that sound is resumed after the pause
	/// ends.
	/// </summary>
	bool isSoundStop = false;

    private void Start(){
		longStartObj = transform.FindChild("NoteLongStart").gameObject;

		NoteObj.transform.localPosition = new Vector3(0f, posY[BarNum], 0f);
		noteMove = this.gameObject.GetComponent<NoteMove> ();

		// Example: with gameTime 10, Timelag 2, startTime 2000 and endTime 3500, the start target
		// is 12 and the end target is 12 + 1500/1000 = 13.5.
		TargetTimeStart = GameTimeGet.gameTime + Timelag;
		TargetTimeEnd = TargetTimeStart + (endTime - startTime) / 1000f;

		// The bar is found by scene object name, so the name list and BarNum must agree.
		BarObj = GameObject.Find(AllBarObjs[BarNum]);

		Tbar = BarObj.GetComponent<TouchBar>();

		// Claims the next queue slot on the bar: NoteNum takes the current count and the count
		// moves on, so the first note spawned on a bar gets 0.
		NoteNum = Tbar.NoteCount;
		Tbar.NoteCount++;

		// Left bars move notes toward negative x, right bars toward positive x.
		if (BarNum < 4) {
			noteMove.direction = -1;
		} else {
			noteMove.direction = 1;
		}
		noteMove.Notespeed = noteSpeed;

		atomSource = gameObject.AddComponent<CriAtomSource>();
		atomSource.cueSheet = "CueSheet_0";
		atomSource.androidUseLowLatencyVoicePool = true;

		// This must run in Start because Update calls createLongEnd, which writes to longLine on
		// every frame.
		createLine ();
    }

	void Update() {

		// The line and the end note are placed before any judgment, using isTouching as the
		// previous frame left it.
		createLongEnd ();

		NowTime = GameTimeGet.gameTime;

		//press auto mode
		if (DebugManager.isAutoDelete || DebugManager.configAuto) {

			// Auto mode hits the start as Amazing once, when the time first falls within
			// AmazingArea of the start target, and plays the sound and effect as a real touch
			// would. This branch does not set Notebool.
			if (TargetTimeStart - AmazingArea < NowTime && TargetTimeStart + AmazingArea > NowTime) {
				if (!Autobool) {

					Destroy (longStartObj);

					ScoreChanger = 0f;
					StatusUIManager.judge = 0;

					atomSource.Play ("longSE");
					playEffect ();

					ScoreChanger = 1f;
					StatusUIManager.judge = 3;
					ResultManager.amazingCount++;
					Debug.Log ("Amazing," + NowTime + "," + TargetTimeStart);

					StatusUIManager.longCount += 1;
					StatusUIManager.isLongOK = true;
					StatusUIManager.judgeCount += 1;
					ResultManager.score += StatusUIManager.noteScore * ScoreChanger;
					ResultManager.combo++;

					Autobool = true;
					isTouching = true;
				}
			} else if (TargetTimeEnd - AmazingArea < NowTime && TargetTimeEnd + AmazingArea > NowTime) {
				// Within AmazingArea of the end target, auto mode scores the release as Amazing,
				// advances the bar queue and destroys the note. Destroy takes effect after this
				// frame, so the rest of Update still runs.
				Destroy (effectObj);

				ScoreChanger = 1f;
				StatusUIManager.judge = 3;
				ResultManager.amazingCount++;
				Debug.Log ("AmazingEnd," + NowTime + "," + TargetTimeEnd);

				StatusUIManager.longCount += 1;
				StatusUIManager.isLongOK = true;
				StatusUIManager.judgeCount += 1;
				ResultManager.score += StatusUIManager.noteScore * ScoreChanger;
				ResultManager.combo++;

				Tbar.NoteDesCount++;
				Debug.Log ("des");

				isTouching = false;
				Destroy(this.gameObject);
			}
		}


		// Regrab: once the start is judged and the hold has been broken, touching the bar again
		// restores the normal line material, sound and effect. This also fires on the frame after
		// a start miss if the bar is still touched, because that miss leaves Notebool2 false.
		if (Tbar.TouchObj () && Notebool && !Notebool2) {
			longLine.material = lineMaterial;

			atomSource.Play ("longSE");
			playEffect ();

			Notebool2 = true;
		} else if (!(Tbar.TouchObj ()) && Notebool && Notebool2 && TargetTimeEnd - SafeArea >= NowTime) {
			longLine.material = lineMaterial2;

			ResultManager.combo = 0;

			atomSource.Stop();

			Destroy(effectObj);

			Notebool2 = false;
		}
			
		// Start judgment needs four things: the bar is touched, this note is next in the bar's
		// queue, time is not paused, and the time lies between MissArea before and SafeArea after
		// the start target.
		if (Tbar.TouchObj () && Tbar.NoteDesCount == NoteNum && Time.timeScale > 0 &&
			TargetTimeStart - MissArea < NowTime && TargetTimeStart + SafeArea > NowTime) {

			isTouching = true;
			// On any qualifying touch, even one graded as an early miss, the line switches to the
			// held layout and the start marker is removed.
			Destroy (longStartObj);

			if (!Notebool) {
				ScoreChanger = 0.0f;
				StatusUIManager.judge = 0;

				atomSource.Play ("longSE");

				// Example with AmazingArea 0.05, RightArea 0.1, SafeArea 0.15 and a start target
				// of 12: a touch at 12.08 fails Amazing, passes Right and scores 0.8 of noteScore.
				if (TargetTimeStart - AmazingArea < NowTime && TargetTimeStart + AmazingArea > NowTime) {
					ScoreChanger = 1f;
					StatusUIManager.judge = 3;
					ResultManager.amazingCount++;
					Debug.Log ("Amazing," + NowTime + "," + TargetTimeStart);
				} else if (TargetTimeStart - RightArea < NowTime && TargetTimeStart + RightArea > NowTime) {
					ScoreChanger = 0.8f;
					StatusUIManager.judge = 2;
					ResultManager.rightCount++;
					Debug.Log ("Right," + NowTime + "," + TargetTimeStart);
				} else if (TargetTimeStart - SafeArea < NowTime && TargetTimeStart + SafeArea > NowTime) {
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

				// A hit adds the effect, score and combo and marks the hold as held. Either way
				// the start now counts as judged.
				if (!Missbool) {
					playEffect ();

					StatusUIManager.longCount += 1;
					StatusUIManager.isLongOK = true;
					StatusUIManager.judgeCount += 1;
					ResultManager.score += StatusUIManager.noteScore * ScoreChanger;
					ResultManager.combo++;

					Notebool2 = true;
				}
				Missbool = false;
				Notebool = true;
			}
		} else if (!Notebool && TargetTimeStart + SafeArea <= NowTime && !Autobool) {
			StatusUIManager.judge = 0;
			StatusUIManager.judgeCount++;
			ResultManager.combo = 0;
			ResultManager.missCount++;

			Debug.Log ("Miss," + NowTime + "," + TargetTimeStart);
			Notebool = true;
		} else if (!(Tbar.TouchObj ()) && Notebool && !outbool && TargetTimeEnd - SafeArea < NowTime) {

			ScoreChanger = 0f;
			StatusUIManager.judge = 0;

			if (Notebool2) {
				// A release while held is graded against the end target with the same windows and
				// multipliers as the start.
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
				} 
			} else {
				// The hold was already broken before the end window, so the end counts as a miss.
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

			// The note is not destroyed here; the outbool branch does that on the next frame.
			outbool = true;
		} else if (NowTime >= TargetTimeEnd + SafeArea) {
			Debug.Log ("MissStart," + NowTime + "," + TargetTimeStart);
			StatusUIManager.judge = 0;
			StatusUIManager.judgeCount++;
			Tbar.NoteDesCount++;
			ResultManager.combo = 0;
			ResultManager.missCount++;

			Destroy(effectObj);

			Destroy(this.gameObject);
		} else if (outbool) {
			// Advancing NoteDesCount lets the next note on this bar become judgeable.
			Tbar.NoteDesCount++;
			Debug.Log ("des");

			Destroy(effectObj);
			Destroy(this.gameObject);
		}

		pauseSoundManager ();
	}
		
	//ポーズ画面か通常画面か音を再生/停止
	void pauseSoundManager(){
		// Runs every frame and follows PauseMenu.isPause, so the sound stops and resumes together
		// with the pause menu.
		if (atomSource.status == CriAtomSource.Status.Playing && PauseMenu.isPause) {
			atomSource.Pause (true);
			isSoundStop = true;
		}
		if (isSoundStop && !PauseMenu.isPause) {
			atomSource.Pause (false);
			isSoundStop = false;
		}
	}

	//Longの終了音符を指定位置に表示
	void createLongEnd(){
		// endTime is compared with the BGM time without conversion, so both share a unit. Start
		// divides their difference by 1000 to match gameTime.
		if (NoteMaker.atomSourceBGM.time > endTime) {　//終了アニメーション終了後
			if (!isCreateEnd) {
				newEndObj = Instantiate (longEndObj, new Vector3 (0f, posY [BarNum], 0f), Quaternion.identity);　//Long終端の音符を生成
				// The end note spawns at x 0, the lane's spawn point, and is parented to this note
				// so it goes when the note is destroyed.
				newEndObj.transform.parent = this.gameObject.transform;
				isCreateEnd = true;
			}

			// While held, the near end of the line is pinned at the hit point, because the start
			// marker is gone.
			if (isTouching) {
				if (Math.Abs(newEndObj.transform.position.x) > Math.Abs(effectPosX [BarNum])) {　//音符が指定位置に到達したらLineを消す
					updateLinePosition (new Vector3 (0f, posY [BarNum], 0f) , new Vector3(0f, posY [BarNum], 0f));
				} else {
					updateLinePosition (new Vector3 (effectPosX [BarNum], posY [BarNum], 0f), newEndObj.transform.position + new Vector3(iOSValue(BarNum), 0f, 0f)); 
				}
			} else {
				updateLinePosition (longStartObj.transform.position + new Vector3 (iOSValue (BarNum), 0f, 0f), newEndObj.transform.position + new Vector3 (iOSValue (BarNum), 0f, 0f));
			}
		} else if (isTouching) {
			updateLinePosition (new Vector3 (effectPosX [BarNum], posY [BarNum], 0f), new Vector3(0f, posY [BarNum], 0f));
		} else {
			updateLinePosition (longStartObj.transform.position + new Vector3(iOSValue(BarNum), 0f, 0f), new Vector3(0f, posY [BarNum], 0f));
		}
	}

    // Lineの生成
	void createLine(){
		// The line object is a child of the note, so it is removed with it. Its width starts at
		// 1.5 at the first point and 0 at the second.
		longLineObj = new GameObject ();

		longLineObj.transform.parent = this.gameObject.transform;
		longLine = longLineObj.AddComponent<LineRenderer> ();
		longLine.material = lineMaterial;
		longLine.SetWidth (1.5f, 0.0f);
		longLine.SetVertexCount (2);

		updateLineWidth ();
	}

    // Lineの位置更新
	void updateLinePosition(Vector3 start, Vector3 end){
		longLine.SetPosition (0, start);
		longLine.SetPosition (1, end);
	}

    // Lineの太さを徐々に広くする
	void updateLineWidth(){
		// Hold length in seconds from the millisecond times, so 1500 ms gives 1.5 s. iTween calls
		// updateWidth by message on each step, so the end width grows from 0 to 1.5 over the hold.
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
	/// Offset of 0.2 added to the x of moving line endpoints, with the sign of the lane's travel
	/// direction: negative for bars 0–3, positive for 4–7.
	/// </summary>
	float iOSValue(int bar) {
		if (bar < 4) {
			return -0.2f;
		}
		return 0.2f;
	}

	// エフェクト再生
	void playEffect(){
		// Spawns the hit effect at the bar's hit point, at the same coordinates as effectPosX and
		// posY. Right-side effects are turned 180 degrees about Y. effectObj keeps only the latest
		// instance, and that is the object the Destroy calls elsewhere remove.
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
