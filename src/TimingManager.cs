/*
 * Runs the timing-calibration scene. On start it adds and plays a BGM source and exposes it
 * statically. Each frame it checks whether to spawn the calibration note. Spawning depends on
 * GameTimeGet.gameTime entering the 3.0–3.1 window.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class TimingManager : MonoBehaviour {

    public GameObject timingNote;       // 判定済みノート
    private GameObject newNote;         // 生成ノート
    private NoteDesTiming noteObjT;   // ノートの引数

    /// <summary>
    /// Static so TimingButton and TimingScene can read and change it without a reference to this
    /// component.
    /// </summary>
    public static float timingValue;    // 遅延値

    public static CriAtomSource atomSourceBGM;  // 楽曲

	// Use this for initialization
	void Start () {
        initValue();
	}
	
	// Update is called once per frame
	void Update () {
        createNote();
    }

    /** 初期化処理*/
    void initValue() {
        BGMSet();
    }

    /** BGM設定*/
    void BGMSet() {
        // Adds a new CriAtomSource component each time this runs and stores it in the static
        // field, so other scripts see the latest one.
        atomSourceBGM = this.gameObject.AddComponent<CriAtomSource>();
        atomSourceBGM.cueSheet = "CueSheet_1";
        atomSourceBGM.androidUseLowLatencyVoicePool = true;
        atomSourceBGM.startTime = 0;
        atomSourceBGM.volume = 0.75f;
        atomSourceBGM.Play("DelayTimingBGM");
    }

    /** ノート生成*/
    private void createNote() {
        // Unity's overloaded null check is also true after the note is destroyed, so another note
        // can appear if that happens while gameTime is still inside the window.
        if (GameTimeGet.gameTime > 3.0f && GameTimeGet.gameTime < 3.1 && newNote == null) {  // one note for the whole window
            // Spawns at x = -9.5 on the centre line, with no rotation.
            newNote = Instantiate(timingNote, new Vector3(-9.5f, 0, 0), Quaternion.identity);
            noteObjT = newNote.GetComponent<NoteDesTiming>();
            noteObjT.BarNum = 5;
            noteObjT.noteSpeed = 10f;
            noteObjT.Timelag = 2.8f;
        }
    }

}
