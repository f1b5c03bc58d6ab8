/*
 * Drives the result screen's buttons. Retry and back move the FadePanel forward, fade it to opaque
 * black over one second and, when the tween completes, load the game scene or the selection scene.
 * Sharing disables the three buttons, builds a clear or failure message from the gauge, the mode
 * and the score, captures the screen and passes both to SocialConnector.Share before enabling the
 * buttons again.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.SceneManagement;
using SocialConnector;
using UnityEngine.UI;

namespace SocialConnector
{
    public class ResultButton : MonoBehaviour
    {
        GameObject fadePanel;

        string text;
        string URL;

        string imagePath
        {
            get
            {
                return Application.persistentDataPath + "/image.png";
            }
        }

        // Use this for initialization
        void Start()
        {
            fadePanel = GameObject.Find("FadePanel");
        }

        public void retryGame()
        {
            // A higher sibling index draws later, which puts the panel over its earlier siblings
            // so the fade covers them.
            fadePanel.transform.SetSiblingIndex(10);
            fadeIn2();
        }

        public void backSenkyoku()
        {
            fadePanel.transform.SetSiblingIndex(10); 
            fadeIn();
        }

        void fadeIn()
        {
            // No ignoretimescale here, so this fade runs on scaled time and would stall while
            // Time.timeScale is 0.
            iTween.ValueTo(gameObject, iTween.Hash(
                "from", 0f,
                "to", 1f,
                "time", 1f,
                "onupdate", "setValue",
                "oncomplete", "loadSelectScene"));
        }

        void fadeIn2()
        {
            iTween.ValueTo(gameObject, iTween.Hash(
                "from", 0f,
                "to", 1f,
                "time", 1f,
                "onupdate", "setValue",
                "oncomplete", "loadGameScene"));
        }

        void setValue(float alpha)
        {
            fadePanel.GetComponent<Image>().color = new Color(0, 0, 0, alpha);
        }

        void loadSelectScene()
        {
            SceneManager.LoadScene("SelectMusic"); 
        }

        void loadGameScene()
        {
            SceneManager.LoadScene("Untitled");
        }

        public void twitterShare()
        {
            StartCoroutine(Share());
        }

        IEnumerator Share()
        {
            // Disabled for the whole coroutine, so a second tap can't start another share or leave
            // the scene during the capture.
            GameObject.Find("TwitterShare").GetComponent<Button>().enabled = false;
            GameObject.Find("Back").GetComponent<Button>().enabled = false;
            GameObject.Find("Retry").GetComponent<Button>().enabled = false;
            string hardText = string.Empty;
            string clearText;
            // Hard mode clears with any gauge above 0 and tags the title EX; normal mode needs 70
            // or more. At 65, hard mode reads Clear！ EX while normal mode reads Failure.
            if (GameInitializer.isHardMode)
            {
                if (StatusUIManager.nowGagePercent > 0)
                {
                    clearText = "Clear！";
                    hardText = " EX";
                }
                else
                {
                    clearText = "Failure";
                    hardText = " EX";
                }
            }
            else
            {
                if (StatusUIManager.nowGagePercent >= 70)
                {
                    clearText = "Clear！";
                }
                else
                {
                    clearText = "Failure";
                }
            }
            Application.CaptureScreenshot("image.png");
            yield return new WaitForEndOfFrame();
            // The cast truncates, then anything at 999999 or above is reported as 1000000;
            // 999999.7 becomes 999999 and then 1000000.
            int score = (int)ResultManager.score;
            if(score >= 999999)
            {
                score = 1000000;
            }
            if (Application.platform == RuntimePlatform.Android)
            {
                // Message lines are separated by CRLF: title[level] plus the EX tag, the gauge
                // percent with the result word, the score, and the hashtag.
                text = GameInitializer.pureMusicname + "[" + GameInitializer.musicLevel + "]"
                    + hardText + "\r\nゲージ" + StatusUIManager.nowGagePercent.ToString()
                    + "%で" + clearText + "\r\nスコア " + score.ToString()
                    + "\r\n#RHYTH_METRIA";
                URL = string.Empty;
            }
            else if (Application.platform == RuntimePlatform.IPhonePlayer)
            {
                text = GameInitializer.pureMusicname + "[" + GameInitializer.musicLevel + "]"
                    + hardText + "\r\nゲージ" + StatusUIManager.nowGagePercent.ToString()
                    + "%で" + clearText + "\r\nスコア " + score.ToString()
                    + "\r\n#RHYTH_METRIA";
                URL = string.Empty;
            }
            // The share reads image.png from imagePath, the file that CaptureScreenshot was given
            // above.
            yield return new WaitForSeconds(1.0f);
            SocialConnector.Share(text, URL, imagePath);
            GameObject.Find("TwitterShare").GetComponent<Button>().enabled = true;
            GameObject.Find("Back").GetComponent<Button>().enabled = true;
            GameObject.Find("Retry").GetComponent<Button>().enabled = true;
        }
    }
}
