/*
 * Judges one slide or long-middle note on one of eight lanes against the shared game clock. It
 * books the result into the global score, combo and counter fields of ResultManager and
 * StatusUIManager. Start fixes the target time and takes a place in the lane's TouchBar judging
 * order. Update then judges the note at most once: by auto mode, by a touch inside the timing
 * windows, or as a miss once the widest window has passed. calcPairValue copies each judgement
 * into the per-player totals, and playEffect spawns the hit effects.
 */
using UnityEngine;

public class NoteDesSlide : MonoBehaviour {

	private GameObject BarObj;
	private TouchBar Tbar;
	public int BarNum;
	public GameObject NoteObj;
	private NoteMove notemove;
	public float noteSpeed;
	private float ScoreChanger;
	/// <summary>
	/// Set once the note has been judged, so later frames before the deferred Destroy cannot score
	/// it again.
	/// </summary>
	private bool Notebool;
	/// <summary>
	/// Place of this note in its lane's judging order; it is only judged while the bar's
	/// NoteDesCount equals it.
	/// </summary>
	private int NoteNum;
	public float Timelag;
	private float TargetTime;
	private float NowTime;
	/// <summary>
	/// Half-widths in seconds of the timing windows around TargetTime; the nested checks in Update
	/// take the first match, so they expect AmazingArea &lt; RightArea &lt; SafeArea.
	/// </summary>
	public float AmazingArea;
	public float RightArea;
	public float SafeArea;

	public GameObject touchEffect;
	public GameObject touchEffect2;
	public Sprite rightEffect;
	public Sprite safeEffect;
	private SpriteRenderer render;
	private CriAtomSource atomSource;

	/// <summary>
	/// Indexed by BarNum: 0 to 3 are the left lanes and 4 to 7 the right lanes; posY and effectPosX
	/// follow the same order.
	/// </summary>
	private string[] AllBarObjs = {"TouchBarBaseL1","TouchBarBaseL2","TouchBarBaseL3","TouchBarBaseL4","TouchBarBaseR1","TouchBarBaseR2","TouchBarBaseR3","TouchBarBaseR4"	};
	private float[] BarPosX = {-7,-7,-7,-7,7,7,7,7 };
	private float[] posY = {2f,0f,-2f,-4f,2,0f,-2f,-4f };
	public float DestroyPosition = 8f;
	private float[] effectPosX = {-7.25f,-7.25f,-7.25f,-7.25f,7.25f,7.25f,7.25f,7.25f };


	private void Start () {
		NoteObj.transform.localPosition = new Vector3(0f, posY[BarNum],0f);
		// Timelag is the time still to go, so with gameTime 12.0 and Timelag 1.5 the note should
		// be hit at 13.5.
		TargetTime = GameTimeGet.gameTime + Timelag;
		BarObj = GameObject.Find(AllBarObjs[BarNum]);
		Tbar = BarObj.GetComponent<TouchBar>();
		// A long-middle clone reuses the lane's latest index and consumes none, so the next note
		// keeps the following index; any other note takes the next index and advances the counter.
		if(gameObject.name == "NoteLongMiddle(Clone)"){
			NoteNum = Tbar.NoteCount - 1;
		}else{
			NoteNum = Tbar.NoteCount;
			Tbar.NoteCount++;
		}
		notemove = NoteObj.GetComponent<NoteMove>();
		notemove.posY = posY[BarNum];
		if(BarNum < 4){
			notemove.direction = -1f;
		}else{
			notemove.direction = 1f;
		}
		notemove.Notespeed= noteSpeed;
		atomSource = GetComponent<CriAtomSource>();
		atomSource.androidUseLowLatencyVoicePool = true;
	}

	private void Update () {
		NowTime = GameTimeGet.gameTime;
		// In auto mode the note is judged Amazing as soon as the clock enters ±AmazingArea, with
		// no touch needed.
		if(((DebugManager.isAutoDelete) || (DebugManager.configAuto))&&(TargetTime - AmazingArea < NowTime && TargetTime + AmazingArea > NowTime)){
			Destroy(NoteObj);
			if(!Notebool){
				playEffect(3);
				Notebool = true;
				ResultManager.combo++;
				ResultManager.score += StatusUIManager.noteScore;
				ResultManager.amazingCount++;
				StatusUIManager.judge = 3;

				calcPairValue(3);

				if(gameObject.name == "NoteLongMiddle(Clone)") {
					StatusUIManager.longCount++;
					StatusUIManager.isLongOK = true;
				} else {
					Tbar.NoteDesCount++;
					StatusUIManager.slideCount++;
					StatusUIManager.isSlideOK = true;
				}
				StatusUIManager.judgeCount++;
			}
		}else if(((DebugManager.isAutoDelete) || (DebugManager.configAuto))&&(TargetTime + SafeArea < NowTime)){
			Destroy(gameObject);
		}
		// A touch only counts when this is the lane's next note, the game is not paused and the
		// clock is strictly inside ±SafeArea.
		if (((Tbar.TouchObj ()) && (Tbar.NoteDesCount == NoteNum) && (Time.timeScale > 0) && (TargetTime - SafeArea < NowTime) && (TargetTime + SafeArea > NowTime))){
			Destroy (NoteObj);
			if (!Notebool) {
				ScoreChanger = 0f;
				StatusUIManager.judge = 0;
				// The tightest matching window sets the grade and the score factor; with
				// TargetTime 10.0, AmazingArea 0.05 and RightArea 0.1, a touch at 10.08 lands in
				// Right and earns 0.8 of noteScore.
				if ((TargetTime - AmazingArea < NowTime) && (TargetTime + AmazingArea > NowTime)) {
					playEffect (3);
					ScoreChanger = 1f;
					StatusUIManager.judge = 3;
					ResultManager.amazingCount++;
					calcPairValue (3);
					Debug.Log ("Amazing," + NowTime + "," + TargetTime);
				} else if ((TargetTime - RightArea < NowTime) && (TargetTime + RightArea > NowTime)) {
					playEffect (2);
					ScoreChanger = 0.8f;
					StatusUIManager.judge = 2;
					ResultManager.rightCount++;
					calcPairValue (2);
					Debug.Log ("Right," + NowTime + "," + TargetTime);
				} else if ((TargetTime - SafeArea < NowTime) && (TargetTime + SafeArea > NowTime)) {
					playEffect (1);
					ScoreChanger = 0.5f;
					StatusUIManager.judge = 1;
					ResultManager.safeCount++;
					calcPairValue (1);
					Debug.Log ("Safe," + NowTime + "," + TargetTime);
				}
				if(gameObject.name == "NoteLongMiddle(Clone)") {
					StatusUIManager.longCount++;
					StatusUIManager.isLongOK = true;
				} else {
					StatusUIManager.slideCount++;
					StatusUIManager.isSlideOK = true;
				}
				StatusUIManager.judgeCount++;
				ResultManager.score +=StatusUIManager.noteScore*ScoreChanger;
				ResultManager.combo++;
				// Long-middle notes leave the lane counter alone, matching Start, where they took
				// no index of their own.
				if(gameObject.name != "NoteLongMiddle(Clone)") {
					Tbar.NoteDesCount += 1;
				}
				Destroy(gameObject);
			}
			Notebool = true;
		}else if(NowTime >= TargetTime + SafeArea && !Notebool) { // an auto-judged note is not a Miss
			Debug.Log ("Miss," + NowTime + "," + TargetTime);
			StatusUIManager.judge = 0;
			StatusUIManager.judgeCount++;
			if(gameObject.name != "NoteLongMiddle(Clone)") {
				Tbar.NoteDesCount += 1;
			}
			ResultManager.combo = 0;
			ResultManager.missCount++;
			calcPairValue(0);
			Destroy(gameObject);
		}
	}

	/// <summary>
	/// Left lanes (BarNum below 4) credit player 2 and right lanes credit player 1. judgeNum 0 is a
	/// miss, and 1, 2 and 3 are Safe, Right and Amazing, scored at 0.5, 0.8 and 1.0 of that
	/// player's note score; for example, Right with a player note score of 100 adds 80.
	/// </summary>
	private void calcPairValue(int judgeNum){
		if(BarNum < 4){
			StatusUIManager.player2JudgeCount++;
			if(judgeNum != 0){
				ResultManager.player2Combo++;
				// Type 7 marks a long-middle note and 6 any other note judged here.
				if(gameObject.name == "NoteLongMiddle(Clone)") {
					StatusUIManager.player2NoteType = 7;
				} else {
					StatusUIManager.player2NoteType = 6;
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
				if(gameObject.name == "NoteLongMiddle(Clone)") {
					StatusUIManager.player1NoteType = 7;
				} else {
					StatusUIManager.player1NoteType = 6;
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
	/// Spawns touchEffect2 at the lane's effect point, and touchEffect with its sprite swapped for
	/// Safe (1) or Right (2); Amazing keeps the prefab's own sprite.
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
