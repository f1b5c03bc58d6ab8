/*
 * Builds and runs the single-player result screen from static results left by the play scene.
 * Awake scales the layout and prepares the gauge. Start caches the UI, writes the numbers and
 * rank, awards points and saves the high score, full-combo and clear flags, play count and online
 * ranking. The visuals then run as one chain of iTween callbacks: fade-in, gauge sweep, clear
 * badge and rank, then the buttons, which stay disabled until the chain ends. The callbacks are
 * named by string, so renaming any of those methods breaks the chain without a compile error.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using NCMB;
using System;
using PreviewLabs;

/* リザルト画面のクラス */
public class ResultManager : MonoBehaviour
{
	/// <summary>
	/// Final score of the last play. displayResult, calcAndSavePoint and saveResult truncate it to
	/// int, and saveResult also overwrites it with 1000000 once it reaches 999999.
	/// </summary>
	public static double score = 0;
	private GameObject fadePanel;
	private GameObject gageMeter;
	public Sprite gageImage;
	public Sprite gageHardImage;
	public Sprite failureResImage;
	public Sprite clearResImage;
	public Sprite fullComboResImage;
	public Sprite perfectResImage;
	private Image fullComboImage;
	private Image clearImage;
	private Text musicNameText;
	private Text musicLevelText;
	private Text scoreText;
	private Text highScoreText;
	private Text maxComboText;
	private Text fullcomboText;
	private Text amazingText;
	private Text rightText;
	private Text safeText;
	private Text missText;
	private Text percentText;
	private Text rankText;
	private Text keyValueText;
	private Text keyDiffText;

	public static int combo = 0;//処理中comboを司る変数
	public static int maxNowCombo = 0; //現在のコンボ数
	public static bool isFullCombo = false;//フルコンボ判定

	/// <summary>
	/// Judgement tallies that displayResult prints as they are.
	/// </summary>
	public static int amazingCount = 0;
	public static int rightCount = 0;
	public static int safeCount = 0;
	public static int missCount = 0;

	//2PのResult判定用

	//スコア
	public static double player1Score = 0;
	public static double player2Score = 0;

	//コンボ
	public static int player1Combo = 0;
	public static int player2Combo = 0;

	//MaxNowCombo
	public static int player1MaxNowCombo = 0;
	public static int player2MaxNowCombo = 0;

	//IsFullCombo
	public static bool player1IsFullCombo = false;
	public static bool player2IsFullCombo = false;

	//判定数
	//Player1
	//Amazing
	public static int player1AmazingCount = 0;
	//Right
	public static int player1RightCount = 0;
	//Safe
	public static int player1SafeCount = 0;
	//Miss
	public static int player1MissCount = 0;

	//Player2
	//Amazing
	public static int player2AmazingCount = 0;
	//Right
	public static int player2RightCount = 0;
	//Safe
	public static int player2SafeCount = 0;
	//Miss
	public static int player2MissCount = 0;

	private bool waitOk = false;



	/* BGM管理用クラスのインスタンス(CRIWARE)  */
	CriAtomSource atomSourceBGM;

	/// <summary>
	/// setAspect runs here, before Start, so the buttons are repositioned before anything else
	/// looks them up.
	/// </summary>
	void Awake()
	{
		Application.targetFrameRate = 60;
		setAspect();
		/* hardモードならゲージメーターを見失敗用に差し替える */
		if (GameInitializer.isHardMode)
		{
			// Hard mode swaps in the other gauge sprite and sets the rotation to 360 degrees, the
			// full end of the dial, because moveGageHard sweeps down from 100.
			GameObject.Find("GageMeter").GetComponent<Image>().sprite = gageHardImage;
			GameObject.Find("GageMeter").GetComponent<RectTransform>().rotation = Quaternion.Euler(0, 0, 360);
		}
	}

	/* Use this for initialization */
	void Start()
	{
		/* 各Textコンポーネントを変数に格納 */
		musicNameText = GameObject.Find("MusicName").GetComponent<Text>();
		musicLevelText = GameObject.Find("MusicLevel").GetComponent<Text>();
		scoreText = GameObject.Find("Score").GetComponent<Text>();
		highScoreText = GameObject.Find("HighScore").GetComponent<Text>();
		maxComboText = GameObject.Find("MaxCombo").GetComponent<Text>();
		fullComboImage = GameObject.Find("FullCombo").GetComponent<Image>();
		amazingText = GameObject.Find("Amazing").GetComponent<Text>();
		rightText = GameObject.Find("Right").GetComponent<Text>();
		safeText = GameObject.Find("Safe").GetComponent<Text>();
		missText = GameObject.Find("Miss").GetComponent<Text>();
		percentText = GameObject.Find("Percent").GetComponent<Text>();
		clearImage = GameObject.Find("Clear").GetComponent<Image>();
		// The clear badge and rank stay hidden until waitClear reveals them after the gauge sweep.
		clearImage.enabled = false;
		rankText = GameObject.Find("Rank").GetComponent<Text>();
		fadePanel = GameObject.Find("FadePanel");
		gageMeter = GameObject.Find("GageMeter");
		keyValueText = GameObject.Find("KeyValue").GetComponent<Text>();
		keyDiffText = GameObject.Find("KeyDiff").GetComponent<Text>();

		/* 選んだ曲のジャケット画像を表示 */
		string j_name = checkJacketName(GameInitializer.musicName);
		Sprite jacketImage = Resources.Load<Sprite>("Jackets/" + j_name);
		GameObject.Find("Jacket").GetComponent<Image>().sprite = jacketImage;

		// The buttons stay unclickable until enableButton, the last step of the animation chain.
		GameObject.Find("Back").GetComponent<Button>().enabled = false;
		GameObject.Find("Retry").GetComponent<Button>().enabled = false;
		GameObject.Find("TwitterShare").GetComponent<Button>().enabled = false;
		rankText.enabled = false;

		// Only fadeOut and moveResultValue start animations, and everything else is synchronous.
		// displayResult runs before saveResult caps the score, and it applies the same cap itself.
		// calcAndSavePoint also runs before the cap, which does not change any of its thresholds.
		playBGM();
		fadeOut();
		moveResultValue();
		displayResult();
		displayMusicData();
		calcAndSavePoint();
		saveResult();

	}

	/* BGM再生制御 */
	private void playBGM()
	{
		// The source is added to this object at runtime, and the cue sheet is set before Play,
		// which looks up the cue by name in that sheet.
		atomSourceBGM = gameObject.AddComponent<CriAtomSource>();

		atomSourceBGM.cueSheet = "CueSheet_2";

		// Androidプラットフォームの場合、絶対に下記設定をして下さい。
		atomSourceBGM.androidUseLowLatencyVoicePool = true;

		atomSourceBGM.loop = true;	// before Play, which takes the loop flag as it starts
		atomSourceBGM.Play("ResultBGM");
	}

	private void displayMusicData()
	{
		string pure_m_name = convertLongName(GameInitializer.pureMusicname);
		musicNameText.text = pure_m_name;

		string hardMode;
		if (GameInitializer.isHardMode)
			hardMode = " EX";
		else
			hardMode = string.Empty;

		// A HARD chart with level value 12 in hard mode reads "HARD  Lv.12 EX".
		musicLevelText.text = GameInitializer.musicLevel.ToUpper() + "  Lv." + GameInitializer.musicLevelValue + hardMode;

		// The match ignores case, and any other level name keeps the text's existing colour.
		if (GameInitializer.musicLevel.ToUpper() == "HARD")
		{
			Debug.Log("OK");
			musicLevelText.color = new Color(1.0f, 0.2509804f, 0.3803922f, 1.0f);
		}
		else if (GameInitializer.musicLevel.ToUpper() == "NORMAL")
		{
			musicLevelText.color = new Color(0.9411765f, 0.6745098f, 0.0f, 1.0f);
		}
		else if (GameInitializer.musicLevel.ToUpper() == "EASY")
		{
			musicLevelText.color = new Color(0.0f, 0.7098039f, 0.4745098f, 1.0f);
		}
	}

	/* リザルトを表示 */
	private void displayResult()
	{
		/* Scoreは、もし満点を取った場合は、100万ピッタリに補正して表示 */
		int scoreInt = (int)score;
		// A score of 999999 or more is shown as 1000000, so a near-perfect total prints as the
		// round maximum.
		if (scoreInt >= 999999)
			scoreText.text = "1000000";
		else
			scoreText.text = scoreInt.ToString();

		// The rank uses the truncated score: 965000 gets S, and 699999 gets D.
		if (scoreInt >= 990000)
			rankText.text = "SSS";
		else if (scoreInt >= 970000)
			rankText.text = "SS";
		else if (scoreInt >= 950000)
			rankText.text = "S";
		else if (scoreInt >= 900000)
			rankText.text = "A";
		else if (scoreInt >= 800000)
			rankText.text = "B";
		else if (scoreInt >= 700000)
			rankText.text = "C";
		else
			rankText.text = "D";

		maxComboText.text = maxNowCombo.ToString();
		amazingText.text = amazingCount.ToString();
		rightText.text = rightCount.ToString();
		safeText.text = safeCount.ToString();
		missText.text = missCount.ToString();

	}

	private void animateGage()
	{
		// Both sweeps last one second and end in endAnimateGage. Normal mode fills up from 0, and
		// hard mode drains down from 100 to the final gauge percent.
		if (GameInitializer.isHardMode)
			iTween.ValueTo(gameObject, iTween.Hash("from", 100.0f, "to", StatusUIManager.nowGagePercent, "time", 1.0f, "onupdate", "moveGageHard", "oncomplete", "endAnimateGage", "EaseType", iTween.EaseType.easeOutQuad));
		else
			iTween.ValueTo(gameObject, iTween.Hash("from", 0.0f, "to", StatusUIManager.nowGagePercent, "time", 1.0f, "onupdate", "moveGage", "oncomplete", "endAnimateGage", "EaseType", iTween.EaseType.easeOutQuad));
	}

	private void moveGage(float percent)
	{
		int percentInt = (int)percent;
		percentText.text = percentInt.ToString();
		// The dial maps 0 to 100 percent onto 180 to 360 degrees, a half turn. For example, 50
		// percent gives 1.8 × 50 + 180 = 270 degrees.
		float rotVal = 1.8f * percent + 180.0f;
		gageMeter.GetComponent<RectTransform>().rotation = Quaternion.Euler(0, 0, rotVal);

		// The sprite is replaced once the sweep passes the 70 percent clear line, and it is never
		// swapped back during the same sweep.
		if (percent >= 70.0f)
			gageMeter.GetComponent<Image>().sprite = gageImage;
	}

	private void moveGageHard(float percent)
	{
		int percentInt = (int)percent;
		percentText.text = percentInt.ToString();
		float rotVal = 1.8f * percent + 180.0f;
		gageMeter.GetComponent<RectTransform>().rotation = Quaternion.Euler(0, 0, rotVal);

	}
	private void endAnimateGage()
	{
		// Starts the 0.5 second pause before the outcome badge appears.
		StartCoroutine(waitClear());
	}

	IEnumerator waitClear()
	{
		yield return new WaitForSeconds(0.5f);
		percentText.enabled = false;
		clearImage.enabled = true;
		rankText.enabled = true;
		if (GameInitializer.isHardMode)
		{
			// In hard mode, a full gauge with a full combo gives the perfect badge, any gauge
			// above zero counts as a clear, and zero is a failure. Each badge sets its own rect
			// size.
			if (StatusUIManager.nowGagePercent == 100 && isFullCombo)
			{
				GameObject.Find("Clear").GetComponent<RectTransform>().sizeDelta = new Vector2(200, 50);
				clearImage.sprite = perfectResImage; 
			}
			else if (StatusUIManager.nowGagePercent > 0)
			{
				GameObject.Find("Clear").GetComponent<RectTransform>().sizeDelta = new Vector2(190, 55);
				clearImage.sprite = clearResImage;
			}
			else
			{
				GameObject.Find("Clear").GetComponent<RectTransform>().sizeDelta = new Vector2(200, 50);
				clearImage.sprite = failureResImage;
			}
		}
		else
		{
			// In normal mode, the checks run from the strongest result down: perfect (100 percent
			// with a full combo), full combo (at least 70 percent), clear (at least 70 percent),
			// otherwise failure.
			if (StatusUIManager.nowGagePercent == 100 && isFullCombo)
			{
				GameObject.Find("Clear").GetComponent<RectTransform>().sizeDelta = new Vector2(200, 50);
				clearImage.sprite = perfectResImage; 
			}
			else if (StatusUIManager.nowGagePercent >= 70 && isFullCombo)
			{
				GameObject.Find("Clear").GetComponent<RectTransform>().sizeDelta = new Vector2(230, 40);
				clearImage.sprite = fullComboResImage;
			}
			else if (StatusUIManager.nowGagePercent >= 70)
			{
				GameObject.Find("Clear").GetComponent<RectTransform>().sizeDelta = new Vector2(190, 55);
				clearImage.sprite = clearResImage;
			}
			else
			{
				GameObject.Find("Clear").GetComponent<RectTransform>().sizeDelta = new Vector2(200, 50);
				clearImage.sprite = failureResImage;
			}
		}
		// Fades in the badge, the rank and, after a full combo, the full-combo image over 0.5
		// seconds, then moves on to the buttons.
		iTween.ValueTo(this.gameObject, iTween.Hash("from", 0.0f, "to", 1.0f, "time", 0.5f, "onupdate", "fadeResult", "oncomplete", "fadeEndResult"));
	}

	private void fadeEndResult()
	{
		// Button fade-in takes 0.75 seconds and finishes by enabling the buttons.
		iTween.ValueTo(gameObject, iTween.Hash("from", 0.0f, "to", 1.0f, "time", 0.75f, "onupdate", "fadeButton", "oncomplete", "enableButton"));
	}

	private void fadeResult(float alpha)
	{
		clearImage.color = new Color(255f, 255f, 255f, alpha);
		if (isFullCombo)
			fullComboImage.color = new Color(255f, 255f, 255f, alpha);
		rankText.color = new Color(0, 0, 0, alpha);
	}

	private void fadeButton(float alpha)
	{
		GameObject.Find("Back").GetComponent<Image>().color = new Color(255f, 255f, 255f, alpha);
		GameObject.Find("Retry").GetComponent<Image>().color = new Color(255f, 255f, 255f, alpha);
		// Outside auto-play and debug auto-delete, the share button image fades in like the
		// others. In those modes it keeps its colour, although enableButton still enables it.
		if(!DebugManager.isAutoDelete && !DebugManager.configAuto)
		GameObject.Find("TwitterShare").GetComponent<Image>().color = new Color(255f, 255f, 255f, alpha);
	}

	private void enableButton()
	{
		// The final step of the chain: only now do the result screen's buttons react.
		GameObject.Find("Back").GetComponent<Button>().enabled = true;
		GameObject.Find("Retry").GetComponent<Button>().enabled = true;
		GameObject.Find("TwitterShare").GetComponent<Button>().enabled = true;
	}

	private void fadeOut()
	{
		// The black panel fades from opaque to clear over one second, and only then does the gauge
		// start.
		iTween.ValueTo(gameObject, iTween.Hash("from", 1f, "to", 0f, "time", 1f, "onupdate", "setValue", "oncomplete", "endFadeOut"));
	}

	private void endFadeOut()
	{
		// Moving the panel to the first sibling makes it draw behind the rest of the UI before the
		// gauge animation begins.
		fadePanel.transform.SetSiblingIndex(0);
		animateGage();
	}

	private void setValue(float alpha)
	{
		fadePanel.GetComponent<Image>().color = new Color(0f, 0f, 0f, alpha);
	}

	private void moveResultValue()
	{
		// The seven value rows slide in one after another in this order, from max combo down to
		// high score.
		GameObject[] valueObj = new GameObject[7];
		valueObj[0] = GameObject.Find("MaxCombo");
		valueObj[1] = GameObject.Find("Amazing");
		valueObj[2] = GameObject.Find("Right");
		valueObj[3] = GameObject.Find("Safe");
		valueObj[4] = GameObject.Find("Miss");
		valueObj[5] = GameObject.Find("Score");
		valueObj[6] = GameObject.Find("HighScore");

		for (int i = 0; i < 7; i++)
		{
			moveAction(valueObj[i], i);
		}

		rotateMidToLeft();
	}

	private void moveAction(GameObject obj, int order)
	{

		float dis_x = 20;
		float delay = 0.2f;

		// Each object starts at x = 20 and moves to its placed position over 0.8 seconds. Starts
		// are staggered by 0.2 seconds per index, so the high-score row (index 6) starts at 1.2
		// seconds.
		iTween.MoveFrom(obj, iTween.Hash("x", dis_x, "time", 0.8f, "delay", order * delay));
	}

	private void rotateKeyValue(float value) // ValueTo sends floats
	{
		GameObject value_back = GameObject.Find("KeyValue");
		value_back.GetComponent<RectTransform>().rotation = Quaternion.Euler(0, 0, value);
	}

	private void rotateMidToLeft()
	{
		// The point display wobbles 0 → −10 → 10 → 0 degrees, 0.4 seconds per leg, about 1.2
		// seconds in all.
		iTween.ValueTo(gameObject, iTween.Hash("from", 0f, "to", -10f, "time", 0.4f, "onupdate", "rotateKeyValue", "oncomplete", "rotateLeftToRight"));
	}
	private void rotateLeftToRight()
	{
		iTween.ValueTo(gameObject, iTween.Hash("from", -10f, "to", 10f, "time", 0.4f, "onupdate", "rotateKeyValue", "oncomplete", "rotateRightToMid"));
	}
	private void rotateRightToMid()
	{
		iTween.ValueTo(gameObject, iTween.Hash("from", 10f, "to", 0f, "time", 0.4f, "onupdate", "rotateKeyValue"));
	}

	/* ハイスコアの保存 */
	private void saveResult()
	{
		MusicData music = SingletonMonoBehaviour<MusicDataManager>.Instance.selected;
		int level = SelectMusic.level;//とりあえずイージーならlevel = 0
		// This cap overwrites the static score, so every later reader gets 1000000.
		if (score >= 999999d)
		{
			score = 1000000d;
		}
		// The difference shown against the stored best. A capped score of 1000000 against a best
		// of 990000 shows "+ 10000".
		int scoreDis = Math.Abs((int)score - (int)music.getHighScore(level));

		if (!DebugManager.isAutoDelete && !DebugManager.configAuto)
		{

			if ((int)score > music.getHighScore(level)) // compared as saved, (int)
			{
				saveScoreRanking(GameInitializer.pureMusicname, GameInitializer.level, PreviewLabs.PlayerPrefs.GetString("playerName"), (int)score);//スコアランキングに保存

				music.setHighScore((int)score, level);
				highScoreText.text = "+ " + scoreDis.ToString();
			}
			else if (score < music.getHighScore(level))
			{
				// When this play is below the stored best, the stored best is posted to the
				// ranking instead of this score.
				saveScoreRanking(GameInitializer.pureMusicname, GameInitializer.level, PreviewLabs.PlayerPrefs.GetString("playerName"), (int)music.getHighScore(level));//自己最高点よりも低得点の場合現在の自己最高点を保存
				highScoreText.text = "- " + scoreDis.ToString();
			}
			else if ((int)score == music.getHighScore(level)) // (int) too, so a tie with a fraction still posts
			{
				saveScoreRanking(GameInitializer.pureMusicname, GameInitializer.level, PreviewLabs.PlayerPrefs.GetString("playerName"), (int)score);
				highScoreText.text = string.Empty;
			}
			else
			{
				highScoreText.text = string.Empty;
			}

			// The full-combo flag is only ever set here, never cleared, and only when this play
			// was a full combo.
			if (music.getIsFullCombo(level) == false && isFullCombo)
			{
				music.setIsFullCombo(level);
			}
			// The clear flags use the same thresholds as the badges in waitClear: above zero in
			// hard mode, at least 70 percent otherwise.
			if (GameInitializer.isHardMode)
			{
				if (music.getIsHardClear(level) == false && StatusUIManager.nowGagePercent > 0)
					music.setIsHardClear(level);
			}
			else
			{
				if (music.getIsClear(level) == false && StatusUIManager.nowGagePercent >= 70)
					music.setIsClear(level);
			}

			// The play count, like every save in this block, is skipped during auto-play or debug
			// auto-delete. Only the Flush below still runs.
			music.addPlayCount(level);

		}

		PreviewLabs.PlayerPrefs.Flush();
	}


	private void calcAndSavePoint()
	{
		MyPoint val = new MyPoint();

		int scoreInt = (int)score;
		int p = 0;
		// Hard mode awards points only when the gauge is above zero. Normal mode always gives a
		// base 10, plus 10 for a clear. Either way, a clear adds a bonus for the chart level.
		if (GameInitializer.isHardMode)
		{
			if (StatusUIManager.nowGagePercent > 0)
			{
				p += 25;
				if (GameInitializer.musicLevel.ToUpper() == "HARD")
				{
					p += 15;
				}
				else if (GameInitializer.musicLevel.ToUpper() == "NORMAL")
				{
					p += 10;
				}
				else if (GameInitializer.musicLevel.ToUpper() == "EASY")
				{
					p += 5;
				}
			}
		}
		else
		{
			p += 10;
			if (StatusUIManager.nowGagePercent >= 70)
			{
				p += 10;
				if (GameInitializer.musicLevel.ToUpper() == "HARD")
				{
					p += 15;
				}
				else if (GameInitializer.musicLevel.ToUpper() == "NORMAL")
				{
					p += 10;
				}
				else if (GameInitializer.musicLevel.ToUpper() == "EASY")
				{
					p += 5;
				}

			}
		}
		// Points for the full combo and the score tier are added in both modes. For example,
		// normal mode with an 80 percent gauge on HARD, a full combo and 975000 gives 10 + 10 + 15
		// + 15 + 15 = 65.
		if (isFullCombo)
		{
			p += 15;
		}
		if (scoreInt >= 990000)
		{
			p += 25;
		}
		else if (scoreInt >= 970000)
		{
			p += 15;
		}
		else if (scoreInt >= 950000)
		{
			p += 10;
		}
		else if (scoreInt >= 900000)
		{
			p += 5;
		}

		// During auto-play or debug auto-delete, no points are stored and the gain text is left as
		// it is.
		if (!DebugManager.isAutoDelete && !DebugManager.configAuto)
		{
			val.setMyPoint(p);
			if (p != 0)
				keyDiffText.text = "+" + p.ToString();
			else
				keyDiffText.text = string.Empty;
		}

		// Shows the stored total read back from MyPoint after any update, not just this play's
		// gain.
		keyValueText.text = val.getMyPoint().ToString();

		PreviewLabs.PlayerPrefs.Flush();
	}

	/* スコアの点を保存(NCMB) */
	private void saveScoreRanking(string musicName, string level, string playerName, int score)
	{
		// This new record is only used when the query finds no existing entry.
		NCMBObject cloudObj = new NCMBObject("ScoreRanking");
		level = convertLevel(level);

		NCMBQuery<NCMBObject> query = new NCMBQuery<NCMBObject>("ScoreRanking");
		query.WhereEqualTo("musicname", musicName);
		query.WhereEqualTo("level", level);
		query.WhereEqualTo("playername", playerName);

		// 検索を行う
		query.FindAsync((List<NCMBObject> objList, NCMBException e) =>
		{
			// If the query fails, nothing is written and no error is raised.
			if (e == null)
			{
				// The first save for this song, level and player creates a new row with all four
				// fields.
				if (objList.Count == 0)//もし、保存データがなかったら
				{
					cloudObj["musicname"] = musicName;
					cloudObj["level"] = level;
					cloudObj["playername"] = playerName;
					cloudObj["score"] = score;
					cloudObj.SaveAsync();
				}
				else//もし、保存データがもう既に存在していたら
				{
					// Only the first matching row is compared, and it is updated only when the new
					// score is strictly higher.
					int savedScore = System.Convert.ToInt32(objList[0]["score"]);
					if (score > savedScore)
					{
						objList[0]["score"] = score;
						objList[0].SaveAsync();
					}
				}
			}
		});
	}

	private string convertLevel(string level)
	{
		// Turns a numeric level string into the name stored online: "1" becomes "Normal", and
		// anything unrecognised becomes "None".
		switch (level)
		{
			case "0":
				return "Easy";
			case "1":
				return "Normal";
			case "2":
				return "Hard";
			default:
				return "None";
		}
	}

	
	void setAspect()
	{

		float aspect = 9.0f / 16.0f;
		// This is height over width, compared with 9/16. A 1080×1920 screen gives 1.78, so the
		// ratio is 0.5625 / 1.78 ≈ 0.32. A 1920×1080 screen gives exactly 1, so nothing moves.
		float screenAspect = (float)Screen.height / Screen.width;
		float sRatio;
		if (aspect > screenAspect)
		{
			sRatio = screenAspect / aspect;
		}
		else
		{
			sRatio = aspect / screenAspect;
		}
		if (SystemInfo.deviceModel.Contains("iPad"))
		{
			sRatio = 0.9f;
		}
		// Any screen more than 5 percent away from 16:9, and every iPad, has the three buttons' x
		// positions scaled by 0.94, pulling them in toward x = 0.
		if (sRatio <= 0.95f)
		{
			sRatio = 0.94f;
			Vector3 state_pos = GameObject.Find("Back").transform.position;
			GameObject.Find("Back").transform.position = new Vector3(state_pos.x * sRatio, state_pos.y, state_pos.z);
			state_pos = GameObject.Find("Retry").transform.position;
			GameObject.Find("Retry").transform.position = new Vector3(state_pos.x * sRatio, state_pos.y, state_pos.z);
			state_pos = GameObject.Find("TwitterShare").transform.position;
			GameObject.Find("TwitterShare").transform.position = new Vector3(state_pos.x * sRatio, state_pos.y, state_pos.z);

		}
	}
	 
	string convertLongName(string s)
	{
		switch (s)
		{
			// Only this one title is shortened with an ellipsis for display, and all other names
			// pass through unchanged.
			case "Candy Struggle!! (Chiptune-ish ver)":
				return "Candy Struggle!! (Chiptune-ish...";
			default:
				return s;


		}
	}

	/* 特殊文字表示関連のバグ修正 */
	string checkJacketName(string s)
	{
		switch(s)
		{
			// Each listed title is mapped to an ASCII resource name under Jackets. Any other title
			// is loaded under its own name.
			case "ペール・ターコイズ(in8bit)":
				return "Paleturquoise(in8bit)";
			case "春風のなかで":
				return "harukazenonakade";
			case "0_20k'sろりーたすぴーど":
				return "LolitaSpeed";
			case "限界言語で優勝せえへん？":
				return "genkaigengo";
			case "ディラックの底で":
				return "Dirac_no_sokode";
			default:
				return s;
		}
	}
}
