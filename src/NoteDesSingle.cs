/*
 * Runs one note in one of eight lanes from spawn to judgement. Start places the note, fixes its
 * target time and takes a queue index from the lane's TouchBar by raising NoteCount. Each Update
 * then grades a touch on that bar against time windows around the target, or counts a miss once
 * the window has passed. A note reacts to touches only when the bar's NoteDesCount equals its
 * index, and it raises NoteDesCount as it finishes, so a lane's notes are judged in spawn order.
 * Grades go into the static tallies of ResultManager and StatusUIManager; calcPairValue splits
 * them per player and playEffect spawns the hit effects.
 */
using UnityEngine;

public class NoteDesSingle : MonoBehaviour {

    //object,classについて
    GameObject BarObj;
    TouchBar Tbar;//TouchBar.csの貼り付けられたobjを取得する
    /// <summary>
    /// Lane index into the eight-entry lane arrays below. Lanes 0–3 use the L bars, move with
    /// direction -1 and count for player 2. Lanes 4–7 use the R bars and count for player 1.
    /// </summary>
    public int BarNum;
    public GameObject NoteObj;
    NoteMove notemove;//NoteMove.csの貼り付けられたobjを取得する


    public float noteSpeed;//Notesの移動速度
    float ScoreChanger;//判定ごとの得点倍率の調整


    //判定に関するbool
    bool Notebool;
    /// <summary>
    /// Notebool above becomes true on the first frame the note is judged, so scoring runs once. A
    /// later frame that finds it set advances the lane queue and destroys the note. Missbool marks
    /// an early miss so the hit bookkeeping is skipped.
    /// </summary>
    bool Missbool;

    //待機フラグ
    bool waitjudge;

    //Noteに合わせて数字がきまる
    private string[] AllBarObjs = { "TouchBarBaseL1", "TouchBarBaseL2", "TouchBarBaseL3", "TouchBarBaseL4", "TouchBarBaseR1", "TouchBarBaseR2", "TouchBarBaseR3", "TouchBarBaseR4" };

    //Notesの位置 TouchBarの位置は変えないので変数化しない(できない)
    private float[] BarPosX = { -7f, -7f, -7f, -7f, 7f, 7f, 7f, 7f };
    /// <summary>
    /// Y of each lane row, used for the note, its NoteMove and the lane effect. A BarNum outside
    /// 0–7 throws when these arrays are indexed.
    /// </summary>
    private float[] posY = { 2f, 0f, -2.0f, -4.0f, 2f, 0f, -2.0f, -4.0f };

    //判定に関する変数
    int NoteNum;
    /// <summary>
    /// TargetTime is fixed once in Start as gameTime + Timelag, so every window below is measured
    /// around that single moment.
    /// </summary>
    public float Timelag; //スタート〜判定の時間
    float TargetTime;//判定ごとのNotesの時間
    float NowTime;//現在時間
    /// <summary>
    /// Each area is a half-width around TargetTime. Amazing, Right and Safe are symmetric, while
    /// MissArea only widens the early side: nothing later than TargetTime + SafeArea is ever graded
    /// as a hit.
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
    /// touchEffect shows the grade and is mirrored on right lanes; touchEffect2 is placed at the
    /// lane point (effectPosX, posY).
    /// </summary>
    public GameObject touchEffect2;
    float[] effectPosX = { -7.25f, -7.25f, -7.25f, -7.25f, 7.25f, 7.25f, 7.25f, 7.25f };
    public Sprite rightEffect;
    public Sprite safeEffect;
    SpriteRenderer render;

    //CRI
    CriAtomSource atomSource;

    // Use this for initialization
    void Start () {        
        NoteObj.transform.localPosition = new Vector3(0, posY[BarNum], 0);
        // Measured in the units of GameTimeGet.gameTime, so the note is judged Timelag after it
        // appears.
        TargetTime = GameTimeGet.gameTime + Timelag;//ゲーム時間(GameTimeGet.csObj)+Timelagを取る
        // GameObject.Find returns null when no active object has this name, and the GetComponent
        // call below would then throw.
        BarObj = GameObject.Find(AllBarObjs[BarNum]);//判定用Objに合うbarを引っ張ってくる
        Tbar = BarObj.GetComponent<TouchBar>();//TouchBar.csを引っ張る
        // NoteNum is this note's place in the lane queue, compared with NoteDesCount in Update.
        // Example: if NoteCount reads 2 here, this note waits until two earlier notes have raised
        // NoteDesCount to 2.
        NoteNum = Tbar.NoteCount;//TouchBar.csのNoteCountから
        Tbar.NoteCount = Tbar.NoteCount + 1;
        notemove = NoteObj.GetComponent<NoteMove>();//NoteMove.csを引っ張る
        notemove.posY = posY[BarNum];
        //進む方向 左マイナス,右プラス
        if (BarNum < 4)
            notemove.direction = -1f;
        else
            notemove.direction = 1f;
        notemove.Notespeed = noteSpeed;//NoteMove.csのNotespeed変数にnoteSpeedの値をいれる
        //CRI
        atomSource = GetComponent<CriAtomSource>();
        //Audioシステム一括処理
        atomSource.androidUseLowLatencyVoicePool = true;

    }
    void Update ()
    {
        // Read once per frame so every window check below compares against the same time.
        NowTime = GameTimeGet.gameTime;

        //以下判定

        //オートDeleteができたので消しても大丈夫プログラム(スコア増加)

        if (DebugManager.isAutoDelete || DebugManager.configAuto) {
            // Auto mode grades purely on time, with no touch or queue check. The note counts as
            // Amazing on the first frame NowTime lies strictly inside TargetTime ± AmazingArea.
            if (TargetTime - AmazingArea < NowTime && TargetTime + AmazingArea > NowTime) {
                Destroy(NoteObj);//notesを手前で消す
                if (!Notebool) {
                    //effect
                    playEffect(3);//判定はAmazingで正しいことを証明するためにif文内に設置
                    // The Notebool branch below advances the lane queue, as for a touch.
                    Notebool = true;
                    ResultManager.combo++;
                    // Adds the full noteScore, the same as the 1.0 multiplier of a touched
                    // Amazing.
                    ResultManager.score = ResultManager.score + StatusUIManager.noteScore;
                    ResultManager.amazingCount++;
                    StatusUIManager.judge = 3;
                    calcPairValue(3);
                    // Unity names instances after their prefab plus "(Clone)", so this picks out
                    // notes made from the NoteDouble2 prefab. They raise the double counters;
                    // every other note raises the single ones.
                    if (this.gameObject.name == "NoteDouble2(Clone)")
                    {
                        StatusUIManager.doubleCount++;
                        StatusUIManager.isDoubleOK = true;
                    }
                    else {
                        StatusUIManager.singleCount++;
                        StatusUIManager.isSingleOK = true;
                    } 
                    StatusUIManager.judgeCount++;
                }
            }
            else if (TargetTime + MissArea < NowTime) {
                Destroy(this.gameObject);
            }
            //ここまで記述しておくことでMissのバグが直った実にバカバカしかった(1/21)
        }
        //以上デバッグ（デバッグなので無視してOK）
        if (Tbar.TouchObj() && (Tbar.NoteDesCount - 1) == NoteNum){
            //前のノーツを触ったときかつ前のノーツのdestroy時のみ
            waitjudge = true;
        }else if (!Tbar.TouchObj()){
            //触ってないとき
            waitjudge = false;
		}

		// A touch is judged only when this bar is touched and every earlier lane note is done
		// (NoteDesCount equals NoteNum). The game must also be unpaused (timeScale above zero),
		// and NowTime must lie strictly between TargetTime - MissArea and TargetTime + SafeArea.
		if (Tbar.TouchObj() && Tbar.NoteDesCount == NoteNum && Time.timeScale > 0 && TargetTime - MissArea < NowTime && TargetTime + SafeArea > NowTime)
        {
            //クリアしていること、前のノーツが消えていることを判定し、現在時間と誤差時間を調整。
			Destroy(NoteObj);//notesを手前で消す

            // While the touch is held inside the window, later frames keep landing here with
            // Notebool set. The note stays the lane's current one, so a single held touch cannot
            // also judge the next note.
            if (Notebool == false)
            {//一連のNotesが一度だけ実行できるようにするためのif文
				ScoreChanger = 0;//ScoreChanger変数を0.0fにする
                StatusUIManager.judge = 0;
                //NoteがiTOUCHをAmazing,Right,Safe,Miss判定を行い得点表示の行を実行する
				if (TargetTime - AmazingArea < NowTime && TargetTime + AmazingArea > NowTime)
                {
                    //effect
                    playEffect(3);
                    // Grades are tried in the order Amazing, Right, Safe, early Miss, and the
                    // first window containing NowTime wins. Example with areas 0.05, 0.1, 0.15,
                    // 0.3 and TargetTime 10: 10.03 is Amazing, 10.08 is Right (0.8), 9.88 is Safe
                    // (0.5) and 9.8 is an early Miss.
                    ScoreChanger = 1;
                    StatusUIManager.judge = 3;
                    ResultManager.amazingCount++;
                    calcPairValue(3);
					Debug.Log("Amazing,"+NowTime+","+TargetTime);
                }

                else if (TargetTime - RightArea < NowTime && TargetTime + RightArea > NowTime)
                {
                    //effect
                    playEffect(2);

                    ScoreChanger = 0.8f;
                    StatusUIManager.judge = 2;
                    ResultManager.rightCount++;
                    calcPairValue(2);
					Debug.Log("Right,"+NowTime+","+TargetTime);
                }

                else if (TargetTime - SafeArea < NowTime && TargetTime + SafeArea > NowTime)
                {
                    //effect
                    playEffect(1);

                    ScoreChanger = 0.5f;
                    StatusUIManager.judge = 1;
                    ResultManager.safeCount++;
                    calcPairValue(1);
					Debug.Log("Safe,"+NowTime+","+TargetTime);
                }
                else if (TargetTime - MissArea < NowTime && TargetTime - SafeArea >= NowTime)
                {
                    //effectないけど不要
                    StatusUIManager.judge = 0;
                    // An early touch lands in the miss margin before the Safe window. It breaks
                    // the combo and, unlike a hit, frees the lane and removes this object
                    // immediately.
                    StatusUIManager.judgeCount++;
                    ResultManager.combo = 0;
                    ResultManager.missCount++;
                    calcPairValue(0);
					Debug.Log("Miss,"+NowTime+","+TargetTime);
                    // Destroy takes effect at the end of the frame. The Notebool = true set below
                    // stops any second judgement before then.
                    Tbar.NoteDesCount++;
                    Destroy(this.gameObject);
                    Missbool = true;
                }

                // Hit bookkeeping shared by Amazing, Right and Safe. The score grows by noteScore
                // times the grade's ScoreChanger, e.g. 0.8 × noteScore for Right.
                if (Missbool == false)
                {
                    if (this.gameObject.name == "NoteDouble2(Clone)")
                    {
                        StatusUIManager.doubleCount++;
                        StatusUIManager.isDoubleOK = true;
                    }
                    else
                    {
                        StatusUIManager.singleCount++;
                        StatusUIManager.isSingleOK = true;
                    }
                    StatusUIManager.judgeCount++;
					ResultManager.score = ResultManager.score + (StatusUIManager.noteScore * ScoreChanger);
					ResultManager.combo ++;
					Missbool = false;
				}
			} 
			// Marks the note as judged. A hit note then stays, ungraded, until this whole
			// condition stops holding.
			Notebool = true;
		}
        else if (Notebool)
        {
			// Reached on the first frame after a judgement where the touch condition fails: the
			// touch is released, the game is paused or the window has passed. Only now can the
			// lane's next note be judged.
			Notebool = false;
			Tbar.NoteDesCount++;
			Destroy(this.gameObject);
		}
       
        else if(NowTime >= TargetTime + SafeArea)
        {
			// Late miss: the note was not judged before TargetTime + SafeArea. This check ignores
			// NoteDesCount. It resets the combo, records the miss for both tallies, then advances
			// the lane queue and removes the note.
			Debug.Log("Miss,"+NowTime+","+TargetTime);
            StatusUIManager.judge = 0;
            StatusUIManager.judgeCount++;
			Tbar.NoteDesCount++;
            ResultManager.combo = 0;
			ResultManager.missCount++;
			calcPairValue(0);
			Destroy(this.gameObject);
		}
    }

    /// <summary>
    /// Copies a grade (0 Miss, 1 Safe, 2 Right, 3 Amazing) into per-player tallies: lanes 0–3 feed
    /// player 2 and lanes 4–7 player 1. Each call raises that player's judge count. A hit raises
    /// their combo and sets note type 5 for NoteDouble2 clones or 0 otherwise; a miss resets their
    /// combo.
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
                    // Multipliers match Update's: with player2NoteScore 100, a Safe adds 50, a
                    // Right 80 and an Amazing 100.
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
            // Same bookkeeping for lanes 4–7, into the player 1 fields.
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
    /// Spawns two objects per hit: touchEffect for the grade and touchEffect2 at the lane point.
    /// Grades 1 and 2 swap in the Safe or Right sprite, while grade 3 keeps the prefab's own
    /// sprite. render is overwritten on each call.
    /// </summary>
    void playEffect(int judgeNum) {
        //Effect生成
        GameObject effect = Instantiate(touchEffect);

        GameObject effect2 = Instantiate(touchEffect2);
        render = effect.GetComponent<SpriteRenderer>();
        effect2.transform.position = new Vector3(effectPosX[BarNum], posY[BarNum], 0);
        switch (judgeNum) {
            case 1:
                render.sprite = safeEffect;
                break;
            case 2:
                render.sprite = rightEffect;
                break;
        }
        // The grade effect sits at x = ±5.15 on the lane's row. Right lanes are turned 180° about
        // Y so the effect faces the other way.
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
