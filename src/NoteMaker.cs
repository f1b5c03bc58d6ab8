using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// Plays the chart of the play scene: starts the song, spawns every note of the chart
/// Resources/Charts/&lt;musicName&gt;-&lt;level&gt; so that it reaches its bar at its time plus the note
/// delay, and loads "Result" two seconds after the last note. It reads GameInitializer's statics, so
/// its Start must run after GameInitializer.Start.
///
/// Chart format: one note a row, "time,kind,lane,fourth", rows in time order.
///   time   ms; the note reaches its bar (x = ±7) at game time (time + note delay) / 1000 s.
///   kind   single | double | long | middle | slide | swipe | line
///   lane   0-7: 0-3 the left bars TouchBarBaseL1..L4, 4-7 the right bars TouchBarBaseR1..R4.
///   fourth double: the lane of its second note; long: its end time in ms; empty for the others.
/// A middle follows its long note on the same lane, between its start and end, and no other note
/// takes that lane until the long note has ended, since a middle shares its long note's place in the
/// lane's queue. A line (beat line) ignores its lane.
/// e.g. "1371,double,1,5"  "2743,long,2,4114"  "3429,middle,2,"  "4114,line,0,"
/// </summary>
public class NoteMaker : MonoBehaviour {

	public static CriAtomSource atomSourceBGM; //楽曲

	//Prefab
	public GameObject NoteSingle;
	public GameObject NoteDouble2;
	public GameObject NoteLong;
	public GameObject NoteLongMiddle;
	public GameObject NoteSlide;
	public GameObject NoteSwipe;
	public GameObject Line; //子に"LineL"と"LineR"(LineMove)

	//判定の幅(秒)
	public float AmazingArea = 0.05f;
	public float RightArea = 0.1f;
	public float SafeArea = 0.15f;
	public float MissArea = 0.2f;
	public float SwipeArea = 0.3f;

	private float noteSpeed; //Notesの移動速度
	private float noteDelay; //ノーツの遅延(秒)
	private float bgmDelay; //BGMの遅延(秒)
	private bool isBGMPlayed;
	private int nextRow; //次に生成する行
	private float lastTime; //最後のノーツ(Longは終点)が判定される時間
	private bool isResult;

	void Start () {
		// The same speed as LineMove's lines, so a note moves 7 units to its bar in 7 / noteSpeed s.
		noteSpeed = 5.45f * GameInitializer.highSpeed;
		DelayManager delayManager = gameObject.AddComponent<DelayManager>();
		if(GameInitializer.useDebugDelayStatic){
			noteDelay = GameInitializer.debugDelayValueStatic / 1000f;
		}else{
			noteDelay = delayManager.getNoteDelayTime(GameInitializer.musicName) / 1000f;
		}
		bgmDelay = delayManager.getBGMDelayTime(GameInitializer.musicName) / 1000f;

		atomSourceBGM = gameObject.AddComponent<CriAtomSource>();
		atomSourceBGM.cueSheet = "CueSheet_1"; //曲のキューシート (SoundManager, TimingManagerと同じ)
		atomSourceBGM.androidUseLowLatencyVoicePool = true;

		// A song with no chart of its own at this level plays the placeholder chart.
		TextAsset chart = Resources.Load<TextAsset>("Charts/" + GameInitializer.musicName + "-" + GameInitializer.level)
			?? Resources.Load<TextAsset>("Charts/Placeholder");
		gameObject.AddComponent<ReadCSV>().csvFile = chart;

		// ReadCSV parses in its own Start, later than this, but StatusUIManager divides by maxCombo
		// and compares it with the max combo from its first Update on, so it is counted here.
		GameInitializer.maxCombo = 0;
		foreach(string line in chart.text.Replace("\r", "\n").Split('\n')){
			if(line != string.Empty){
				GameInitializer.maxCombo += comboSteps(line.Split(',')[1]);
			}
		}
	}

	// LateUpdate, after GameTimeGet's Update: a note spawned now starts next frame at this same game
	// time, so its Timelag counts from the time read here.
	void LateUpdate () {
		float now = GameTimeGet.gameTime;
		if(!isBGMPlayed && now >= bgmDelay){
			atomSourceBGM.Play(GameInitializer.musicName);
			isBGMPlayed = true;
		}

		while(nextRow < ReadCSV.csvDatas.Count){
			string[] row = ReadCSV.csvDatas[nextRow];
			float time = int.Parse(row[0]) / 1000f + noteDelay;
			if(time - 7f / noteSpeed > now){
				break;
			}
			createNote(row, time - now);
			if(row[1] == "long"){
				lastTime = Mathf.Max(lastTime, int.Parse(row[3]) / 1000f + noteDelay);
			}else if(row[1] != "line"){ //拍線はノーツではない
				lastTime = Mathf.Max(lastTime, time);
			}
			nextRow++;
		}

		if(!isResult && nextRow > 0 && nextRow == ReadCSV.csvDatas.Count && now > lastTime + 2f){
			isResult = true;
			SceneManager.LoadScene("Result");
		}
	}

	/// <summary>
	/// Spawns one row's note; its fields are set before its Start runs in the next frame.
	/// </summary>
	void createNote(string[] row, float timelag){
		int bar = barNum(row[2]);
		switch(row[1]){
		case "single":
			setSingle(Instantiate(NoteSingle), bar, timelag);
			break;
		case "double":
			setSingle(Instantiate(NoteDouble2), bar, timelag);
			setSingle(Instantiate(NoteDouble2), barNum(row[3]), timelag);
			break;
		case "long":
			NoteDesLong noteLong = Instantiate(NoteLong).GetComponent<NoteDesLong>();
			// Static: read by the long note's Start, so at most one long note time a frame.
			NoteDesLong.Timelag = timelag;
			noteLong.BarNum = bar;
			noteLong.noteSpeed = noteSpeed;
			// NoteDesLong shows the end note when the BGM's time passes endTime, so both times are given on
			// the BGM's clock at the moment the note leaves the centre; only their difference times the hold.
			float shift = (noteDelay - bgmDelay - 7f / noteSpeed) * 1000f;
			noteLong.startTime = int.Parse(row[0]) + shift;
			noteLong.endTime = int.Parse(row[3]) + shift;
			noteLong.AmazingArea = AmazingArea;
			noteLong.RightArea = RightArea;
			noteLong.SafeArea = SafeArea;
			noteLong.MissArea = MissArea;
			break;
		case "middle":
			setSlide(Instantiate(NoteLongMiddle), bar, timelag);
			break;
		case "slide":
			setSlide(Instantiate(NoteSlide), bar, timelag);
			break;
		case "swipe":
			NoteDesSwipe swipe = Instantiate(NoteSwipe).GetComponent<NoteDesSwipe>();
			swipe.BarNum = bar;
			swipe.noteSpeed = noteSpeed;
			swipe.Timelag = timelag;
			swipe.AmazingArea = AmazingArea;
			swipe.RightArea = RightArea;
			swipe.SafeArea = SafeArea;
			swipe.MissArea = MissArea;
			swipe.SwipeArea = SwipeArea;
			break;
		case "line":
			Instantiate(Line);
			break;
		}
	}

	void setSingle(GameObject obj, int bar, float timelag){
		NoteDesSingle note = obj.GetComponent<NoteDesSingle>();
		note.BarNum = bar;
		note.noteSpeed = noteSpeed;
		note.Timelag = timelag;
		note.AmazingArea = AmazingArea;
		note.RightArea = RightArea;
		note.SafeArea = SafeArea;
		note.MissArea = MissArea;
	}

	void setSlide(GameObject obj, int bar, float timelag){
		NoteDesSlide note = obj.GetComponent<NoteDesSlide>();
		note.BarNum = bar;
		note.noteSpeed = noteSpeed;
		note.Timelag = timelag;
		note.AmazingArea = AmazingArea;
		note.RightArea = RightArea;
		note.SafeArea = SafeArea;
	}

	// NoteReverseでは左右のレーンを入れ替える
	int barNum(string lane){
		int bar = int.Parse(lane);
		if(DebugManager.isDebugNoteReverse){
			return (bar + 4) % 8;
		}
		return bar;
	}

	// コンボ数: double(2ノーツ)とlong(始点と終点)は2、lineは0
	int comboSteps(string kind){
		switch(kind){
		case "double":
		case "long":
			return 2;
		case "line":
			return 0;
		default:
			return 1;
		}
	}
}
