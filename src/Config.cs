/*
 * Runs the settings screen. Start loads Speed, Calib, SeVolume, Auto and Hard from
 * PreviewLabs.PlayerPrefs into static fields, shows them, and disables any step button already at
 * its bound. The step handlers change only those statics, and they keep each button's interactable
 * state in line with the ranges 1–9, −10 to +10 and 0–10. The return button stores and flushes all
 * five values, fades the panels, and slides the frame pieces and side buttons away. After a delay
 * it hides the mask and calls SelectMusic.setIsFlickOK(true).
 */
using UnityEngine;
using UnityEngine.UI;
using System;

public class Config : MonoBehaviour {
    public GameObject MaskPanel;
    public GameObject ConfigPanel;
    public GameObject ConfigMaskPanel;
    public UnityEngine.UI.Text SpeedText;
    public UnityEngine.UI.Text CalibText;
    public UnityEngine.UI.Text SeVolumeText;
    public UnityEngine.UI.Button SpeedUpButton;
    public UnityEngine.UI.Button SpeedDownButton;
    public UnityEngine.UI.Button CalibUpButton;
    public UnityEngine.UI.Button CalibDownButton;
    public UnityEngine.UI.Button SeVolumeUpButton;
    public UnityEngine.UI.Button SeVolumeDownButton;
    public UnityEngine.UI.Button ReturnFromConfigButton;
    public UnityEngine.UI.Toggle AutoToggle;
    public UnityEngine.UI.Toggle HardToggle;
    public GameObject migiue;
    public GameObject migishita;
    public GameObject hidariue;
    public GameObject hidarishita;
    public GameObject RightButton;
    public GameObject LeftButton;
    public UnityEngine.UI.Button KeyUpButton;
    MyPoint mypoint;
    
    /// <summary>
    /// Static, so the current values are readable as Config.Speed and so on without a reference to
    /// this component.
    /// </summary>
    public static int Speed;
    public static int Calib;
    public static int SeVolume;
    public static bool Auto;
    public static bool Hard;

    static System.Action<bool> cr;

    /// <summary>
    /// Distance in local-position units that each piece travels when the screen closes.
    /// </summary>
    float moveLength = 100;
    float configFadeTime = 0.5f;
    // Use this for initialization
    void Start () {
        SpeedUpButton.onClick.AddListener(SpeedUpButtonOnClick);
        SpeedDownButton.onClick.AddListener(SpeedDownButtonOnClick);

        CalibUpButton.onClick.AddListener(CalibUpButtonOnClick);
        CalibDownButton.onClick.AddListener(CalibDownButtonOnClick);

        SeVolumeUpButton.onClick.AddListener(SeVolumeUpButtonOnClick);
        SeVolumeDownButton.onClick.AddListener(SeVolumeDownButtonOnClick);

        ReturnFromConfigButton.onClick.AddListener(ReturnFromConfigButtonOnClick);

        KeyUpButton.onClick.AddListener(KeyUpButtonOnClick);

        mypoint= new MyPoint();

        // These listeners are attached before the stored flags are applied below, so setting isOn
        // there may fire them. They read isOn, which then equals the loaded value, so the statics
        // stay consistent.
        AutoToggle.onValueChanged.AddListener(AutoToggleOnClick);
        HardToggle.onValueChanged.AddListener(HardToggleOnClick);

        // Defaults to 5 when nothing is stored. A step button is disabled only when the value sits
        // exactly on its bound.
        Speed = PreviewLabs.PlayerPrefs.GetInt("Speed", 5);
        SpeedText.text = Speed.ToString();

        if (Speed == 9)
        {
            SpeedUpButton.interactable = false;
        }
        if (Speed == 1)
        {
            SpeedDownButton.interactable = false;
        }

        Calib = PreviewLabs.PlayerPrefs.GetInt("Calibration", 0);
        // The format gives a sign to every nonzero value and shows zero as ±0: 3 shows "+3", -4
        // shows "-4" and 0 shows "±0".
        CalibText.text = Calib.ToString("+#;-#;±0");

        if (Calib == 10)
        {
            CalibUpButton.interactable = false;
        }
        if (Calib == -10)
        {
            CalibDownButton.interactable = false;
        }

        // Defaults to 9 on the 0–10 range.
        SeVolume = PreviewLabs.PlayerPrefs.GetInt("SeVolume", 9);
        SeVolumeText.text = SeVolume.ToString();
        if (SeVolume == 10)
        {
            SeVolumeUpButton.interactable = false;
        }
        if (SeVolume == 0)
        {
            SeVolumeDownButton.interactable = false;
        }

        Auto = PreviewLabs.PlayerPrefs.GetBool("Auto", false);
        if(Auto == true)
        {
            AutoToggle.isOn = true;
        }
        else
        {
            AutoToggle.isOn = false;
        }

        Hard = PreviewLabs.PlayerPrefs.GetBool("Hard", false);
        if(Hard == true)
        {
            HardToggle.isOn = true;
        }
        else
        {
            HardToggle.isOn = false;
        }
    }

    void KeyUpButtonOnClick()
    {
        mypoint.setMyPoint(1000);
        Debug.Log(mypoint.getMyPoint());
    }

    //スピードを増やすメソッド
    void SpeedUpButtonOnClick()
    {
        // The checks test the old value before the increment. Going from 8 to 9 disables the up
        // button, and leaving 1 re-enables the down button, so clicks keep Speed within 1–9.
        if(Speed == 8)
        {
            SpeedUpButton.interactable = false;
        }
        if(Speed == 1)
        {
            SpeedDownButton.interactable = true;
        }

        Speed++;
        SpeedText.text = Speed.ToString();
    }

    //スピードを減らすメソッド
    void SpeedDownButtonOnClick()
    {
        // Mirror of the up handler: going from 2 to 1 disables down, and leaving 9 re-enables up.
        if (Speed == 2)
        {
            SpeedDownButton.interactable = false;
        }
        if (Speed == 9)
        {
            SpeedUpButton.interactable = true;
        }

        Speed--;
        SpeedText.text = Speed.ToString();
    }

    //CALIBを増やすメソッド
    void CalibUpButtonOnClick()
    {
        // Same pattern over −10 to +10: going from 9 to 10 disables up, and leaving −10 re-enables
        // down.
        if (Calib == 9)
        {
            CalibUpButton.interactable = false;
        }
        if(Calib == -10)
        {
            CalibDownButton.interactable = true;
        }

        Calib++;
        CalibText.text = Calib.ToString("+#;-#;±0");
    }

    //CALIBを減らすメソッド
    void CalibDownButtonOnClick()
    {
        if(Calib == -9)
        {
            CalibDownButton.interactable = false;
        }
        if(Calib == 10)
        {
            CalibUpButton.interactable = true;
        }

        Calib--;
        CalibText.text = Calib.ToString("+#;-#;±0");
    }

    //Seの音量を増やすメソッド
    void SeVolumeUpButtonOnClick()
    {
        // Same pattern over 0–10: going from 9 to 10 disables up, and leaving 0 re-enables down.
        if(SeVolume == 9)
        {
            SeVolumeUpButton.interactable = false;
        }
        if(SeVolume==0)
        {
            SeVolumeDownButton.interactable = true;
        }

        SeVolume++;
        SeVolumeText.text = SeVolume.ToString();
    }
    
    //Seの音量を減らすメソッド
    void SeVolumeDownButtonOnClick()
    {
        if(SeVolume==1)
        {
            SeVolumeDownButton.interactable = false;
        }
        if(SeVolume==10)
        {
            SeVolumeUpButton.interactable = true;
        }

        SeVolume--;
        SeVolumeText.text = SeVolume.ToString();
    }

    void ReturnFromConfigButtonOnClick()
    {
        // The mask stays on through the closing transition and is switched off by the delayed call
        // at the end.
        MaskPanel.SetActive(true);

        // Only this method writes the settings to storage. Step and toggle changes live in the
        // statics until now.
        PreviewLabs.PlayerPrefs.SetInt("Speed", Speed);
        PreviewLabs.PlayerPrefs.SetInt("Calibration", Calib);
        PreviewLabs.PlayerPrefs.SetInt("SeVolume", SeVolume);
        PreviewLabs.PlayerPrefs.SetBool("Auto", Auto);
        PreviewLabs.PlayerPrefs.SetBool("Hard", Hard);
        PreviewLabs.PlayerPrefs.Flush();
        
        ConfigMaskPanel.GetComponent<UIFader>().FadeOut(ConfigMaskPanel, 0.5f, 0.0f);//演出用マスクが非表示
        ConfigPanel.GetComponent<UIFader>().FadeOut(ConfigPanel, 0.5f, 0.0f);//コンフィグ画面が非表示



        // Positions are read at each close, so every target is relative to where the piece is now.
        // Only four corner coordinates are read: migishita reuses migiue's x, hidariue reuses
        // migiue's y, and hidarishita uses hidariue's x with migishita's y.
        float migiuex = migiue.GetComponent<RectTransform>().localPosition.x;
        float hidariuex = hidariue.GetComponent<RectTransform>().localPosition.x;
        float migiuey = migiue.GetComponent<RectTransform>().localPosition.y;
        float migishitay = migishita.GetComponent<RectTransform>().localPosition.y;

        float Leftx = LeftButton.GetComponent<RectTransform>().localPosition.x;
        float Rightx = RightButton.GetComponent<RectTransform>().localPosition.x;
        float Lefty = LeftButton.GetComponent<RectTransform>().localPosition.y;

        // Upper pieces move down by moveLength and lower pieces move up; migiue and migishita move
        // left, hidariue and hidarishita right. With migiue at (300, 200) and moveLength 100, it
        // ends at (200, 100) after configFadeTime seconds.
        iTween.MoveTo(migiue, iTween.Hash("x", migiuex - moveLength, "y", migiuey - moveLength, "time", configFadeTime, "easeType", iTween.EaseType.easeInQuint, "isLocal", true));
        iTween.MoveTo(migishita, iTween.Hash("x", migiuex - moveLength, "y", migishitay + moveLength, "time", configFadeTime, "easeType", iTween.EaseType.easeInQuint, "isLocal", true));
        iTween.MoveTo(hidariue, iTween.Hash("x", hidariuex + moveLength, "y", migiuey - moveLength, "time", configFadeTime, "easeType", iTween.EaseType.easeInQuint, "isLocal", true));
        iTween.MoveTo(hidarishita, iTween.Hash("x", hidariuex + moveLength, "y", migishitay + moveLength, "time", configFadeTime, "easeType", iTween.EaseType.easeInQuint, "isLocal", true));

        // The side buttons close in by moveLength from each side, and both end at LeftButton's y.
        iTween.MoveTo(LeftButton, iTween.Hash("x", Leftx + moveLength, "y", Lefty, "time", configFadeTime, "easeType", iTween.EaseType.easeInQuint, "isLocal", true));
        iTween.MoveTo(RightButton, iTween.Hash("x", Rightx - moveLength, "y", Lefty, "time", configFadeTime, "easeType", iTween.EaseType.easeInQuint, "isLocal", true));

        

        // Both calls run configFadeTime + 0.1 = 0.6 seconds from now, after the 0.5-second tweens.
        // The false and true arguments are fixed at this call.
        StartCoroutine(this.DelayMethod(this.configFadeTime + 0.1f, this.MaskPanel.SetActive, false));
        StartCoroutine(this.DelayMethod(this.configFadeTime + 0.1f, SelectMusic.setIsFlickOK, true));
    }

    /// <summary>
    /// The value parameter is ignored because isOn already holds the new state. Storage waits for
    /// the return button.
    /// </summary>
    void AutoToggleOnClick(bool value)
    {
        if(AutoToggle.isOn)
        {
            Auto = true;
        }
        else
        {
            Auto = false;
        }
    }

    void HardToggleOnClick(bool value)
    {
        if (HardToggle.isOn)
        {
            Hard = true;
        }
        else
        {
            Hard = false;
        }
    }
}
