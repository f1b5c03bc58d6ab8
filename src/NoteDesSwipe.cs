/*
 * Judges one swipe note on one of eight lanes in two phases against the shared game clock. First,
 * a touch on the lane's TouchBar inside the timing window is graded and remembered. That grade is
 * only scored if, when the touch is released, the lane's swipe bar is touched before SwipeArea
 * runs out; otherwise the note is a miss. Start takes a place in the lane's judging order and
 * looks up both bars. Results go into the global ResultManager and StatusUIManager fields, with
 * calcPairValue splitting them per player and playEffect spawning the hit effects.
 */
using UnityEngine;

public class NoteDesSwipe : MonoBehaviour {

	private GameObject BarObj;
	private TouchBar Tbar;
	private GameObject SwipeObj;
	private TouchBar SWbar;
	private GameObject BarObjA;
	private GameObject BarObjB;
	private TouchBar TbarA;
	private TouchBar TbarB;
	public int BarNum;
	public GameObject NoteObj;
	public Sprite noteImageR;
	private NoteMove notemove;
	public float noteSpeed;
	private float ScoreChanger;
	/// <summary>
	/// True after the first qualifying touch until the note is scored or missed; it marks the
	/// second phase.
	/// </summary>
	private bool Notebool;
	private bool Missbool;
	private int NoteNum;
	public float Timelag;
	private float TargetTime;
	private float NowTime;
	public float AmazingArea;
	public float RightArea;
	public float SafeArea;
	/// <summary>
	/// A touch between TargetTime - MissArea and TargetTime - SafeArea is an instant miss;
	/// SwipeArea is how long after TargetTime the swipe may still finish.
	/// </summary>
	public float MissArea;
	public float SwipeArea;
	/// <summary>
	/// Grade from the touch phase: 1 Amazing, 2 Right, 3 Safe, the reverse of the judge numbers
	/// used for scoring.
	/// </summary>
	private int judgememo;

	public GameObject touchEffect;
	public GameObject touchEffect2;
	public Sprite rightEffect;
	public Sprite safeEffect;
	private SpriteRenderer render;
	private CriAtomSource atomSource;

	/// <summary>
	/// Swipe bars, touch bars, posY and effectPosX are all indexed by BarNum, with 0 to 3 on the
	/// left and 4 to 7 on the right.
	/// </summary>
	private string[] AllSwipeObjs = {"SwipeBaseL1","SwipeBaseL2","SwipeBaseL3","SwipeBaseL4","SwipeBaseR1","SwipeBaseR2","SwipeBaseR3","SwipeBaseR4"	};
	private string[] AllBarObjs = {"TouchBarBaseL1","TouchBarBaseL2","TouchBarBaseL3","TouchBarBaseL4","TouchBarBaseR1","TouchBarBaseR2","TouchBarBaseR3","TouchBarBaseR4"	};
	private float[] BarPosX = {-7,-7,-7,-7,7,7,7,7 };
	private float[] posY = {2f,0f,-2f,-4f,2,0f,-2f,-4f };
	public float DestroyPosition = 8f;
	private float[] effectPosX = {-7.25f,-7.25f,-7.25f,-7.25f,7.25f,7.25f,7.25f,7.25f };

	// Use this for initialization
	private void Start () {
		NoteObj.transform.localPosition = new Vector3(0f, posY[BarNum],0f);
		TargetTime = GameTimeGet.gameTime + Timelag;
		BarObj = GameObject.Find(AllBarObjs[BarNum]);
		Tbar = BarObj.GetComponent<TouchBar>();
		// Every swipe note takes the lane's next judging index.
		NoteNum = Tbar.NoteCount;
		Tbar.NoteCount++;
		SwipeObj = GameObject.Find(AllSwipeObjs[BarNum]);
		SWbar = SwipeObj.GetComponent<TouchBar>();
		notemove = NoteObj.GetComponent<NoteMove>();
		notemove.posY = posY[BarNum];
		if(BarNum < 4){
			notemove.direction = -1f;
		}else{
			notemove.direction = 1f;
			// Right-lane notes show noteImageR on their NoteSwipeObj child.
			gameObject.transform.FindChild("NoteSwipeObj").GetComponent<SpriteRenderer>().sprite = noteImageR;
		}
		notemove.Notespeed= noteSpeed;
		atomSource = GetComponent<CriAtomSource>();
		atomSource.androidUseLowLatencyVoicePool = true;
	}

	// Update is called once per frame
	private void Update () {
		NowTime = GameTimeGet.gameTime;
		// Auto mode uses a fixed ±0.06 second window rather than AmazingArea and always scores
		// Amazing, advancing the lane counter itself.
		if(((DebugManager.isAutoDelete) || (DebugManager.configAuto))&& (TargetTime - 0.06f < NowTime && TargetTime + 0.06f > NowTime)){
			Destroy(NoteObj);
			if(!Notebool){
				Debug.Log("Auto");
				playEffect(3);
				Tbar.NoteDesCount++;
				Notebool = true;
				ResultManager.combo++;
				ResultManager.score += StatusUIManager.noteScore;
				ResultManager.amazingCount++;
				StatusUIManager.judge = 3;

				calcPairValue(3);

				// swipeCount is not raised for NoteDouble2 clones.
				if(gameObject.name != "NoteDouble2(Clone)") {
					StatusUIManager.swipeCount++;
					StatusUIManager.isSwipeOK = true;
				}
				StatusUIManager.judgeCount++;
			}
		}else if(((DebugManager.isAutoDelete) || (DebugManager.configAuto))&&TargetTime + MissArea < NowTime){
			Destroy(gameObject);
		}

		// Phase one: a bar touch while this is the lane's next note, the game is running, and the
		// clock is after TargetTime - MissArea and before TargetTime + SafeArea. Notebool is set
		// on the first such frame, so a touch held over several frames is graded only once.
		if(Tbar.TouchObj() && Tbar.NoteDesCount == NoteNum && Time.timeScale > 0 && TargetTime - MissArea < NowTime && TargetTime + SafeArea > NowTime){
			if(!Notebool){
				if(TargetTime - AmazingArea < NowTime && TargetTime + AmazingArea > NowTime){
					judgememo = 1;
					Debug.Log("Amazing,"+ NowTime + "," + TargetTime);
				}else if(TargetTime - RightArea < NowTime && TargetTime + RightArea > NowTime){
					judgememo = 2;
					Debug.Log("Right,"+ NowTime + "," + TargetTime);
				}else if(TargetTime - SafeArea < NowTime && TargetTime + SafeArea > NowTime){
					judgememo = 3;
					Debug.Log("Safe,"+ NowTime + "," + TargetTime);
				}else if(TargetTime - MissArea < NowTime && TargetTime - SafeArea >= NowTime){
					StatusUIManager.judge = 0;
					StatusUIManager.judgeCount++;
					ResultManager.combo = 0;
					ResultManager.missCount++;
					calcPairValue(0);
					Debug.Log("MissA,"+ NowTime + "," + TargetTime);
					Tbar.NoteDesCount += 1;
					Destroy(gameObject);
					Missbool = true;
				}
			}
			Notebool = true;
		}else if(Notebool && !Tbar.TouchObj()&& !(DebugManager.isAutoDelete) && !(DebugManager.configAuto)){
			
			ScoreChanger = 0f;
			StatusUIManager.judge = 0;
			Debug.Log(Tbar.TouchObj() + "," + SWbar.TouchObj() + ",Amazing,"+ NowTime + "," + TargetTime);
			// The grade counts only if the swipe bar is touched at release no later than
			// TargetTime + SwipeArea. For example, with TargetTime 20.0, AmazingArea 0.05 and
			// SwipeArea 0.3, a touch at 20.03 released onto the swipe bar at 20.2 scores Amazing
			// at full noteScore, while a release at 20.4 gives MissB.
			if( SWbar.TouchObj() && TargetTime + SwipeArea >= NowTime){
				// judgememo maps onto the scoring grade in reverse: 1 to 3, 2 to 2, 3 to 1.
				switch (judgememo) {
				case 1:
					playEffect(3);
					// Nice
					ScoreChanger = 1f;
					StatusUIManager.judge = 3;
					ResultManager.amazingCount++;
					calcPairValue(3);
					Debug.Log("Swipe,"+ NowTime + "," + TargetTime);
					break;
				case 2:
					playEffect(2);
					// Good
					ScoreChanger = 0.8f;
					StatusUIManager.judge = 2;
					ResultManager.rightCount++;
					calcPairValue(2);
					Debug.Log("Swipe,"+ NowTime + "," + TargetTime);
					break;
				case 3:
					playEffect(1);
					// Safe
					ScoreChanger = 0.5f;
					StatusUIManager.judge = 1;
					ResultManager.safeCount++;
					calcPairValue(1);
					Debug.Log("Swipe,"+ NowTime + "," + TargetTime);
					break;
				default:
					break;
				}
				StatusUIManager.swipeCount++;
				StatusUIManager.isSwipeOK = true;
				StatusUIManager.judgeCount++;
				ResultManager.score +=StatusUIManager.noteScore*ScoreChanger;
				ResultManager.combo++;
				Missbool = false;
				Notebool = false;
			Tbar.NoteDesCount++;
				Destroy(gameObject);
			}else{
				StatusUIManager.judge = 0;
				StatusUIManager.judgeCount++;
				ResultManager.combo = 0;
				ResultManager.missCount++;
				calcPairValue(0);
				Debug.Log("MissB,"+ NowTime + "," + TargetTime);
				Tbar.NoteDesCount += 1;
				Destroy(gameObject);
				Missbool = true;
			}
		}else if(NowTime >= TargetTime + SafeArea && !Notebool){
			Debug.Log("Miss,"+ NowTime + "," + TargetTime);
			StatusUIManager.judge = 0;
			StatusUIManager.judgeCount++;
			Tbar.NoteDesCount++;
			ResultManager.combo = 0;
			ResultManager.missCount++;
			calcPairValue(0);
			Destroy(gameObject);
		}
	}

	/// <summary>
	/// Left lanes credit player 2 and right lanes credit player 1. judgeNum 0 is a miss, and 1, 2
	/// and 3 are scored at 0.5, 0.8 and 1.0 of that player's note score. Every non-miss judgement
	/// here sets note type 1.
	/// </summary>
	private void calcPairValue(int judgeNum){
		if(BarNum < 4){
			StatusUIManager.player2JudgeCount++;
			if(judgeNum != 0){
				ResultManager.player2Combo++;
				if(gameObject.name == "NoteDouble2(Clone)") {
					StatusUIManager.player2NoteType = 1;
				} else {
					StatusUIManager.player2NoteType = 1;
				}
			}
			switch(judgeNum){
			case 0:
				StatusUIManager.player2Judge = 0;
				ResultManager.player2Combo = 0;
				ResultManager.player2MissCount++;
				break;
			case 1:
				ResultManager.player2Score +=StatusUIManager.player2NoteScore*0.5;
				StatusUIManager.player2Judge = 1;
				ResultManager.player2SafeCount++;
				break;
			case 2:
				ResultManager.player2Score +=StatusUIManager.player2NoteScore*0.8f;
				StatusUIManager.player2Judge = 2;
				ResultManager.player2RightCount++;
				break;
			case 3:
				ResultManager.player2Score +=StatusUIManager.player2NoteScore*1.0;
				StatusUIManager.player2Judge = 3;
				ResultManager.player2AmazingCount++;
				break;
			default:
				break;
			}
		}else{
			StatusUIManager.player1JudgeCount++;
			if(judgeNum != 0){
				ResultManager.player1Combo++;
				if(gameObject.name == "NoteDouble2(Clone)") {
					StatusUIManager.player1NoteType = 1;
				} else {
					StatusUIManager.player1NoteType = 1;
				}
			}
			switch(judgeNum){
			case 0:
				StatusUIManager.player1Judge = 0;
				ResultManager.player1Combo = 0;
				ResultManager.player1MissCount++;
				break;
			case 1:
				ResultManager.player1Score +=StatusUIManager.player1NoteScore*0.5;
				StatusUIManager.player1Judge = 1;
				ResultManager.player1SafeCount++;
				break;
			case 2:
				ResultManager.player1Score +=StatusUIManager.player1NoteScore*0.8f;
				StatusUIManager.player1Judge = 2;
				ResultManager.player1RightCount++;
				break;
			case 3:
				ResultManager.player1Score +=StatusUIManager.player1NoteScore*1.0;
				StatusUIManager.player1Judge = 3;
				ResultManager.player1AmazingCount++;
				break;
			default:
				break;
			}
		}
	}
	/// <summary>
	/// Spawns touchEffect2 at the lane's effect point and touchEffect beside the lane.
	/// touchEffect's sprite is swapped for Safe or Right, while Amazing keeps the prefab's sprite.
	/// </summary>
	private void playEffect(int judgeNum){
		GameObject EffectCanvas = Instantiate(touchEffect);
		GameObject EffectSprite = Instantiate(touchEffect2);
		render = EffectCanvas.GetComponent<SpriteRenderer> ();
		EffectSprite.transform.position = new Vector3(effectPosX[BarNum],posY[BarNum],0f);
		switch (judgeNum) {
		case 1:
			render.sprite = safeEffect;
			break;
		case 2:
			render.sprite = rightEffect;
			break;
		default:
			break;
		}
		switch(BarNum){
		case 0:
			EffectCanvas.transform.position = new Vector3(-5.15f,2,0f);
			break;
		case 1:
			EffectCanvas.transform.position = new Vector3(-5.15f,0f,0f);
			break;
		case 2:
			EffectCanvas.transform.position = new Vector3(-5.15f,-2f,0f);
			break;
		case 3:
			EffectCanvas.transform.position = new Vector3(-5.15f,-4f,0f);
			break;
		case 4:
			// Right lanes turn the effect 180 degrees about Y.
			EffectCanvas.transform.position = new Vector3(5.15f,2f,0f);
			EffectCanvas.transform.rotation = Quaternion.Euler(0f,180f,0f);
			break;
		case 5:
			EffectCanvas.transform.position = new Vector3(5.15f,0f,0f);
			EffectCanvas.transform.rotation = Quaternion.Euler(0f,180f,0f);
			break;
		case 6:
			EffectCanvas.transform.position = new Vector3(5.15f,-2f,0f);
			EffectCanvas.transform.rotation = Quaternion.Euler(0f,180f,0f);
			break;
		case 7:
			EffectCanvas.transform.position = new Vector3(5.15f,-4f,0f);
			EffectCanvas.transform.rotation = Quaternion.Euler(0f,180f,0f);
			break;
		default:
			EffectCanvas.transform.position = new Vector3(5.15f,0f,0f);
			break;
		}
	}
}
