/*
 * Prepares the play scene. Awake fixes the frame rate at 60, fits the camera to 16:9, rescales HUD
 * objects for narrow viewports and fades a black panel away. Start then fills the static song,
 * level, speed and mode fields that other scripts read during play. These values come from the
 * inspector debug fields when skipSenkyoku is set, and otherwise from MusicDataManager's
 * selection, SelectMusic.level and Config. Start ends by zeroing the static StatusUIManager and
 * ResultManager counters, which would otherwise carry over from the previous play.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class GameInitializer : MonoBehaviour
{
    /// <summary>
    /// These are static so later scripts can read the selection without a reference to this
    /// component: pureMusicname is the full title, convertedMusicName is its display form, and
    /// musicName is the title with spaces removed.
    /// </summary>
    public static string pureMusicname;
    public static string convertedMusicName;
    public static string musicName;
    public static string level;
    public static string musicLevel;
    public static string musicLevelValue;
    public static int maxCombo;
    public static float highSpeed;
    public static bool pairPlay;
    public static int player1MaxCombo;
    public static int player2MaxCombo;
    public bool skipSenkyoku;
    public bool useDebugDelay;
    public string debugMusicName;
    public string debugMusicLevel;
    public float debugHighSpeed;
    public float debugDelayValue;
    public bool debugPairPlay;
    public bool debugHardMode;

    /// <summary>
    /// Holds the fraction of the screen that the camera viewport covers along its shortened axis,
    /// or 0.9 when the device model string contains iPad; see setAspect.
    /// </summary>
    public static float aspect;

    public static bool useDebugDelayStatic;
    public static float debugDelayValueStatic;
    public static bool isHardMode;

    private GameObject fadePanel;

    void Start()
    {
        // The debug branch also copies the delay and hard-mode settings. pairPlay and the debug
        // delay statics are assigned only here, so on the normal path they keep whatever values
        // they already hold.
        if(skipSenkyoku){
            //デバッグ用
            pureMusicname = debugMusicName;
            // convertLongName reads pureMusicname, so it must run after that field is set.
            convertLongName();
            level = debugMusicLevel;
            highSpeed = debugHighSpeed;
            pairPlay = debugPairPlay;
            musicLevelValue = " ??";
            useDebugDelayStatic = useDebugDelay;
            debugDelayValueStatic = debugDelayValue;
            isHardMode = debugHardMode;
        }else{
            pureMusicname = SingletonMonoBehaviour<MusicDataManager>.Instance.selected.getKyokumei();
            convertLongName();
            level = SelectMusic.level.ToString();
            // musicLevelValue is the selected chart's numeric difficulty, while level holds the
            // index string used by convertMusicLevel and by the pair-combo key.
            musicLevelValue = SingletonMonoBehaviour<MusicDataManager>.Instance.selected.getLevel(SelectMusic.level).ToString();
            highSpeed = setHighSpeed(Config.Speed);
            isHardMode = Config.Hard;
            DebugManager.configAuto = Config.Auto;
            // Hides the auto-play label unless auto play is enabled in Config.
            if(!DebugManager.configAuto)GameObject.Find("AutoText").GetComponent<Text>().enabled = false;
        }

        // Removing spaces gives the key form used by getPairMaxCombo; for example, a title "A B"
        // with level "10" becomes "AB-10".
        musicName = pureMusicname.Replace (" ", string.Empty);
        Debug.Log(musicName);
        musicLevel = convertMusicLevel(level);
        if(!pairPlay){
        }else{
            //ペア譜面のコンボ数を取得
            getPairMaxCombo(musicName + "-" + level);
        }
        disableTouch();

        // judge -1 lies outside the 0–3 range that the note scripts assign. A hard-mode gauge
        // starts full at 100, and a normal gauge starts at 0.
        StatusUIManager.judge = -1;
        StatusUIManager.judgeCount = 0;
        if(isHardMode){
            StatusUIManager.nowGagePercent = 100;
        }else{
            StatusUIManager.nowGagePercent = 0;
        }
        StatusUIManager.singleCount = 0;
        StatusUIManager.doubleCount = 0;
        StatusUIManager.swipeCount = 0;
        StatusUIManager.slideCount = 0;
        StatusUIManager.longCount =0;
        ResultManager.score = 0;
        ResultManager.combo = 0;
        ResultManager.maxNowCombo = 0;
        ResultManager.isFullCombo = false;
        ResultManager.amazingCount = 0;
        ResultManager.rightCount = 0;
        ResultManager.safeCount = 0;
        ResultManager.missCount = 0;

        StatusUIManager.player1Judge = -1;
        StatusUIManager.player2Judge = -1;
        StatusUIManager.player1JudgeCount = 0;
        StatusUIManager.player2JudgeCount = 0;
        ResultManager.player1Score = 0;
        ResultManager.player2Score = 0;
        ResultManager.player1Combo = 0;
        ResultManager.player2Combo = 0;
        ResultManager.player1MaxNowCombo = 0;
        ResultManager.player2MaxNowCombo = 0;
        ResultManager.player1IsFullCombo = false;
        ResultManager.player2IsFullCombo = false;
        ResultManager.player1AmazingCount = 0;
        ResultManager.player2AmazingCount = 0;
        ResultManager.player1RightCount = 0;
        ResultManager.player2RightCount = 0;
        ResultManager.player1SafeCount = 0;
        ResultManager.player2SafeCount = 0;
        ResultManager.player1MissCount = 0;
        ResultManager.player2MissCount = 0;
    }

    void Awake()
    {
        // Awake runs before Start, so the viewport and the fade are set up before the selection is
        // read.
        Application.targetFrameRate = 60;
        setAspect();
        fadePanel = GameObject.Find("FadePanel");
        // The panel starts opaque black. fadeOut then tweens its alpha from 1 to 0 over one second
        // and destroys the panel.
        fadePanel.GetComponent<Image>().color = new Color(0,0,0,255);
        fadeOut();
    }

    private void setAspect(){
        Camera camera = GameObject.Find("Main Camera").GetComponent<Camera>();
        float targetwidth = 16.0f;
        float targetheight = 9.0f;
        float screenwidth = Screen.width;
        float screenheight = Screen.height;

        // Both ratios are height over width, and target is 9/16 = 0.5625. A 2436x1125 screen gives
        // 0.462, which is wider than 16:9, so the first branch keeps full height and sets width =
        // 0.462 / 0.5625 ≈ 0.82, with the viewport starting at x ≈ 0.09. A 1024x768 screen gives
        // 0.75, so the second branch keeps full width and uses 0.75 of the height starting at y =
        // 0.125.
        float target = targetheight / targetwidth;
        float screen = screenheight / screenwidth;
        float width = 0.0f;

        if( target > screen ){
            // 横に黒帯
            width = screen / target;
            camera.rect = new Rect((1.0f - width) * 0.5f, 0.0f, width, 1.0f);
        }else{
            // 縦に黒帯
            width = target / screen;
            camera.rect = new Rect(0.0f, (1.0f - width) * 0.5f, 1.0f, width);
        }

        camera.backgroundColor = Color.black;

        // On iPad the stored factor is forced to 0.9, so the HUD rescale below runs there whatever
        // viewport was computed.
        if(SystemInfo.deviceModel.Contains("iPad")){
            width = 0.9f;
        }
        aspect = width;

        // width comes from whichever branch ran, so a 4:3 screen (0.75) enters this block as well
        // as a wide one. Multiplying a world position by width pulls it toward the origin in
        // proportion; for example, an object at x = 8 moves to about 6.6 when width is 0.82. Every
        // listed object must exist in the scene, because a null result from GameObject.Find throws
        // here.
        if(width <= 0.95f){
            //横黒帯
            GameObject.Find("BackGround").GetComponent<RectTransform>().sizeDelta = new Vector2(1420, 720);
            GameObject.Find("TouchBarLineL").GetComponent<RectTransform>().sizeDelta = new Vector2(15, 720);
            GameObject.Find("TouchBarLineR").GetComponent<RectTransform>().sizeDelta = new Vector2(15, 720);
            GameObject.Find("TouchBarSideL").transform.position *= width;
            GameObject.Find("TouchBarSideR").transform.position *= width;
            GameObject.Find("TouchBarLineL").transform.position *= width;
            GameObject.Find("TouchBarLineR").transform.position *= width;
            GameObject.Find("Header").transform.position *= width;
            GameObject.Find("PauseButton").transform.position *= width;
            GameObject.Find("Score").transform.position *= width;
            GameObject.Find("Combo").transform.position *= width;
            GameObject.Find("Judge").transform.position *= width;
            GameObject.Find("AutoText").transform.position *= width;
            GameObject.Find("BGMTime(Debug)").transform.position *= width;
            GameObject.Find("GameTime(Debug)").transform.position *= width;
            GameObject.Find("GageBarBase").transform.position *= width;
            GameObject.Find("GageMeter").transform.position *= width;
            GameObject.Find("GageBarLine").transform.position *= width;
            GameObject.Find("Percent").transform.position *= width;
            GameObject.Find("MusicName").transform.position *= width;
            GameObject.Find("MusicLevel").transform.position *= width;
            GameObject.Find("DebugMenu").transform.position *= width;
            GameObject.Find("P1Score").transform.position *= width;
            GameObject.Find("P2Score").transform.position *= width;
            GameObject.Find("P1Combo").transform.position *= width;
            GameObject.Find("P2Combo").transform.position *= width;
            GameObject.Find("P1Judge").transform.position *= width;
            GameObject.Find("P2Judge").transform.position *= width;
        }
    }

    /// <summary>
    /// setValue and destroyFadePanel are called by name through the strings in the iTween hash, so
    /// renaming either method breaks the fade.
    /// </summary>
    private void fadeOut(){
        iTween.ValueTo(gameObject, iTween.Hash("from", 1f, "to", 0f, "time", 1f, "onupdate", "setValue", "oncomplete", "destroyFadePanel"));
    }

    void setValue(float alpha){
        fadePanel.GetComponent<Image>().color = new Color(0,0,0,alpha);
    }

    void destroyFadePanel(){
        Destroy(fadePanel);
    }

    private bool intToBool(int b){
        if(b == 1){
            return true;
        }else{
            return false;
        }
    }

    /// <summary>
    /// In auto play, the 16 touch and swipe colliders (four per side for each kind) are switched
    /// off, so they no longer receive touches.
    /// </summary>
    private void disableTouch(){
        if(DebugManager.isAutoDelete || DebugManager.configAuto){
            for(int i = 0; i < 4; i++){
                GameObject.Find("TouchBarBaseL" + (i + 1).ToString()).GetComponent<BoxCollider2D>().enabled = false;
                GameObject.Find("TouchBarBaseR" + (i + 1).ToString()).GetComponent<BoxCollider2D>().enabled = false;
                GameObject.Find("SwipeBaseL" + (i + 1).ToString()).GetComponent<BoxCollider2D>().enabled = false;
                GameObject.Find("SwipeBaseR" + (i + 1).ToString()).GetComponent<BoxCollider2D>().enabled = false;
            }
        }
    }

    /// <summary>
    /// Maps a Config speed step of 1–9 to 1.0 + (step − 1) × 0.25; for example, step 3 gives 1.5.
    /// Any other value falls back to 2.0, the same as step 5.
    /// </summary>
    private float setHighSpeed(int value){
        switch(value){
        case 1: return 1f;
        case 2: return 1.25f;
        case 3: return 1.5f;
        case 4: return 1.75f;
        case 5: return 2f;
        case 6: return 2.25f;
        case 7: return 2.5f;
        case 8: return  2.75f;
        case 9: return 3f;
        default: return 2f;
        }
    }

    /// <summary>
    /// Maps the level index string to a difficulty label. Anything other than "0" to "3", including
    /// "10", becomes "Beta".
    /// </summary>
    private string convertMusicLevel(string s){
        switch(s){
        case "0": return "Easy";
        case "1": return "Normal";
        case "2": return "Hard";
        case "3": return "Expert";
        default: return "Beta";
        }
    }

    /// <summary>
    /// Sets convertedMusicName to a shortened display title for a few long names, and otherwise
    /// copies pureMusicname unchanged.
    /// </summary>
    private void convertLongName(){
        switch(pureMusicname){
        case "ペール・ターコイズ (in 8bit)":
            convertedMusicName = "ペール・ターコイズ ...";
            break;
        case "Candy Struggle!! (Chiptune-ish ver)":
            convertedMusicName = "Candy Struggle!! (C...";
            break;
        case "Blazing Girl (Massy Remix)":
            convertedMusicName = "Blazing Girl (Massy...";
            break;
        case "限界言語で優勝せえへん？":
            convertedMusicName = "限界言語で優勝せえへん";
            break;
        case "InterPlanet 5th Boss Rush":
            convertedMusicName = "InterPlanet 5th Bo...";
            break;
        case "0_20k'sろりーたすぴーど":
            convertedMusicName = "ろりーたすぴーど";
            break;
        default:
            convertedMusicName = pureMusicname;
            break;
        }
    }

    /// <summary>
    /// Each key is the space-free title plus "-" and the level. One listed key sets 532 for each
    /// player; every other key, including the other listed one, sets 1000.
    /// </summary>
    private void getPairMaxCombo(string s){
        switch(s){
        case "GelidDoll-10":
            player1MaxCombo = 1000;
            player2MaxCombo = 1000;
            break;
        case "月夜ノ宴-10":
            player1MaxCombo = 532;
            player2MaxCombo = 532;
            break;
        default:
            player1MaxCombo = 1000;
            player2MaxCombo = 1000;
            break;
        }
    }
}
