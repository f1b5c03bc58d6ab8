/*
 * Pauses and resumes play. OnPauseMenu, or the app going to the background, switches the canvas to
 * overlay, pauses the BGM source, stops time, spawns the pause prefab under Canvas, fades its
 * buttons in and darkens its panel to 0.765 alpha black. OffPauseMenu fades both out, then
 * offProcess undoes each step and destroys the menu. RestartGame and BackSelectMenu leave through
 * a scene load. The static isPause flag keeps a second pause from stacking another menu; it and
 * Time.timeScale outlive scene loads, so every exit resets both.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/// <summary>
/// ポーズメニューを開くスクリプト
/// ボタンのsendMessageで呼び出す
/// </summary>
public class PauseMenu : MonoBehaviour
{
    public GameObject pausePrefab;
    /// <summary>
    /// Shared across instances and scenes; it is true from the moment a menu is spawned until
    /// offProcess, RestartGame or backProcess clears it.
    /// </summary>
    public static bool isPause = false;

    Canvas canvas;
    GameObject pauseMenu;
    GameInitializer gi;

    void Start()
    {
        // Cached once so that pausing and resuming flip the render mode of the same canvas.
        canvas = GameObject.Find("Canvas").GetComponent<Canvas>();
    }

    public void OnPauseMenu()
    {
        if (!isPause)
        {
            canvas.renderMode = RenderMode.ScreenSpaceOverlay;
            NoteMaker.atomSourceBGM.Pause(true);
            // With time stopped, every tween below needs ignoretimescale, or it would never
            // advance.
            Time.timeScale = 0f;
            pauseMenu = Instantiate(pausePrefab);
            pauseMenu.transform.SetParent(GameObject.Find("Canvas").transform, false);
            isPause = true;
            // Called after the render-mode switch; offProcess calls it again after switching back.
            setAspect();
            iTween.ValueTo(gameObject, iTween.Hash(
                "from", 0f,
                "to", 1f,
                "time", 0.3f,
                "onupdate", "fadeMenu",
                "ignoretimescale", true));
            // The panel darkens to 0.765 alpha over the same 0.3 seconds in which the buttons fade
            // to full.
            iTween.ValueTo(gameObject, iTween.Hash(
                "from", 0f,
                "to", 0.765f,
                "time", 0.3f,
                "onupdate", "fadeMenu2",
                "ignoretimescale", true));
        }
    }

    /// <summary>
    /// Only starts the fades; the game stays paused until the panel tween completes and calls
    /// offProcess, about 0.3 seconds later in real time.
    /// </summary>
    public void OffPauseMenu()
    {
        iTween.ValueTo(gameObject, iTween.Hash(
            "from", 1f,
            "to", 0f,
            "time", 0.3f,
            "onupdate", "fadeMenu",
            "ignoretimescale", true));
        iTween.ValueTo(gameObject, iTween.Hash(
            "from", 0.765f,
            "to", 0f,
            "time", 0.3f,
            "onupdate", "fadeMenu2",
            "ignoretimescale", true,
            "oncomplete", "offProcess"));
    }

    void offProcess()
    {
        canvas.renderMode = RenderMode.ScreenSpaceCamera;
        NoteMaker.atomSourceBGM.Pause(false);
        Time.timeScale = 1f;
        // Finds the menu by the name Unity gives an instantiated prefab clone, not through the
        // pauseMenu field.
        Destroy(GameObject.Find("PauseMenu(Clone)"));
        isPause = false;
        setAspect();
    }

    /// <summary>
    /// Time scale and isPause are static, so they are reset before the reload; otherwise the new
    /// scene would start frozen, or OnPauseMenu would refuse to open.
    /// </summary>
    public void RestartGame()
    {
        Time.timeScale = 1f;
        isPause = false;
        SceneManager.LoadScene("Untitled");
    }

    /// <summary>
    /// Hides the menu buttons and labels at once, then takes the panel from 0.765 to fully opaque
    /// black in 0.5 seconds before backProcess loads the selection scene.
    /// </summary>
    public void BackSelectMenu()
    {
        GameObject.Find("ResumeButton").GetComponent<Image>().color = new Color(255, 255, 255, 0f);
        GameObject.Find("BackButton").GetComponent<Image>().color = new Color(255, 255, 255, 0f);
        GameObject.Find("RestartButton").GetComponent<Image>().color = new Color(255, 255, 255, 0f);
        GameObject.Find("ResumeText").GetComponent<Text>().color = new Color(255, 255, 255, 0f);
        GameObject.Find("BackText").GetComponent<Text>().color = new Color(255, 255, 255, 0f);
        GameObject.Find("RestartText").GetComponent<Text>().color = new Color(255, 255, 255, 0f);
        iTween.ValueTo(gameObject, iTween.Hash(
            "from", 0.765f,
            "to", 1f,
            "time", 0.5f,
            "onupdate", "fadeMenu2",
            "ignoretimescale", true,
            "oncomplete", "backProcess"));
    }

    void backProcess()
    {
        Time.timeScale = 1f;
        isPause = false;
        SceneManager.LoadScene("SelectMusic");
    }

    /// <summary>
    /// Letterboxes the camera to a 0.5625 height-to-width ratio. A 1080x2400 screen gives
    /// screenAspect about 2.22, so height is 0.253 and the viewport is centred with y about 0.37.
    /// </summary>
    void setAspect()
    {
        Camera camera = GameObject.Find("Main Camera").GetComponent<Camera>();
        float aspect = 0.5625f;
        float screenAspect = (float)Screen.height / Screen.width;
        float width;
        // Screen wider than the target, so the view is pillarboxed. A 2400x1080 landscape screen
        // gives screenAspect 0.45, width 0.8 and x 0.1.
        if (aspect > screenAspect)
        {
            width = screenAspect / aspect;
            camera.rect = new Rect((1f - width) * 0.5f, 0f, width, 1f);
        }
        else
        {
            float height = aspect / screenAspect;
            camera.rect = new Rect(0f, (1f - height) * 0.5f, 1f, height);
        }

        // Sets world z to 0 for each named HUD object and keeps x and y; GameObject.Find returns
        // null for a missing or inactive object, so any absent name throws here.
        Vector3 pos = GameObject.Find("Header").transform.position;
        pos.z = 0f;
        GameObject.Find("Header").transform.position = pos;

        pos = GameObject.Find("TouchBarSideL").transform.position;
        pos.z = 0f;
        GameObject.Find("TouchBarSideL").transform.position = pos;

        pos = GameObject.Find("TouchBarSideR").transform.position;
        pos.z = 0f;
        GameObject.Find("TouchBarSideR").transform.position = pos;

        pos = GameObject.Find("TouchBarLineL").transform.position;
        pos.z = 0f;
        GameObject.Find("TouchBarLineL").transform.position = pos;

        pos = GameObject.Find("TouchBarLineR").transform.position;
        pos.z = 0f;
        GameObject.Find("TouchBarLineR").transform.position = pos;

        pos = GameObject.Find("PauseButton").transform.position;
        pos.z = 0f;
        GameObject.Find("PauseButton").transform.position = pos;

        pos = GameObject.Find("Score").transform.position;
        pos.z = 0f;
        GameObject.Find("Score").transform.position = pos;

        pos = GameObject.Find("Judge").transform.position;
        pos.z = 0f;
        GameObject.Find("Judge").transform.position = pos;

        pos = GameObject.Find("GageBarBase").transform.position;
        pos.z = 0f;
        GameObject.Find("GageBarBase").transform.position = pos;

        pos = GameObject.Find("GageMeter").transform.position;
        pos.z = 0f;
        GameObject.Find("GageMeter").transform.position = pos;

        pos = GameObject.Find("GageBarLine").transform.position;
        pos.z = 0f;
        GameObject.Find("GageBarLine").transform.position = pos;

        pos = GameObject.Find("Combo").transform.position;
        pos.z = 0f;
        GameObject.Find("Combo").transform.position = pos;

        pos = GameObject.Find("MusicName").transform.position;
        pos.z = 0f;
        GameObject.Find("MusicName").transform.position = pos;

        pos = GameObject.Find("MusicLevel").transform.position;
        pos.z = 0f;
        GameObject.Find("MusicLevel").transform.position = pos;
    }

    /// <summary>
    /// Unity calls this with true when the app is sent to the background. It pauses the same way as
    /// OnPauseMenu but does not call setAspect, and it does nothing if a menu is already open.
    /// </summary>
    void OnApplicationPause(bool stop)
    {
        if(stop == true && !isPause)
        {
            canvas.renderMode = RenderMode.ScreenSpaceOverlay;
            NoteMaker.atomSourceBGM.Pause(true);
            Time.timeScale = 0f;
            pauseMenu = Instantiate(pausePrefab);
            pauseMenu.transform.SetParent(GameObject.Find("Canvas").transform, false);
            isPause = true;
            iTween.ValueTo(gameObject, iTween.Hash(
                "from", 0f,
                "to", 1f,
                "time", 0.3f,
                "onupdate", "fadeMenu",
                "ignoretimescale", true));
            iTween.ValueTo(gameObject, iTween.Hash(
                "from", 0f,
                "to", 0.765f,
                "time", 0.3f,
                "onupdate", "fadeMenu2",
                "ignoretimescale", true));
        }
    }

    /// <summary>
    /// Tween callback that sets the alpha of the three buttons and their labels; each is looked up
    /// by name on every call, so all of them must exist in the spawned prefab.
    /// </summary>
    void fadeMenu(float alpha)
    {
        GameObject.Find("ResumeButton").GetComponent<Image>().color = new Color(255, 255, 255, alpha);
        GameObject.Find("BackButton").GetComponent<Image>().color = new Color(255, 255, 255, alpha);
        GameObject.Find("RestartButton").GetComponent<Image>().color = new Color(255, 255, 255, alpha);
        GameObject.Find("ResumeText").GetComponent<Text>().color = new Color(255, 255, 255, alpha);
        GameObject.Find("BackText").GetComponent<Text>().color = new Color(255, 255, 255, alpha);
        GameObject.Find("RestartText").GetComponent<Text>().color = new Color(255, 255, 255, alpha);
    }

    /// <summary>
    /// Tween callback for the dark backdrop; alpha 0.765 is the paused dim and 1 is the fully black
    /// exit.
    /// </summary>
    void fadeMenu2(float alpha)
    {
        GameObject.Find("PausePanel").GetComponent<Image>().color = new Color(0, 0, 0, alpha);
    }
}
