/*
 * Judges one double note made of two lane notes, each placed on one of eight touch bars chosen by
 * BarNumL and BarNumR. Start fixes the hit time and reserves a place in each bar's note queue.
 * Update grades the pair once both bars are touched while this note is first in both queues, or
 * records a miss after the window passes. Scoring happens only once, guarded by Notebool, and a
 * later frame destroys the object and advances both queues.
 */
using UnityEngine;

public class NoteDesDouble : MonoBehaviour
{

	GameObject BarObjL;
	GameObject BarObjR;
	TouchBar TbarL;
	TouchBar TbarR;
	public int BarNumL;
	public int BarNumR;
	public GameObject NoteObjL;
	public GameObject NoteObjR;
	float ScoreChanger;
	public float NoteScore = 200;
	NoteMove notemoveL;
	NoteMove notemoveR;
	CriAtomSource atomSource;

	/// <summary>
	/// These arrays are indexed by BarNumL and BarNumR: indices 0–3 are the left-side bars, 4–7 are
	/// the right-side bars, and posY gives each bar's height.
	/// </summary>
	string[] AllBarObjs = { "TouchBarBaseL1", "TouchBarBaseL2", "TouchBarBaseL3", "TouchBarBaseL4", "TouchBarBaseR1", "TouchBarBaseR2", "TouchBarBaseR3", "TouchBarBaseR4"	};
	float[] BarPosX = { -7.0f, -7.0f, -7.0f, -7.0f, 7.0f, 7.0f, 7.0f, 7.0f };
	float[] posY = { 2.0f, 0f, -2.0f,-4.0f,2.0f, 0.0f, -2.0f,-4.0f};
	bool Notebool;
	int NoteNumL;
	int NoteNumR;
	/// <summary>
	/// A static lead time shared by every double note; it is added to the game time at spawn to
	/// give the moment the pair should be hit.
	/// </summary>
	public static float Timelag;
	float TargetTime;
	float NowTime;
	/// <summary>
	/// Half-widths of the judgement windows around TargetTime. Grades are tested from AmazingArea
	/// outward, so the first window that contains the hit time decides the grade.
	/// </summary>
	public float AmazingArea;
	public float RightArea;
	public float SafeArea;
	public float MissArea;
	public float DestroyPosition = 8;

	public GameObject touchEffect;
	private SpriteRenderer renderL;
	private SpriteRenderer renderR;
	public Sprite rightEffect;
	public Sprite safeEffect;


	void Start () 
	{
		NoteObjL.transform.localPosition = new Vector3(0, posY[BarNumL], 0);
		NoteObjR.transform.localPosition = new Vector3(0, posY[BarNumR], 0);
		// For example, a note spawned at game time 10.0 with Timelag 1.5 is due at 11.5.
		TargetTime = GameTimeGet.gameTime + Timelag;
		BarObjL = GameObject.Find(AllBarObjs[BarNumL]);
		BarObjR = GameObject.Find(AllBarObjs[BarNumR]);
		TbarL = BarObjL.GetComponent<TouchBar>();
		TbarR = BarObjR.GetComponent<TouchBar>();
		// NoteNumL and NoteNumR record this note's position in each bar's spawn count. The hit
		// test passes only once each bar's NoteDesCount reaches that position, so notes on a bar
		// resolve in spawn order.
		NoteNumL = TbarL.NoteCount;
		NoteNumR = TbarR.NoteCount;
		TbarL.NoteCount++;
		TbarR.NoteCount++;
		notemoveL = NoteObjL.GetComponent<NoteMove>();
		notemoveL.posY = posY[BarNumL];
		// Notes on left-side bars (0–3) move with direction −1, and notes on right-side bars move
		// with +1.
		if(BarNumL <4)
		{
			notemoveL.direction = -1;
		}
		else
		{
			notemoveL.direction = 1;
		}
		notemoveR = NoteObjR.GetComponent<NoteMove>();
		notemoveR.posY = posY[BarNumR];
		if(BarNumR <4)
		{
			notemoveR.direction = -1;
		}
		else
		{
			notemoveR.direction = 1;
		}
		atomSource = GetComponent<CriAtomSource>();
		atomSource.androidUseLowLatencyVoicePool = true;
	}

	void Update () 
	{
		NowTime = GameTimeGet.gameTime;

		if (DebugManager.isAutoDelete || DebugManager.configAuto) {
			// Auto play clears the pair as amazing while inside the amazing window; Notebool keeps
			// the score from being added more than once, and its branch below advances both lanes.
			if (TargetTime - AmazingArea < NowTime && TargetTime + AmazingArea > NowTime) {
				Destroy (NoteObjL);
				if (Notebool == false) {
					playEffect (3);
					Notebool = true;
					ResultManager.combo += 2;
					ResultManager.score = ResultManager.score + NoteScore;
					StatusUIManager.judge = 3;
					StatusUIManager.noteType = 5;
					StatusUIManager.judgeCount += 1;
				}
			} else if (TargetTime + MissArea < NowTime) {
				Destroy (gameObject);
			}

			if (TargetTime - AmazingArea < NowTime && TargetTime + AmazingArea > NowTime) {
				Destroy (NoteObjR);
				if (Notebool == false) {
					TbarR.NoteDesCount = TbarR.NoteDesCount + 1;
					Notebool = true;
					ResultManager.score = ResultManager.score + NoteScore;
					StatusUIManager.judge = 3;
					StatusUIManager.noteType = 5;
				}
			} else if (TargetTime + MissArea < NowTime) {
				Destroy (gameObject);
			}
		} 

		// The pair counts only while both bars report a touch, both queues point at this note, the
		// game is not paused and NowTime lies between TargetTime − SafeArea and TargetTime +
		// MissArea. For example, with a target of 11.5, SafeArea 0.1 and MissArea 0.2, that window
		// runs from 11.4 to 11.7.
		if (TbarL.TouchObj() && TbarR.TouchObj () && TbarL.NoteDesCount == NoteNumL && TbarR.NoteDesCount == NoteNumR && Time.timeScale > 0 && TargetTime - SafeArea < NowTime && TargetTime + MissArea > NowTime) {
			Destroy (NoteObjL);
			Destroy (NoteObjR);
			if (Notebool == false) {
				ScoreChanger = 0f;
				StatusUIManager.judge = 0;
				// A late hit beyond SafeArea but within MissArea is a miss: judge 0, no score, combo
				// reset.
				if (TargetTime - AmazingArea < NowTime && TargetTime + AmazingArea > NowTime) {
					playEffect (3);
					ScoreChanger = 1f;
					StatusUIManager.judge = 3;
				} else if (TargetTime - RightArea < NowTime && TargetTime + RightArea > NowTime) {
					playEffect (2);
					ScoreChanger = 0.75f;
					StatusUIManager.judge = 2;
				} else if (TargetTime - SafeArea < NowTime && TargetTime + SafeArea > NowTime) {
					playEffect (1);
					ScoreChanger = 0.5f;
					StatusUIManager.judge = 1;
				} else {
					ResultManager.missCount += 2;
				}

				StatusUIManager.noteType = 5;
				StatusUIManager.judgeCount += 1;
				// Amazing, right and safe hits scale NoteScore by 1, 0.75 and 0.5, so with the
				// default 200 a right hit adds 150 for the pair. Any graded hit adds 2 to the
				// combo, and a late miss resets it.
				ResultManager.score = ResultManager.score + NoteScore * ScoreChanger;
				ResultManager.combo = ScoreChanger > 0 ? ResultManager.combo + 2 : 0;
			}
			// Notebool stays true on every frame that both bars are held, so the object lingers
			// without rescoring. Once the condition fails, the next branch advances both queues
			// and destroys the object.
			Notebool = true;
		} else if (Notebool == true) {
			Notebool = false;
			TbarL.NoteDesCount = TbarL.NoteDesCount + 1;
			TbarR.NoteDesCount = TbarR.NoteDesCount + 1;
			Destroy (gameObject);
		} else if (NowTime > TargetTime + SafeArea) {
			StatusUIManager.judge = 0;
			StatusUIManager.judgeCount += 1;
			TbarL.NoteDesCount = TbarL.NoteDesCount + 1;
			TbarR.NoteDesCount = TbarR.NoteDesCount + 1;
			ResultManager.combo = 0;
			ResultManager.missCount += 2;
			Destroy (gameObject);		
		}
	}

	/// <summary>
	/// Spawns one effect per lane. Judge 1 and 2 swap in the safe and right sprites, while judge 3
	/// keeps the prefab's own sprite. Each effect sits at x = ±4.95 at its bar's height, and
	/// effects on right-side bars are rotated 180° about Y to mirror them.
	/// </summary>
	private void playEffect(int judgeNum){
		GameObject effectL = Instantiate(touchEffect);
		GameObject effectR = Instantiate(touchEffect);
		renderL = effectL.GetComponent<SpriteRenderer>();
		renderR = effectR.GetComponent<SpriteRenderer>();
		switch (judgeNum)
		{
		//SAFE;
		case 1:
			renderL.sprite = safeEffect;
			renderR.sprite = safeEffect;
			break;
		//RIGHT;
		case 2:
			renderL.sprite = rightEffect;
			renderR.sprite = rightEffect;
			break;
		default:
			break;
		}

		//左レーン
		switch (BarNumL)
		{
		case 0:
			effectL.transform.position = new Vector3(-4.95f, 2f, 0);
			break;
		case 1:
			effectL.transform.position = new Vector3(-4.95f, 0.0f, 0);
			break;
		case 2:
			effectL.transform.position = new Vector3(-4.95f, -2f, 0);
			break;
		case 3:
			effectL.transform.position = new Vector3(-4.95f, -4f, 0);
			break;
		case 4:
			effectL.transform.position = new Vector3(4.95f, 2f, 0);
			effectL.transform.rotation = Quaternion.Euler(0, 180f, 0);
			break;
		case 5:
			effectL.transform.position = new Vector3(4.95f, 0.0f, 0);
			effectL.transform.rotation = Quaternion.Euler(0, 180f, 0);
			break;
		case 6:
			effectL.transform.position = new Vector3(4.95f, -2f, 0);
			effectL.transform.rotation = Quaternion.Euler(0, 180f, 0);
			break;
		case 7:
			effectL.transform.position = new Vector3(4.95f, -4f, 0);
			effectL.transform.rotation = Quaternion.Euler(0, 180f, 0);
			break;
		default:
			effectL.transform.position = new Vector3(4.95f, 0f, 0);
			break;
		}
		//右レーン
		switch (BarNumR)
		{
		case 0:
			effectR.transform.position = new Vector3(-4.95f, 2f, 0);
			break;
		case 1:
			effectR.transform.position = new Vector3(-4.95f, 0.0f, 0);
			break;
		case 2:
			effectR.transform.position = new Vector3(-4.95f, -2f, 0);
			break;
		case 3:
			effectR.transform.position = new Vector3(-4.95f, -4f, 0);
			break;
		case 4:
			effectR.transform.position = new Vector3(4.95f, 2f, 0);
			effectR.transform.rotation = Quaternion.Euler(0, 180f, 0);
			break;
		case 5:
			effectR.transform.position = new Vector3(4.95f, 0.0f, 0);
			effectR.transform.rotation = Quaternion.Euler(0, 180f, 0);
			break;
		case 6:
			effectR.transform.position = new Vector3(4.95f, -2f, 0);
			effectR.transform.rotation = Quaternion.Euler(0, 180f, 0);
			break;
		case 7:
			effectR.transform.position = new Vector3(4.95f, -4f, 0);
			effectR.transform.rotation = Quaternion.Euler(0, 180f, 0);
			break;
		default:
			effectR.transform.position = new Vector3(4.95f, 0f, 0);
			break;
		}
	}
}
