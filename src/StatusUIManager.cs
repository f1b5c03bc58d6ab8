/*
 * Drives the in-game HUD each frame from counters that other classes write into static fields of
 * ResultManager, GameInitializer and this class, updating score, combo, judgement, song info, hit
 * sounds and a percentage gauge. Update runs initValue first, then either the single-player or the
 * two-player display set depending on GameInitializer.pairPlay, then the hit sounds, then the Easy
 * or Hard gauge. New events are found by comparing each shared counter with a private copy kept
 * from the last frame it was handled, so several increments within one frame count as one. Start
 * must run first because it caches every UI component by GameObject name.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class StatusUIManager : MonoBehaviour {

	private Text scoreText; //スコアのText
	private Text comboText; //コンボ数のText
	private Text judgeText; //PCで対戦用のJudge表示用
	private Text musicNameText; //曲名のText
	private Text musicLevelText; //曲の難易度と難易度レベルのText
	private Text percentText; //HardゲージのText
	private Image scoreImage; //ゲージのメーター部分

	private Image judgeImage; //Judge表示用

	public Sprite scoreGage2; //通常じゃないゲージ
	public Sprite scoreGage3; //スマートホン用ゲージ
	public Sprite scoreGageHard; //Hardモード用ゲージ
	public Sprite perfectImage; //PerfectのSpriteImage
	public Sprite greatImage; //GreatのSpriteImage
	public Sprite goodImage; //GoodのSpriteImage
	public Sprite missImage; //MissのSpriteImage

	public GameObject fullComboAnime; //フルコンボアニメ
	public GameObject failureAnime; //失敗のアニメ
	/// <summary>
	/// Degrees of rotation per gauge percent: the meter turns 1.8 × percent beyond its 180-degree
	/// start, so 100 percent adds a half turn and reaches 360.
	/// </summary>
	private float gageRotation = 1.8f; //ゲージの回転

	private double nowScore; //現在のスコア
	private int nowCombo; //現在のコンボ
	private float nowGageRotation; //Easyのゲーム中ゲージの現在の回転

	/// <summary>
	/// Static, so it keeps its value across scene loads, and Start does not reset it; once it is
	/// within 0 to 100, both gauge calculators keep it in that range.
	/// </summary>
	public static int nowGagePercent; //Hardモード用のゲージの現在パーセンテージ
	/// <summary>
	/// Points needed for one percent of gauge; initValue recomputes it every frame from the
	/// single-player maxCombo, even in pair play.
	/// </summary>
	private float gageCalcValue; //Hardモード用のゲージを減らすための計算値
	/// <summary>
	/// Points accumulated from hits; each time it reaches gageCalcValue, that amount is subtracted
	/// and the gauge rises one percent, at most once per frame.
	/// </summary>
	private float gageCalcPoint; //Hardモード用のゲージを減らすための判別用
	private int tmpAmazingCount; //1つ理前のAmazingカウント
	private int tmpRightCount; //1つ理前のRightカウント
	private int tmpSafeCount; //1つ理前のSafeカウント
	private int tmpMissCount; //1つ理前のMissカウント
	private bool isHardMode; //Hardモードかどうか

	/// <summary>
	/// Written elsewhere on each tap; displayJudge maps 0 to 3 to the Miss, Good, Great and Perfect
	/// sprites, and the initial -1 hides the image.
	/// </summary>
	public static int judge = -1; //タップ時のジャッジを計算するのに使う

	private GameObject comboObj; //コンボ数のゲームオブジェクト
	private GameObject judgeObj; //ジャッジのゲームオブジェクト
	private int tmpCombo; //1つ理前のコンボ数
	private int tmpJudgeCount; //1つ理前のジャッジ数
	/// <summary>
	/// Raised elsewhere for each judgement; displayJudge pops the judge image whenever this exceeds
	/// tmpJudgeCount.
	/// </summary>
	public static int judgeCount; //ジャッジをカウントする

	public static int noteType = -1; //ノーツのタイプを計算するのに使う

	private CriAtomSource atomSourceSE; //SE鳴らす用
	public static double noteScore; //ノーツ1つごとのスコアの計算値

	/// <summary>
	/// One guard shared by the full-combo and the failure animation, so once either has been
	/// created in this scene, the other is no longer instantiated.
	/// </summary>
	private bool isAnimeCreated; //アニメを生成したかどうか


	/// <summary>
	/// Each counter is compared with its tmp copy in playDeleteSE; a sound plays only when the
	/// count has risen and the matching OK flag below is true.
	/// </summary>
	public static int singleCount; //シングルの判定ラインに入った回数をカウント
	public static int doubleCount; //ダブルの判定ラインに入った回数をカウント
	public static int swipeCount; //スワイプの判定ラインに入った回数をカウントt
	public static int slideCount; //スライドの判定ラインに入った回数をカウント
	public static int longCount; //ロングの判定ラインに入った回数をカウント

	private int tmpSingleCount; //シングルの判定ラインで1つ理前の値を保存
	private int tmpDoubleCount; //ダブルの判定ラインで1つ理前の値を保存
	private int tmpSwipeCount; //スワイプの判定ラインで1つ理前の値を保存
	private int tmpSlideCount; //スライドの判定ラインで1つ理前の値を保存
	private int tmpLongCount; //ロングの判定ラインで1つ理前の値を保存

	//ここからタッチ可能
	public static bool isSingleOK = false;
	/// <summary>
	/// playDeleteSE clears each of these flags after its sound plays, so one setting of a flag
	/// yields at most one sound.
	/// </summary>
	public static bool isDoubleOK = false;
	public static bool isSwipeOK = false;
	public static bool isSlideOK = false;
	public static bool isLongOK = false;

	Text player1ScoreText; //P1のスコアText
	Text player2ScoreText; //P2のスコアText
	Text player1ComboText; //P1のコンボText
	Text player2ComboText; //P2のコンボText
	Text player1JudgeText; //P1のジャッジText
	Text player2JudgeText; //P2のジャッジText

	double player1NowScore; //P1の現在のスコア
	double player2NowScore; //P2の現在のスコア

	int player1NowCombo; //P1の現在のコンボ数
	int player2NowCombo; //P2の現在のコンボ数

	int player1TmpCombo; //P1の1つ理前のコンボ数
	int player2TmpCombo; //P2の1つ理前のコンボ数

	int player1TmpJudgeCount; //P1の1つ理前のジャッジ数
	int player2TmpJudgeCount; //P2の1つ理前のジャッジ数

	public static int player1JudgeCount; //P1のジャッジ数をカウントする
	public static int player2JudgeCount; //P2のジャッジ数をカウントする

	/// <summary>
	/// Uses the same 0 to 3 scale as judge but is shown as text in displayPairJudge: 0 Miss, 1
	/// Safe, 2 Right, 3 Amazing; other values blank the text.
	/// </summary>
	public static int player1Judge = -1; //P1のタップ時のジャッジを計算するのに使う
	public static int player2Judge = -1; //P2のタップ時のジャッジを計算するのに使う

	/// <summary>
	/// Chooses the hit sound in playP1DeleteSE; types 0, 1, 3, 5, 6 and 7 have a sound, and any
	/// other type plays nothing.
	/// </summary>
	public static int player1NoteType = -1; //P1のノーツのタイプを計算するのに使う
	public static int player2NoteType = -1; //P2のノーツのタイプを計算するのに使う

	public static double player1NoteScore; //P1のノーツ1つごとのスコアの計算値
	public static double player2NoteScore; //P2のノーツ1つごとのスコアの計算値

	private GameObject player1ComboObj; //P1のコンボ数のゲームオブジェクト
	private GameObject player2ComboObj; //P2のコンボ数のゲームオブジェクト
	private GameObject player1JudgeObj; //P1のジャッジのゲームオブジェクト
	private GameObject player2JudgeObj; //P2のジャッジのゲームオブジェクト
	//ここまで


	//最初の処理
	void Start () {

		// The Combo and Judge objects are kept both as GameObjects for iTween scaling and as
		// components for their content.
		comboObj = GameObject.Find("Combo");
		judgeObj = GameObject.Find("Judge");

		// Every lookup is by scene object name, so if any of these objects is missing,
		// GameObject.Find returns null and the GetComponent call throws, stopping Start.
		scoreText = GameObject.Find("Score").GetComponent<Text>();
		comboText = GameObject.Find("Combo").GetComponent<Text>();
		musicNameText = GameObject.Find("MusicName").GetComponent<Text>();
		musicLevelText = GameObject.Find("MusicLevel").GetComponent<Text>();
		percentText = GameObject.Find("Percent").GetComponent<Text>();

		scoreImage = GameObject.Find("GageMeter").GetComponent<Image>();
		judgeImage = GameObject.Find("Judge").GetComponent<Image>();

		player1ComboObj = GameObject.Find("P1Combo");
		player2ComboObj = GameObject.Find("P2Combo");
		player1JudgeObj = GameObject.Find("P1Judge");
		player2JudgeObj = GameObject.Find("P2Judge");

		player1ScoreText = GameObject.Find("P1Score").GetComponent<Text>();
		player2ScoreText = GameObject.Find("P2Score").GetComponent<Text>();
		player1ComboText = GameObject.Find("P1Combo").GetComponent<Text>();
		player2ComboText = GameObject.Find("P2Combo").GetComponent<Text>();
		player1JudgeText = GameObject.Find("P1Judge").GetComponent<Text>();
		player2JudgeText = GameObject.Find("P2Judge").GetComponent<Text>();

		// The play's mode as GameInitializer set it (Config.Hard, or debugHardMode on the debug path).
		isHardMode = GameInitializer.isHardMode;

		// Hard mode sets the meter sprite once here; gageControllerHard never changes it, while
		// the Easy gageController replaces it every frame.
		if(isHardMode){
			scoreImage.sprite = scoreGageHard;
		}

		// 180 degrees is the gauge's empty position, matching gageRotation × 0 + 180.
		nowGageRotation = 180;
		isAnimeCreated = false;

		//SE
		atomSourceSE = gameObject.AddComponent<CriAtomSource>();
		// The sound source is added at runtime and plays cues from this cue sheet; the volume
		// divides the config value by 10, so a setting of 7 gives 0.7.
		atomSourceSE.cueSheet = "CueSheet_0";
		atomSourceSE.androidUseLowLatencyVoicePool = true;
		atomSourceSE.volume = Config.SeVolume / 10f;

		percentText.enabled = false;
	}


	//毎段階の処理
	void Update () {
		// Runs every frame, so the per-note scores, the hidden texts and gageCalcValue are
		// reapplied each frame instead of only once.
		initValue(); //初期化処理

		//表示用のスコアとコンボとジャッジの計算処理


		if(GameInitializer.pairPlay == false){
			displayScore();
			displayCombo();
			displayJudge();
			// Runs after displayCombo, so the full-combo check there sees maxNowCombo from the
			// previous frame and fires one frame after the last note.
			calcMaxCombo(); //1Pの最大コンボ計算処理
		}else{
			displayPairScore();
			displayPairCombo();
			displayPairJudge();
			calcPairMaxCombo(); //2Pの最大コンボ計算処理
		}

		displayMusicData(); //曲名と曲の難易度と難易度レベルの表示処理
		playDeleteSE(); //効果音処理

		// Each controller draws before its calculator updates nowGagePercent, so the gauge on
		// screen lags the calculation by one frame.
		if(isHardMode == true){
			gageControllerHard(); //Hardモード用ゲームのゲージ処理
			gageCalculatorHard(); //Hardモード用ゲージ計算処理
		}else{
			gageController(); //Easyクリアのゲージ処理
			gageCalculator(); //Easyクリアのゲージ計算処理
		}
	}

	void initValue(){

		// Single play hides every P1/P2 text, while pair play hides the single score, combo,
		// percent and meter and gives each player a per-note score from their own note count; for
		// example, 400 notes give 1000000 / 400 = 2500.
		if(GameInitializer.pairPlay == false){
			//ノーツ1つのスコアを計算
			noteScore = 1000000d / GameInitializer.maxCombo;

			player1ScoreText.enabled = false;
			player2ScoreText.enabled = false;
			player1ComboText.enabled = false;
			player2ComboText.enabled = false;
			player1JudgeText.enabled = false;
			player2JudgeText.enabled = false;

		}else{
			//ノーツ1つのスコアを計算
			player1NoteScore = 1000000d / GameInitializer.player1MaxCombo;
			player2NoteScore = 1000000d / GameInitializer.player2MaxCombo;

			scoreText.enabled = false;
			comboText.enabled = false;
			percentText.enabled = false;
			scoreImage.enabled = false;

		}

		// Points per gauge percent are maxCombo / 200 rounded to one decimal; for example, 500
		// notes give 2.5, so three Easy Amazing hits add 3.0, raise the gauge one percent and
		// leave 0.5.
		gageCalcValue = (float)System.Math.Round((GameInitializer.maxCombo / 200f), 1, System.MidpointRounding.AwayFromZero);
	}


	//スコア表示メソッド
	void displayScore(){

		// The score is truncated to a whole number and zero-padded to seven digits by range, so
		// 4321 shows as 0004321. Values from 999999 upward show 1000000, and negative values match
		// no branch and leave the text unchanged.
		nowScore = (int)ResultManager.score;

		if(nowScore == 0)
			scoreText.text = "0000000";
		if(nowScore >= 1 && nowScore < 10)
			scoreText.text = "000000" + nowScore.ToString();
		if(nowScore >= 10 && nowScore < 100)
			scoreText.text = "00000" + nowScore.ToString();
		if(nowScore >= 100 && nowScore < 1000)
			scoreText.text = "0000" + nowScore.ToString();
		if(nowScore >= 1000 && nowScore < 10000)
			scoreText.text = "000" + nowScore.ToString();
		if(nowScore >= 10000 && nowScore < 100000)
			scoreText.text = "00" + nowScore.ToString();
		if(nowScore >= 100000 && nowScore < 1000000)
			scoreText.text = "0" + nowScore.ToString();
		if(nowScore >= 999999)
			scoreText.text = "1000000";
		
	}

	/// <summary>
	/// iTween calls this when the combo pop finishes; it scales the combo back to normal size over
	/// 0.1 seconds.
	/// </summary>
	void endComboEffect (){
		iTween.ScaleTo(comboObj,iTween.Hash("scale", new Vector3(1f, 1f, 0), "time", 0.1f, "looptype", "none"));
	}

	//コンボ表示メソッド
	void displayCombo(){
		nowCombo = ResultManager.combo;

		// The pop plays when the last digit wraps past a multiple of ten. From 19 to 20, 0 < 9 and
		// it pops; from 18 to 21, 1 < 8 and it pops; but a jump from 3 to 15 gives 5 > 3 and does
		// not.
		if(nowCombo > tmpCombo){
			int lastDigit = nowCombo % 10;
			int tmpLastDigit = tmpCombo % 10;

			if(lastDigit < tmpLastDigit){
				iTween.ScaleTo(comboObj,iTween.Hash("scale", new Vector3(1.4f, 1.4f, 0), "time", 0.1f,
					"looptype", "none", "oncomplete", "endComboEffect", "oncompletetarget", this.gameObject));
			}
			tmpCombo = nowCombo;
		}

		if(nowCombo > 0){
			comboText.text = nowCombo.ToString();
		}
		// A broken combo clears the text and resets tmpCombo, so the next streak is compared from
		// zero.
		if(nowCombo == 0){
			comboText.text = string.Empty;
			tmpCombo = 0;
		}


		// When the best combo equals the note count, the combo text is hidden and the full-combo
		// animation is created once under Canvas; isFullCombo is set again on every later frame.
		if(ResultManager.maxNowCombo == GameInitializer.maxCombo){
			comboText.text = "";

			if(isAnimeCreated == false){
				isAnimeCreated = true;

				GameObject fullcombo = Instantiate(fullComboAnime);
				fullcombo.transform.SetParent(GameObject.Find("Canvas").transform,false);
			}

			ResultManager.isFullCombo = true;
		}

	}

	/// <summary>
	/// iTween callback after the judge pop; it shrinks the judge to zero in 0.01 seconds, so each
	/// judgement stays visible for about 0.1 seconds.
	/// </summary>
	void endJudgeEffect(){
		iTween.ScaleTo(judgeObj,iTween.Hash("scale", new Vector3(0f, 0f, 0), "time", 0.01f , "looptype", "none"));
	}

	//ジャッジ表示メソッド
	void displayJudge(){

		// Each new judgement restarts the grow-then-vanish tween, and several judgements within
		// one frame give a single pop.
		if(judgeCount > tmpJudgeCount){
			iTween.ScaleTo(judgeObj,iTween.Hash("scale", new Vector3(1.1f,1.1f,0), "time", 0.1f,
				"looptype", "none", "oncomplete", "endJudgeEffect", "oncompletetarget", this.gameObject));
			tmpJudgeCount = judgeCount;
		}

		// Width is set per sprite: 200 for Miss and Good, 220 for Great and 250 for Perfect; any
		// other judge value collapses the image to zero size.
		if(judge == 0){
			GameObject.Find("Judge").GetComponent<RectTransform>().sizeDelta = new Vector2(200,65);
			judgeImage.sprite = missImage;
		}else if(judge == 1){
			GameObject.Find("Judge").GetComponent<RectTransform>().sizeDelta = new Vector2(200,65);
			judgeImage.sprite = goodImage;
		}else if(judge == 2){
			GameObject.Find("Judge").GetComponent<RectTransform>().sizeDelta = new Vector2(220,65);
			judgeImage.sprite = greatImage;
		}else if(judge == 3){
			GameObject.Find("Judge").GetComponent<RectTransform>().sizeDelta = new Vector2(250,65);
			judgeImage.sprite = perfectImage;
		}else{
			GameObject.Find("Judge").GetComponent<RectTransform>().sizeDelta = new Vector2(0,0);
		}

	}


	//曲名と曲の難易度と難易度レベルの表示メソッド
	void displayMusicData(){
		musicNameText.text = GameInitializer.convertedMusicName;
		musicLevelText.text = GameInitializer.musicLevel + "  Lv." + GameInitializer.musicLevelValue;
	}


	//イージークリア時ゲームゲージ処理メソッド
	void gageController(){

		RectTransform gageRect =
			GameObject.Find("GageMeter").GetComponent<RectTransform>();

		// Rotation is 1.8 degrees per percent from 180, so 50 percent gives 270 and 100 percent
		// gives 360.
		nowGageRotation = (gageRotation * nowGagePercent + 180);
		percentText.text = nowGagePercent.ToString();

		if(nowGagePercent == 100){
			gageRect.rotation = Quaternion.Euler(0,0,360);
		}else{
			gageRect.rotation = Quaternion.Euler(0,0,nowGageRotation);
		}

		if(nowGagePercent < 70){
			scoreImage.sprite = scoreGage2;
		}

		if(nowGagePercent >= 70){
			scoreImage.sprite = scoreGage3;
		}
	}

	//ハードクリア時ゲームゲージ処理メソッド
	void gageControllerHard(){

		RectTransform gageRect =
			GameObject.Find("GageMeter").GetComponent<RectTransform>();

		nowGageRotation = (gageRotation * nowGagePercent + 180);
		percentText.text = nowGagePercent.ToString();


		// At 100 or a middle value the meter only rotates. Reaching 0 ends the play: the music
		// stops, the judge image hides and the canvas switches to screen-space overlay. On the
		// first such frame the failure animation is placed at sibling index 2, and the Result
		// scene loads 3.5 seconds later. The 0 branch repeats every later frame, but
		// isAnimeCreated limits the animation and the scene change to once.
		if(nowGagePercent == 100){
			gageRect.rotation = Quaternion.Euler(0,0,360);
		}else if(nowGagePercent == 0){
			gageRect.rotation = Quaternion.Euler(0,0,nowGageRotation);
			NoteMaker.atomSourceBGM.Stop();
			judgeImage.enabled = false;

			Canvas canvas = GameObject.Find("Canvas").GetComponent<Canvas>();
			canvas.renderMode = RenderMode.ScreenSpaceOverlay;


			if(isAnimeCreated == false){
				isAnimeCreated = true;
				GameObject failureCube = Instantiate(failureAnime);
				failureCube.transform.SetParent(GameObject.Find("Canvas").transform,false);
				failureCube.transform.SetSiblingIndex(2);
				Invoke("transResult", 3.5f);
			}
		}
		else{
			gageRect.rotation = Quaternion.Euler(0,0,nowGageRotation);
		}
	}

	/// <summary>
	/// Invoked by name from gageControllerHard, so the string there must match this method's name.
	/// </summary>
	void transResult(){			
		SceneManager.LoadScene ("Result");
	}



	//MAXコンボの計算メソッド
	void calcMaxCombo(){
		// Uses >=, so the stored best only rises, and only while the current combo matches or
		// exceeds it.
		if(nowCombo >= ResultManager.maxNowCombo){
			ResultManager.maxNowCombo = nowCombo;
		}
	}

	//消す音を鳴らすメソッド
	void playDeleteSE(){

		// tmpSingleCount advances only when the sound plays, so a count that rose while isSingleOK
		// was false still triggers the sound on the first frame the flag becomes true. The other
		// four types follow the same rule with their own cues, and slide reuses the single clap.
		if(singleCount > tmpSingleCount && isSingleOK == true){
			atomSourceSE.Play("Clap1_short");
			isSingleOK = false;
			tmpSingleCount = singleCount;
		}

		if(doubleCount > tmpDoubleCount && isDoubleOK == true){
			atomSourceSE.Play("Clap3");
			isDoubleOK = false;
			tmpDoubleCount = doubleCount;
		}

		if(swipeCount > tmpSwipeCount && isSwipeOK == true){
			atomSourceSE.Play("SwipeSE2");
			isSwipeOK = false;
			tmpSwipeCount = swipeCount;
		}

		if(slideCount > tmpSlideCount && isSlideOK == true){
			atomSourceSE.Play("Clap1_short");
			isSlideOK = false;
			tmpSlideCount = slideCount;
		}

		if(longCount > tmpLongCount && isLongOK == true){
			atomSourceSE.Play("Long");
			isLongOK = false;
			tmpLongCount = longCount;
		}

	}

	//イージークリア時のゲージの計算メソッド
	void gageCalculator(){

		// Easy weights are Amazing 1, Right 0.8 and Safe 0.5 points, and each category is credited
		// once per frame however far its counter rose.
		if(ResultManager.amazingCount > tmpAmazingCount){
			tmpAmazingCount = ResultManager.amazingCount;
			++gageCalcPoint;
		}
			
		if(ResultManager.rightCount > tmpRightCount){
			tmpRightCount = ResultManager.rightCount;
			gageCalcPoint += 0.8f;
		}
			
		if(ResultManager.safeCount > tmpSafeCount){
			tmpSafeCount = ResultManager.safeCount;
			gageCalcPoint += 0.5f;
		}


		if(ResultManager.missCount > tmpMissCount){
			tmpMissCount = ResultManager.missCount;

			// The miss penalty depends on the level string. Levels 0 and 1 lose one percent when
			// above 0. Level 2 loses two only when above 1, so at 1 percent it stays at 1. Any
			// other level loses nothing.
			if(GameInitializer.level == "0" && nowGagePercent > 0)
			{
				--nowGagePercent;			
			}else if(GameInitializer.level == "1" && nowGagePercent > 0){
				--nowGagePercent;			
			}else if(GameInitializer.level == "2" && nowGagePercent > 1){
				nowGagePercent -= 2;			
			}
		}

		// Only one percent is added per frame even if the points cover several thresholds; the
		// leftover points carry over, and the gauge stops at 100.
		if(gageCalcPoint >= gageCalcValue)
		{
			gageCalcPoint -= gageCalcValue;

			if(nowGagePercent < 100){
				++nowGagePercent;			
			}

		}

	}

	//ハードクリア時のゲージの計算メソッド
	void gageCalculatorHard(){

		// Hard weights are half the Easy ones: Amazing 0.5, Right 0.4 and Safe 0.25.
		if(ResultManager.amazingCount > tmpAmazingCount){
			tmpAmazingCount = ResultManager.amazingCount;
			gageCalcPoint += 0.5f;
		}

		if(ResultManager.rightCount > tmpRightCount){
			tmpRightCount = ResultManager.rightCount;
			gageCalcPoint += 0.4f;
		}

		if(ResultManager.safeCount > tmpSafeCount){
			tmpSafeCount = ResultManager.safeCount;
			gageCalcPoint += 0.25f;
		}

		// A miss costs seven percent, floored at 0, so 20 becomes 13 and 5 becomes 0; reaching 0
		// starts the failure sequence in gageControllerHard on the next frame.
		if(ResultManager.missCount > tmpMissCount){
			tmpMissCount = ResultManager.missCount;

			if(nowGagePercent < 7)
			{
				nowGagePercent = 0;			
			}else if(nowGagePercent == 7)
			{
				nowGagePercent = 0;			
			}
			else{
				nowGagePercent -= 7;			
			}
		}

		if(gageCalcPoint >= gageCalcValue)
		{
			gageCalcPoint -= gageCalcValue;

			if(nowGagePercent < 100){
				++nowGagePercent;			
			}
		}

	}

	//対戦用に収めたスコア
	void displayPairScore(){

		// Applies the same seven-digit padding as displayScore to each player's truncated score.
		player1NowScore = (int)ResultManager.player1Score;
		player2NowScore = (int)ResultManager.player2Score;

		if(player1NowScore == 0)
			player1ScoreText.text = "0000000";
		if(player1NowScore >= 1 && player1NowScore < 10)
			player1ScoreText.text = "000000" + player1NowScore.ToString();
		if(player1NowScore >= 10 && player1NowScore < 100)
			player1ScoreText.text = "00000" + player1NowScore.ToString();
		if(player1NowScore >= 100 && player1NowScore < 1000)
			player1ScoreText.text = "0000" + player1NowScore.ToString();
		if(player1NowScore >= 1000 && player1NowScore < 10000)
			player1ScoreText.text = "000" + player1NowScore.ToString();
		if(player1NowScore >= 10000 && player1NowScore < 100000)
			player1ScoreText.text = "00" + player1NowScore.ToString();
		if(player1NowScore >= 100000 && player1NowScore < 1000000)
			player1ScoreText.text = "0" + player1NowScore.ToString();
		if(player1NowScore >= 999999)
			player1ScoreText.text = "1000000";


		//////////////////////////////////////////////////////////////////////////////


		if(player2NowScore == 0)
			player2ScoreText.text = "0000000";
		if(player2NowScore >= 1 && player2NowScore < 10)
			player2ScoreText.text = "000000" + player2NowScore.ToString();
		if(player2NowScore >= 10 && player2NowScore < 100)
			player2ScoreText.text = "00000" + player2NowScore.ToString();
		if(player2NowScore >= 100 && player2NowScore < 1000)
			player2ScoreText.text = "0000" + player2NowScore.ToString();
		if(player2NowScore >= 1000 && player2NowScore < 10000)
			player2ScoreText.text = "000" + player2NowScore.ToString();
		if(player2NowScore >= 10000 && player2NowScore < 100000)
			player2ScoreText.text = "00" + player2NowScore.ToString();
		if(player2NowScore >= 100000 && player2NowScore < 1000000)
			player2ScoreText.text = "0" + player2NowScore.ToString();
		if(player2NowScore >= 999999)
			player2ScoreText.text = "1000000";

	}



	//対戦用に収めたコンボ
	void displayPairCombo(){
		player1NowCombo = ResultManager.player1Combo;
		player2NowCombo = ResultManager.player2Combo;

		//Player1の処理/////////////////////////////////////////////////////////////

		if(player1NowCombo > player1TmpCombo){
			// Unlike single play, the pop plays only when the new combo is exactly a multiple of
			// ten, so a jump from 19 to 21 skips it.
			if(player1NowCombo % 10 == 0){
				iTween.ScaleTo(player1ComboObj,iTween.Hash("scale", new Vector3(1.4f, 1.4f, 0), "time", 0.1f,
					"looptype", "none", "oncomplete", "endP1ComboEffect", "oncompletetarget", this.gameObject));
			}
			player1TmpCombo = player1NowCombo;
		}

		if(player1NowCombo > 0){
			player1ComboText.text = player1NowCombo.ToString();
		}
		if(player1NowCombo == 0){
			player1ComboText.text = string.Empty;
			player1TmpCombo = 0;
		}


		// In pair play a full combo writes FULL COMBO into that player's text instead of playing
		// an animation, checked against that player's own note count.
		if(ResultManager.player1MaxNowCombo == GameInitializer.player1MaxCombo){

			player1ComboText.text = "FULL COMBO";
			ResultManager.player1IsFullCombo = true;
		}

		//Player2の処理////////////////////////////////////////////////////////////
		if(player2NowCombo > player2TmpCombo){
			if(player2NowCombo % 10 == 0){
				iTween.ScaleTo(player2ComboObj,iTween.Hash("scale", new Vector3(1.4f, 1.4f, 0), "time", 0.1f,
					"looptype", "none", "oncomplete", "endP2ComboEffect", "oncompletetarget", this.gameObject));
			}
			player2TmpCombo = player2NowCombo;
		}

		if(player2NowCombo > 0){
			player2ComboText.text = player2NowCombo.ToString();
		}
		if(player2NowCombo == 0){
			player2ComboText.text = string.Empty;
			player2TmpCombo = 0;
		}


		if(ResultManager.player2MaxNowCombo == GameInitializer.player2MaxCombo){

			player2ComboText.text = "FULL COMBO";
			ResultManager.player2IsFullCombo = true;
		}

	}

	/// <summary>
	/// iTween callback that restores the P1 combo to normal size; endP2ComboEffect does the same
	/// for P2.
	/// </summary>
	void endP1ComboEffect(){
		iTween.ScaleTo(player1ComboObj,iTween.Hash("scale", new Vector3(1f, 1f, 0), "time", 0.1f, "looptype", "none"));
	}

	void endP2ComboEffect(){
		iTween.ScaleTo(player2ComboObj,iTween.Hash("scale", new Vector3(1f, 1f, 0), "time", 0.1f, "looptype", "none"));
	}

	//対戦用に収めたジャッジ表示
	void displayPairJudge(){

		//Playe1の処理
		if(player1JudgeCount > player1TmpJudgeCount){
			// A new P1 judgement pops the text and plays its hit sound here, so in pair play the
			// sounds follow judgements rather than the counters used by playDeleteSE.
			iTween.ScaleTo(player1JudgeObj,iTween.Hash("scale", new Vector3(1.1f,1.1f,0), "time", 0.1f,
				"looptype", "none", "oncomplete", "endP1JudgeEffect", "oncompletetarget", this.gameObject));
			player1TmpJudgeCount = player1JudgeCount;

			playP1DeleteSE();
		}

		// Colors are black for Miss, red for Safe, blue for Right and green for Amazing; any other
		// value blanks the text.
		if(player1Judge == 0){
			player1JudgeText.text = "Miss";
			player1JudgeText.color = new Color(0f/255f,0f/255f,0f/255f);
		}else if(player1Judge == 1){
			player1JudgeText.text = "Safe";
			player1JudgeText.color = new Color(214f/255f,36f/255f,36f/255f);
		}else if(player1Judge == 2){
			player1JudgeText.text = "Right";
			player1JudgeText.color = new Color(31f/255f,109f/255f,201f/255f);
		}else if(player1Judge == 3){
			player1JudgeText.text = "Amazing";
			player1JudgeText.color = new Color(60f/255f,152f/255f,48f/255f);
		}else{
			player1JudgeText.text = string.Empty;
		}


		//Player2の処理
		if(player2JudgeCount > player2TmpJudgeCount){
			iTween.ScaleTo(player2JudgeObj,iTween.Hash("scale", new Vector3(1.1f,1.1f,0), "time", 0.1f,
				"looptype", "none", "oncomplete", "endP2JudgeEffect", "oncompletetarget", this.gameObject));
			player2TmpJudgeCount = player2JudgeCount;

			playP2DeleteSE();
		}

		if(player2Judge == 0){
			player2JudgeText.text = "Miss";
			player2JudgeText.color = new Color(0f/255f,0f/255f,0f/255f);
		}else if(player2Judge == 1){
			player2JudgeText.text = "Safe";
			player2JudgeText.color = new Color(214f/255f,36f/255f,36f/255f);
		}else if(player2Judge == 2){
			player2JudgeText.text = "Right";
			player2JudgeText.color = new Color(31f/255f,109f/255f,201f/255f);
		}else if(player2Judge == 3){
			player2JudgeText.text = "Amazing";
			player2JudgeText.color = new Color(60f/255f,152f/255f,48f/255f);
		}else{
			player2JudgeText.text = string.Empty;
		}

	}

	/// <summary>
	/// Shrinks the P1 judge text to zero 0.01 seconds after its pop; endP2JudgeEffect mirrors it
	/// for P2.
	/// </summary>
	void endP1JudgeEffect(){
		iTween.ScaleTo(player1JudgeObj,iTween.Hash("scale", new Vector3(0f, 0f, 0), "time", 0.01f , "looptype", "none"));
	}

	void endP2JudgeEffect(){
		iTween.ScaleTo(player2JudgeObj,iTween.Hash("scale", new Vector3(0f,0f,0), "time", 0.01f , "looptype", "none"));
	}

	void calcPairMaxCombo(){
		// Each player's best combo is kept separately and only rises, as in calcMaxCombo.
		if(player1NowCombo >= ResultManager.player1MaxNowCombo){
			ResultManager.player1MaxNowCombo = player1NowCombo;
		}

		if(player2NowCombo >= ResultManager.player2MaxNowCombo){
			ResultManager.player2MaxNowCombo = player2NowCombo;
		}
	}

	void playP1DeleteSE(){

		// Misses play nothing. Otherwise the sound follows the note type: 0 and 6 share the single
		// clap, 3 and 7 share the long sound, and types without a case stay silent.
		if(player1Judge != 0){
			switch(player1NoteType){
			case 0:
				atomSourceSE.Play("Clap1_short");
				break;
			case 1:
				atomSourceSE.Play("swipeSE2");
				break;
			case 3:
				atomSourceSE.Play("NewlongSE");
				break;
			case 5:
				atomSourceSE.Play("Clap3");
				break;
			case 6:
				atomSourceSE.Play("Clap1_short");
				break;
			case 7:
				atomSourceSE.Play("NewlongSE");
				break;
			}
		}	
	}

	void playP2DeleteSE(){
		// Uses the same mapping as playP1DeleteSE, driven by player 2's judge and note type.
		if(player2Judge != 0){

			switch(player2NoteType){
			case 0:
				atomSourceSE.Play("Clap1_short");
				break;
			case 1:
				atomSourceSE.Play("swipeSE2");
				break;
			case 3:
				atomSourceSE.Play("NewlongSE");
				break;
			case 5:
				atomSourceSE.Play("Clap3");
				break;
			case 6:
				atomSourceSE.Play("Clap1_short");
				break;
			case 7:
				atomSourceSE.Play("NewlongSE");
				break;
			}

		}	
	}
}
