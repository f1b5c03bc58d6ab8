/*
 * Judges one note in one of eight lanes. Start positions it, fixes TargetTime and draws a queue
 * index from its TouchBar's NoteCount. Update grades a touch against time windows around that
 * target, or scores a late miss. A touch counts only when the bar's NoteDesCount equals this
 * note's index, and each finished note raises NoteDesCount, so a lane is judged in spawn order.
 * Results go to the static ResultManager and StatusUIManager tallies: StatusUIManager.noteType
 * tells double-prefab notes (5) from others (0), calcPairValue splits results per player, and
 * playEffect spawns one grade effect.
 */
using UnityEngine;

public class NoteDesSingleOld : MonoBehaviour {
	//object,classについて
	GameObject BarObj;
	TouchBar Tbar;//TouchBar.csの貼り付けられたobjを取得する
	/// <summary>
	/// Lane 0–7 into the arrays below. Values below 4 select the L bars, direction -1 and the
	/// player 2 tallies; 4–7 select the R bars, direction +1 and player 1.
	/// </summary>
	public int BarNum;
	public GameObject NoteObj;
	NoteMove notemove;//NoteMove.csの貼り付けられたobjを取得する


	public float noteSpeed;//Notesの移動速度
	float ScoreChanger;//判定ごとの得点倍率の調整


	//判定に関するbool
	bool Notebool;
	/// <summary>
	/// Notebool above guards the one-time scoring and later triggers the queue advance. Missbool
	/// skips the hit bookkeeping after an early miss.
	/// </summary>
	bool Missbool;

	//Noteに合わせて数字がきまる
	private string[] AllBarObjs = {"TouchBarBaseL1","TouchBarBaseL2","TouchBarBaseL3","TouchBarBaseL4","TouchBarBaseR1","TouchBarBaseR2","TouchBarBaseR3","TouchBarBaseR4"};
	
    //Notesの位置 TouchBarの位置は変えないので変数化しない(できない)
    private float[] BarPosX = { -7f, -7f, -7f, -7f, 7f, 7f, 7f, 7f };
    /// <summary>
    /// Shared by note placement, NoteMove and nothing else here. Eight entries, so BarNum must stay
    /// within 0–7.
    /// </summary>
    private float[] posY = { 2f, 0f, -2.0f, -4.0f, 2f, 0f, -2.0f, -4.0f };

	//判定に関する変数
	int NoteNum;
	public float Timelag; //スタート〜判定の時間
	float TargetTime;//判定ごとのNotesの時間
	float NowTime;//現在時間
	/// <summary>
	/// Half-widths around TargetTime. The first three windows are symmetric; MissArea reaches only
	/// before the target, since touches after TargetTime + SafeArea are never graded.
	/// </summary>
	public float AmazingArea;//Amazingの時間判定
	public float RightArea;//Rightの時間判定
	public float SafeArea;//Safeの時間判定
	public float MissArea;//Missの時間判定
	
	//Notesを削除する位置
	public float DestroyPosition = 8f;//任意で指定

    //エフェクトシステム
    public GameObject touchEffect;
    /// <summary>
    /// Replacement sprites for Safe and Right; an Amazing keeps touchEffect's own sprite.
    /// </summary>
    public Sprite rightEffect;
    public Sprite safeEffect;
    SpriteRenderer render;

    //CRI
    CriAtomSource atomSource;

    // Use this for initialization
    void Start () {
        NoteObj.transform.localPosition = new Vector3(0, posY[BarNum], 0);
        // Fixed at spawn, so the judgement moment is Timelag after the note appears, in
        // GameTimeGet.gameTime units.
        TargetTime = GameTimeGet.gameTime + Timelag;//ゲーム時間(GameTimeGet.csObj)+Timelagを取る
        BarObj = GameObject.Find(AllBarObjs[BarNum]);//判定用Objに合うbarを引っ張ってくる
		Tbar = BarObj.GetComponent<TouchBar>();//TouchBar.csを引っ張る
        // Claims the bar's next queue slot. Example: if NoteCount is 5 here, this note may be
        // judged only after NoteDesCount has reached 5.
        NoteNum = Tbar.NoteCount;//TouchBar.csのNoteCountから
        Tbar.NoteCount = Tbar.NoteCount + 1;
		notemove = NoteObj.GetComponent<NoteMove>();//NoteMove.csを引っ張る
        notemove.posY = posY[BarNum];
        //進む方向 左マイナス,右プラス
        if (BarNum < 4)
            
            notemove.direction = -1f;
        else
            notemove.direction = 1f;

            // Runs for every lane; the if/else above ends at the direction assignment.
            notemove.Notespeed = noteSpeed;//NoteMove.csのNotespeed変数にnoteSpeedの値をいれる

        //CRI
        atomSource = GetComponent<CriAtomSource>();
        //Audioシステム一括処理
        atomSource.androidUseLowLatencyVoicePool = true;

    }
	
	// Update is called once per frame
	void Update () {
        // One time sample per frame keeps every window check consistent.
        NowTime = GameTimeGet.gameTime;
		//以下判定

		//オートDeleteができたので消しても大丈夫プログラム(スコア増加)

		if (DebugManager.isAutoDelete || DebugManager.configAuto) {
			// Auto mode scores Amazing on time alone, without touch, pause or queue checks.
			// Notebool limits it to one scoring.
			if (TargetTime - AmazingArea < NowTime && TargetTime + AmazingArea > NowTime) {
				Destroy(NoteObj);//notesを手前で消す
				if (Notebool == false) {
                    //effect
                    playEffect(3);

					// The Notebool branch below advances the lane queue, as for a touch.
					Notebool = true;
					ResultManager.combo++;
					ResultManager.score = ResultManager.score + StatusUIManager.noteScore;
					ResultManager.amazingCount++;
                    StatusUIManager.judge = 3;
                    calcPairValue(3);

					//noteType
					if(this.gameObject.name == "NoteDouble2(Clone)")
						StatusUIManager.noteType = 5;
					else
						StatusUIManager.noteType = 0;

                    // Auto hits also set noteType: 5 for instances of the NoteDouble2 prefab
                    // (Unity appends "(Clone)" to instance names), 0 for all others.
                    StatusUIManager.judgeCount++;
                }
			} else if (TargetTime + MissArea < NowTime) {
				Destroy (this.gameObject);
			}
			//ここまで記述しておくことでMissのバグが直った実にバカバカしかった(1/21)
		}
		//以上デバッグ（デバッグなので無視してOK）

		if (Tbar.TouchObj() && Tbar.NoteDesCount == NoteNum && Time.timeScale > 0 && TargetTime - MissArea < NowTime && TargetTime + SafeArea > NowTime) {
            //クリアしていること、前のノーツが消えていることを判定し、現在時間と誤差時間を調整。

			Destroy (NoteObj);//notesを手前で消す

			// After the first judged frame this is skipped. A held touch keeps the note pending
			// and blocks the lane's next note until the touch ends or the window closes.
			if (Notebool == false) {//一連のNotesが一度だけ実行できるようにするためのif文

				ScoreChanger = 0;//ScoreChanger変数を0.0fにする
                StatusUIManager.judge = 0;
				//NoteがiTOUCHをAmazing,Right,Safe,Miss判定を行い得点表示の行を実行する
				if (TargetTime - AmazingArea < NowTime && TargetTime + AmazingArea > NowTime) {
                    //effect
                    playEffect(3);

                    // Checked Amazing, Right, Safe, then early Miss, and the first match wins.
                    // With areas 0.05/0.1/0.15/0.3 around 20: 20.04 is Amazing, 19.93 is Right,
                    // 20.12 is Safe and 19.75 is a Miss.
                    ScoreChanger = 1;
                    StatusUIManager.judge = 3;
					ResultManager.amazingCount++;
                    calcPairValue(3);
                    Debug.Log("Amazing,"+NowTime+","+TargetTime);
				}
                
                else if (TargetTime - RightArea < NowTime && TargetTime + RightArea > NowTime){
                    //effect
                    playEffect(2);

                    ScoreChanger = 0.8f;
                    StatusUIManager.judge = 2;
					ResultManager.rightCount++;
                    calcPairValue(2);
                    Debug.Log("Right,"+NowTime+","+TargetTime);
				}

				else if (TargetTime - SafeArea < NowTime && TargetTime + SafeArea > NowTime){
                    //effect
                    playEffect(1);

                    ScoreChanger = 0.5f;
                    StatusUIManager.judge = 1;
					ResultManager.safeCount++;
                    calcPairValue(1);
                    Debug.Log("Safe,"+NowTime+","+TargetTime);
				}
				else if (TargetTime - MissArea < NowTime && TargetTime - SafeArea >= NowTime) {
                    //effectないけど不要
                    StatusUIManager.judge = 0;
                    // An early miss resets the combo and counts in both the overall and per-player
                    // tallies.
                    StatusUIManager.judgeCount++;
					ResultManager.combo = 0;
                    ResultManager.missCount++;
                    calcPairValue(0);
                    Debug.Log("Miss,"+NowTime+","+TargetTime);
					// Frees the lane at once, because a missed note does not wait for the Notebool
					// branch. The deferred Destroy plus Notebool below stop a repeat this frame.
					Tbar.NoteDesCount++;
					Destroy (this.gameObject);
					Missbool = true;
				}

				// Shared hit path: noteType is recorded and the score grows by noteScore ×
				// ScoreChanger, e.g. 0.5 × noteScore for Safe.
				if (Missbool == false) {
                    //noteType
                    if (this.gameObject.name == "NoteDouble2(Clone)")
						StatusUIManager.noteType = 5;
					else
						StatusUIManager.noteType = 0;

                    StatusUIManager.judgeCount++;
					ResultManager.score = ResultManager.score + (StatusUIManager.noteScore * ScoreChanger);
					ResultManager.combo ++;
					Missbool = false;
				}
			} 
			// Any graded frame sets this. The branch below then finishes the note once the touch
			// condition fails.
			Notebool = true;
		} else if (Notebool) {
			// The first frame after judgement where the touch, pause or window test fails; only
			// then does NoteDesCount move on to the next lane note.
			Notebool = false;
			Tbar.NoteDesCount++;
			Destroy (this.gameObject);
		} else if (NowTime >= TargetTime + SafeArea) {
			// Unjudged by TargetTime + SafeArea, whatever NoteDesCount says. The note counts as a
			// miss, frees the lane and is destroyed.
			Debug.Log ("Miss," + NowTime + "," + TargetTime);
            StatusUIManager.judge = 0;
            StatusUIManager.judgeCount++;
			Tbar.NoteDesCount++;
			ResultManager.combo = 0;
			ResultManager.missCount++;
			calcPairValue(0);

			Destroy (this.gameObject);

		}
    }

    /// <summary>
    /// Routes a grade (0 Miss to 3 Amazing) to player 2 for lanes 0–3 and player 1 for lanes 4–7.
    /// Each call raises the judge count; a hit adds combo and note type, a miss zeroes the combo.
    /// </summary>
    void calcPairValue(int judgeNum) {
        if (BarNum < 4) {
            StatusUIManager.player2JudgeCount++;
            if (judgeNum != 0)
            {
                ResultManager.player2Combo++;
                if (this.gameObject.name == "NoteDouble2(Clone)")
                {
                    StatusUIManager.player2NoteType = 5;
                }
                else
                {
                    StatusUIManager.player2NoteType = 0;
                }
            }
            
            switch (judgeNum) {
                case 0:
                    StatusUIManager.player2Judge = 0;
                    ResultManager.player2Combo = 0;
                    ResultManager.player2MissCount++;
                    break;
                case 1:
                    // Example: player2NoteScore 200 gives 100 for Safe, 160 for Right and 200 for
                    // Amazing.
                    ResultManager.player2Score = ResultManager.player2Score + (StatusUIManager.player2NoteScore * 0.5);
                    StatusUIManager.player2Judge = 1;
                    ResultManager.player2SafeCount++;
                    break;
                case 2:
                    ResultManager.player2Score = ResultManager.player2Score + (StatusUIManager.player2NoteScore * 0.8f);
                    StatusUIManager.player2Judge = 2;
                    ResultManager.player2RightCount++;
                    break;
                case 3:
                    ResultManager.player2Score = ResultManager.player2Score + (StatusUIManager.player2NoteScore * 1);
                    StatusUIManager.player2Judge = 3;
                    ResultManager.player2AmazingCount++;
                    break;
            }
        }
        else {
            // Player 1 side, same rules as above.
            StatusUIManager.player1JudgeCount++;
            if (judgeNum != 0)
            {
                ResultManager.player1Combo++;
                if (this.gameObject.name == "NoteDouble2(Clone)")
                {
                    StatusUIManager.player1NoteType = 5;
                }
                else
                {
                    StatusUIManager.player1NoteType = 0;
                }
            }

            switch (judgeNum) {
                case 0:
                    StatusUIManager.player1Judge = 0;
                    ResultManager.player1Combo = 0;
                    ResultManager.player1MissCount++;
                    break;
                case 1:
                    ResultManager.player1Score = ResultManager.player1Score + (StatusUIManager.player1NoteScore * 0.5);
                    StatusUIManager.player1Judge = 1;
                    ResultManager.player1SafeCount++;
                    break;
                case 2:
                    ResultManager.player1Score = ResultManager.player1Score + (StatusUIManager.player1NoteScore * 0.8f);
                    StatusUIManager.player1Judge = 2;
                    ResultManager.player1RightCount++;
                    break;
                case 3:
                    ResultManager.player1Score = ResultManager.player1Score + (StatusUIManager.player1NoteScore * 1);
                    StatusUIManager.player1Judge = 3;
                    ResultManager.player1AmazingCount++;
                    break;
            }
        }
    }

    /// <summary>
    /// Creates the grade effect, picks its sprite from judgeNum, then places it by lane. render
    /// keeps the last effect's SpriteRenderer.
    /// </summary>
    void playEffect(int judgeNum) {
        //Effect生成
        GameObject effect = Instantiate(touchEffect);
        render = effect.GetComponent<SpriteRenderer>();
        switch (judgeNum) {
            case 1:
                render.sprite = safeEffect;
                break;
            case 2:
                render.sprite = rightEffect;
                break;
        }
        // Effects sit at x = ±5.15 on rows 2, 0, -2 and -4. Right-lane effects are rotated 180°
        // about Y to mirror them.
        switch (BarNum)
		{
			case 0:
				effect.transform.position = new Vector3(-5.15f, 2, 0);
                
                break;
			case 1:
				effect.transform.position = new Vector3(-5.15f, 0, 0);
                
                break;
			case 2:
				effect.transform.position = new Vector3(-5.15f, -2, 0);
                
                break;
			case 3:
				effect.transform.position = new Vector3(-5.15f, -4, 0);
                
                break;
			case 4:
				effect.transform.position = new Vector3(5.15f, 2, 0);
                effect.transform.rotation = Quaternion.Euler(0,180,0);
                break;
			case 5:
				effect.transform.position = new Vector3(5.15f, 0, 0);
				effect.transform.rotation = Quaternion.Euler(0,180,0);
                break;
			case 6:
				effect.transform.position = new Vector3(5.15f, -2, 0);
				effect.transform.rotation = Quaternion.Euler(0,180,0);
                break;
			case 7:
				effect.transform.position = new Vector3(5.15f, -4, 0);
				effect.transform.rotation = Quaternion.Euler(0,180,0);
                break;
			default:
				effect.transform.position = new Vector3(5.15f, 0, 0);
				break;
		}
    }
}
