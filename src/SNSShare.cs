/*
 * Hides the TwitterShare image, captures the screen to image.png, waits for the end of the frame
 * and then one second, and shares the fixed hashtag with the file read from the persistent data
 * path before showing the image again.
 */
using UnityEngine;
using System.Collections;
using SocialConnector;
using UnityEngine.UI;

/// <summary>
/// Takes a screenshot, sets the hashtag text and shares both through SocialConnector.
/// </summary>
public class SNSShare : MonoBehaviour
{
    string text;
    string URL;

    string imagePath
    {
        get
        {
            return Application.persistentDataPath + "/image.png";
        }
    }

    public void twitterShare()
    {
        StartCoroutine(Share());
    }

    IEnumerator Share()
    {
        GameObject.Find("TwitterShare").GetComponent<Image>().enabled = false;
        Application.CaptureScreenshot("image.png");
        yield return new WaitForEndOfFrame();
        // Text and URL are set only on Android and iPhone players; elsewhere they keep whatever
        // they held before, which is null on the first share.
        if (Application.platform == RuntimePlatform.Android)
        {
            text = "#otogeBeta";
            URL = string.Empty;
        }
        else if (Application.platform == RuntimePlatform.IPhonePlayer)
        {
            text = "#otogeBeta";
            URL = string.Empty;
        }
        yield return new WaitForSeconds(1.0f);
        SocialConnector.SocialConnector.Share(text, URL, imagePath);
        GameObject.Find("TwitterShare").GetComponent<Image>().enabled = true;
    }
}
