/*
 * Shows debug timers on screen and holds settings that other scripts read through static fields.
 * Start copies the inspector toggles into statics and finds the two text labels. After that, each
 * frame sets the labels' visibility and then refreshes the BGM time and the elapsed game time. The
 * button handlers change scenes or flip configAuto.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class DebugManager : MonoBehaviour {

    private Text BGMTimeText;           // BGM時間
    private Text gameTimeText;          // ゲーム時間
    /// <summary>
    /// Counts from zero when the scene starts, not from when the BGM starts.
    /// </summary>
    private float gameTime;             // ゲームタイムの格納

    // 以下、インスペクタで操作するデバック変数
    // 「GameTimeDisplay」
    public bool timeDisplay;            // 時間を表示するか（GameTimeText・BGMTimeText）
    // 「AutoDelete・NoteReverse」
    public bool autoDelete;             // スロット外ノーツは自動で消されるかどうか
    public bool noteReverse;            // ノーツ表示を反転させるかどうか

    // フィールドのみ
    // AutoDeleteとして使ってるけど、実際はconfigAutoによって判定を行っているので注意
    public static bool isAutoDelete = false;        // 設定画面の操作用変数

    // 設定画面で使う変数
    public static bool isDebugNoteReverse;      // 設定画面の操作用変数
    /// <summary>
    /// Set only by onAutoDelete and offAutoDelete, so it keeps its value across scene loads until
    /// one of them runs.
    /// </summary>
    public static bool configAuto;              // オートフラグの判定式を作る為の変数

    // Use this for initialization
    void Start () {
        BGMTimeText = GameObject.Find("BGMTime(Debug)").GetComponent<Text>();
        gameTimeText = GameObject.Find("GameTime(Debug)").GetComponent<Text>();
        gameTime = 0.0f;
        // Copies the inspector toggles into statics so other scripts can read them without a
        // reference to this component.
        isAutoDelete = autoDelete;
        isDebugNoteReverse = noteReverse;
    }
    
    
    // Update is called once per frame
    void Update () {
        // Visibility is set each frame, so changing timeDisplay in the inspector during play takes
        // effect at once.
        isDisplayTime();
        displayBGMTime();
        displayGameTime();
    }

    /** BGM時間を表示する */    
    void displayBGMTime() {
        // Reads the BGM source that NoteMaker exposes statically, so it needs that field to be set
        // before the first Update.
        BGMTimeText.text = "BGMTime = " + NoteMaker.atomSourceBGM.time.ToString();
    }

    /** ゲーム時間を表示する */
    void displayGameTime() {
        // Time.deltaTime is scaled by Time.timeScale, so this timer stops while timeScale is 0.
        gameTime += Time.deltaTime;         // ゲームタイムの加算
        gameTimeText.text = "GameTime = " + gameTime.ToString();
    }

    /** デバック：時間を表示するかどうか */
    void isDisplayTime() {
        if (!timeDisplay) {
            BGMTimeText.enabled = false;
            gameTimeText.enabled = false;
        }
        else {
            BGMTimeText.enabled = true;
            gameTimeText.enabled = true;
        }
    }

    /** ジャンプ処理：選曲画面に戻る*/
    public void backSelectMenu() {


        // Time.timeScale is global and is not reset when a scene loads, so it is set back to 1
        // here before leaving.
        Time.timeScale = 1.0f;
        SceneManager.LoadScene("SelectMusic");
            
    }

    /** ジャンプ処理：ゲームシーンへ戻る・リスタート */
    public void restartGame() {
        Time.timeScale = 1.0f;
        SceneManager.LoadScene("Untitled");
    }

    /** 指定したノーツを自動打ち */
    public void onAutoDelete() {
        configAuto = true;
    }

    /** 全てのノーツが自動で消される */
    public void offAutoDelete() {
        configAuto = false;
    }

    /** 設定画面を呼び出す*/
    public void goConfigMenu(){
    }
}
