/*
 * Manages a results-screen overlay: a score label, a black fade image driven by iTween, and
 * screenshot sharing. Share is a coroutine, so it has to be started with StartCoroutine. It saves
 * a screenshot, waits, and hands the file to SocialConnector. FadeIn and FadeOut tween a value
 * that iTween sends back to SetValue by name.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;

public class FadeManager : MonoBehaviour {

    private string text;            // 共有テキスト
    private string URL;             // 共有URL
    private GameObject txt;         // スコア表示テキスト
	
    private string imagePath
    {
        get
        {
            // Points to the same file that Share's CaptureScreenshot("image.png") writes under
            // persistentDataPath on mobile platforms.
            return Application.persistentDataPath + "/image.png";
        }
    }

	// Use this for initialization
	void Start () {
        txt = GameObject.Find("Score");
	}
    
    public void testAnime()
    {

    }

    // ツイート画面を起動する型
    public IEnumerator Share()
    {
        // The capture is written later, not during this call, so the waits below give it time to
        // finish before the path is shared.
        Application.CaptureScreenshot("image.png");
        
        // 待つ
        yield return new WaitForEndOfFrame();
        // 各プラットフォーム毎の共有を行う
        // Androidの共有
        if (Application.platform == RuntimePlatform.Android)
        {
            // The share text and URL are set only on Android and iOS. On other platforms they keep
            // any earlier value, which is null before the first call.
            text = string.Empty;
            URL = string.Empty;
        }
        // iPhoneの共有
        else if (Application.platform == RuntimePlatform.IPhonePlayer)
        {
            text = string.Empty;
            URL = string.Empty;
        }
        yield return new WaitForSeconds(1.0f);
        SocialConnector.SocialConnector.Share(text, URL, imagePath);
    }

    /** スコアの表示*/
    public void addValue(float value)
    {
        // The cast cuts off the fraction, so 1234.9 is shown as "1234", with no decimal point.
        value = (int)value;
        txt.GetComponent<Text>().text = value.ToString();

    }

    public void FadeIn()
    {
        // iTween calls SetValue on this GameObject by name each frame, so renaming SetValue breaks
        // the fade.
        iTween.ValueTo(gameObject,
                iTween.Hash(
                    "from", 0.0f,
                    "to", 1.0f,
                    "time", 1.0f,
                    "onupdate", "SetValue"
                ));
    }

    public void FadeOut()
    {
        iTween.ValueTo(gameObject,
        	iTween.Hash(
        		"from", 1.0f,
        		"to", 0.0f,
        		"time", 1.0f,
        		"onupdate", "SetValue"
            ));
    }

    public void SetValue(float alpha)
    {
    	// Replaces the whole color each time, so the image is always black and only the alpha
    	// changes.
    	gameObject.GetComponent<Image>().color = new Color(0.0f, 0.0f, 0.0f, alpha);
    }
}
