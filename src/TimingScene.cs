/*
 * Sets up the timing scene's display. Awake letterboxes the camera to 9:16 and scales layout
 * objects, then fades a black panel away over one second. Start finds the value label, and each
 * frame it shows TimingManager.timingValue. The fade is run by iTween, which calls setValue and
 * destroyFadePanel by name.
 */
using UnityEngine;
using UnityEngine.UI;

public class TimingScene : MonoBehaviour {
    
    private GameObject fadePanel;               // フェード処理
    private Text timingValueText;

	// Use this for initialization
	void Start () {
        timingValueText = GameObject.Find("TimingValue").GetComponent<Text>();
	}
	
	// Update is called once per frame
	void Update () {
        displayValue();
    }

    /** 値初期化*/
    void valueInit() {

    }

    /** 値表示*/
    void displayValue() {
        timingValueText.text = TimingManager.timingValue.ToString();
    }

    /** シーンの呼び出し（カメラ比調整・自動生成オブジェクト）*/
    void Awake()
    {
        // ゲーム画面の調整
        setAspect();
        // フェード画面生成処理
        fadePanel = GameObject.Find("FadePanel");
        // Any alpha at or above 1 is fully opaque. The first fade update sets it back to 1 in any
        // case.
        fadePanel.GetComponent<Image>().color = new Color(0.0f, 0.0f, 0.0f, 255.0f);
        fadeOut();
    }

    
    /** ゲーム画面の制御*/
    void setAspect()
    {
        Camera camera = GameObject.Find("Main Camera").GetComponent<Camera>();
        float aspect = 0.5625f; // 16:9の例. 9.0f/16.0f

        float w = Screen.width;
        float h = Screen.height;

        // Height over width, so 1920×1080 gives 0.5625, the same as the target, and the camera
        // fills the screen.
        float cur_aspect = h / w;

        float val;
        if (aspect > cur_aspect)
        {
            // Wider than 16:9: at 2436×1125, val ≈ 0.4618 / 0.5625 ≈ 0.82, so the view is about
            // 82% wide and centred, with bars on the sides.
            val = cur_aspect / aspect;
            camera.rect = new Rect((1f - val) * 0.5f, 0f, val, 1f);
        }
        else
        {
            // Narrower than 16:9: at 1024×768, val = 0.5625 / 0.75 = 0.75, so the view is 75% tall
            // and starts 12.5% from the bottom.
            val = aspect / cur_aspect;
            camera.rect = new Rect(0f, (1f - val) * 0.5f, 1f, val);
        }

        // カメラの背景色を黒に変更
        camera.backgroundColor = Color.black;

        // iPad用の調整
        if (SystemInfo.deviceModel.Contains("iPad"))
        {
            // Forced after the camera rect is already set, so on iPad this changes only the layout
            // scaling below.
            val = 0.9f;
        }
        if (val <= 0.95f)
        {
            GameObject.Find("BackGround").GetComponent<RectTransform>().sizeDelta = new Vector2(1420, 720);
            GameObject.Find("TouchBarLineL").GetComponent<RectTransform>().sizeDelta = new Vector2(15, 200);
            GameObject.Find("TouchBarLineR").GetComponent<RectTransform>().sizeDelta = new Vector2(15, 200);
            // Multiplies the world positions by val, which pulls these objects toward the world
            // origin.
            GameObject.Find("TouchBarSideL").transform.position *= val;
            GameObject.Find("TouchBarSideR").transform.position *= val;
            GameObject.Find("TouchBarLineL").transform.position *= val;
            GameObject.Find("TouchBarLineR").transform.position *= val;
            GameObject.Find("Header").transform.position *= val;
        }

    }


    /** フェード処理*/
    void fadeOut()
    {
        // iTween calls setValue and then destroyFadePanel on this GameObject by name, so they must
        // keep those names.
        iTween.ValueTo(gameObject,
                iTween.Hash(
                    "from", 1.0f,
                    "to",0.0f,
                    "time", 1.0f,
                    "onupdate", "setValue",
                    "oncomplete","destroyFadePanel"
               ));
    }
    /** alpha値の設定*/
    void setValue(float alpha)
    {
        fadePanel.GetComponent<Image>().color = new Color(0.0f, 0.0f, 0.0f, alpha);
    }

    /** フェードパネルの削除*/
    void destroyFadePanel() {
        // Removes the panel after the fade so it no longer covers the scene.
        Destroy(fadePanel);
    }

}
