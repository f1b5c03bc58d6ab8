/*
 * Drives a folder-select screen with two five-button carousels, one of instrument folders and one
 * of level folders. Only one carousel is on screen at a time, and only its centred folder can be
 * opened or unlocked. A left or right press or flick tweens every button of the active carousel by
 * one slot. When that tween ends, a callback advances the static folder index and the centre slot,
 * then moves the button that left the view to the far end with the folder two beyond the new
 * centre. Up and down slide the active carousel out and the other one in, then flip folder_type,
 * while MaskPanel and a disabled isFlickOK block input until each animation, fade or dialog
 * finishes.
 */
using System;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

using PreviewLabs;

/// <summary>
/// スクロール選曲画面のコントロールクラス
/// </summary>
public class SelectFolder : MonoBehaviour {
	/// <summary>
	/// フォルダに割り振られた番号。Levelはconvert[]で調整
	/// </summary>
	public static int folder_type = 0;					// 0:Instrument; 1:Level;
	/// <summary>
	/// Both fields are static, so they outlive a scene load, and Start rebuilds the carousels
	/// around them. folder_number[1] is an index into the compact list of available level folders,
	/// not into the manager's full list.
	/// </summary>
	public static int[] folder_number = new int[2];		// [0]:Instrument; [1]:Level;
	
	private const int FOLDER_BUTTON_NUMBER = 5;
	/// <summary>
	/// Per-row folder counts, used as the wrap-around modulus. Start and OnYesButtonClick replace
	/// [1] with the number of available level folders, so only [0] keeps the manager's value.
	/// </summary>
	private int[] FOLDER_NUMBER = {MusicDataManager.FOLDER_NUMBER_INSTRUMENT, MusicDataManager.FOLDER_NUMBER_LEVEL};				// 画面中央からフォルダの数の半分、小数点以下切り捨て
	/// <summary>
	/// Which button object is currently in the middle of each row. It is 2 on every load because
	/// Start puts the selected folder on button 2. It then shifts by one, mod 5, after each
	/// sideways move, so button order and on-screen order drift apart.
	/// </summary>
	private int[] center_obj = {2, 2};					// ボタンは5つずつ。center_objは中央にあるボタン。

	/// <summary>
	/// False while a move, fade or dialog is running. Update ignores flicks then, so a second move
	/// cannot start before the completion callback has updated the indices.
	/// </summary>
	private bool isFlickOK = true;						// 連続フリック対策
	
	private float gamenFadetime = 0.5f;					// 画面フェード時間
	
	private float unlockTime = 1.3f;					// "Unlock"表示してからの時間;
	
	/// <summary>
	/// Both distances are replaced in Start with values measured from the scene layout.
	/// </summary>
	private float moveLengthX = 420f;					// フォルダボタンが動く距離
	private float moveLengthY = 50f;					// フォルダボタンが動く距離
	private float moveTime = 0.5f;						// 何秒で移動するか
	private float smallScale = 0.6f;					// 端っこは縮小
	
	/// <summary>
	/// インスペクタでアタッチされたもの。フォルダ、ボタン、テキスト
	/// </summary>
	public GameObject[] InstrumentFolderButtons;
	public GameObject[] LevelFolderButtons;
	public GameObject[] LockedFolder;
	public Text[] LevelFolderName;
	public Sprite[] InstrumentFolderSprites;
	
	public Button SquareButton;
	public Button RightButton;
	public Button LeftButton;
	public Button UpButton;
	public Button DownButton;
	
	public Text FolderName;
	
	/// <summary>
	/// マスクパネル
	/// </summary>
	public GameObject MaskPanel;
	
	/// <summary>
	/// フェードパネル
	/// </summary>
	public GameObject FadePanel;
	
	/// <summary>
	/// Unlockパネル
	/// </summary>
	public GameObject UnLockPanel;
	/// <summary>
	/// UnLockText1 shows the cost, UnLockText2 the question or the shortfall, and UnLockText3 the
	/// points held. OnSquareButtonClick shows either Yes and No or Return alone, depending on
	/// whether the points cover the cost.
	/// </summary>
	public Text UnLockText1;
	public Text UnLockText2;
	public Text UnLockText3;
	public GameObject Key2;
	public GameObject YesButton;
	public GameObject NoButton;
	public GameObject ReturnButton;
	/// <summary>
	/// 解禁に必要なptを表示するやつ
	/// </summary>
	public GameObject NeedKey;
	/// <summary>
	/// 解禁に必要なpt
	/// </summary>
	public Text NeedText;
	/// <summary>
	/// 所持pt
	/// </summary>
	public Text HaveText;
	
	/// <summary>
	/// Row [1] holds only the available level folders, in the order given by convert.
	/// </summary>
	private FolderData[][] Folders;						// フォルダの配列（フォルダが2つあるから）	// [0]:Instrument; [1]:Level;
	
	/// <summary>
	/// convert[i] is the manager's level-folder index for compact index i.
	/// </summary>
	private int[] convert;								// Level解禁関係
	private int availableFolderNumber;					// Level解禁によって使えるLevelフォルダの個数
	
	private GameObject[][] FolderButtons;				// フォルダの中にあるボタン
	
	private MySwipeManager swipe = null;				// フリック検出
	
	private UIFader LockedPanelFader = null;
	
	private MyPoint mypoint;							// 自分のポイント
	
	/// <summary>
	/// Awakeメソッド
	/// </summary>
	private void Awake() {
		Application.targetFrameRate = 60;  // フレームレートを60fpsに設定する
	}
	
	/// <summary>
	/// A method rather than a field write, so it can be passed to DelayMethod as a delayed
	/// callback.
	/// </summary>
	private void setIsFlickOK(bool b) {
		isFlickOK = b;
	}
	
	/// <summary>
	/// Start メソッド
	/// </summary>
	private void Start () {
		// The fade panel fades out over gamenFadetime while the mask and the cleared flick flag
		// keep the screen from reacting.
		FadePanel.SetActive(true);
		FadePanel.GetComponent<UIFader>().FadeOut(FadePanel, gamenFadetime, 0f);
		MaskPanel.SetActive(true);
		setIsFlickOK(false);
		UnLockPanel.SetActive(false);

		// BGMが流れてない時（選曲画面からきた場合は吉祥寺に戻す）
		SoundManager.Instance.SetBGMVolume(1.0f);
		// Volume is set back to full on every entry because opening a folder fades the BGM out.
		// The select BGM is restarted after the fade only when nothing or a different track is
		// playing.
		if (SoundManager.Instance.nowPlaying == null || !SoundManager.Instance.nowPlaying.Equals(MusicDataManager.Instance.senkyoku)) {
			StartCoroutine(this.DelayMethod(gamenFadetime, playBGMFirst));
		}
		
		// Added at runtime and polled every frame in Update.
		swipe = gameObject.AddComponent<MySwipeManager>();
		
		Folders = new FolderData[2][];
		Folders[0] = MusicDataManager.Instance.Folders[0];
		availableFolderNumber = MusicDataManager.Instance.availableLevelFolderNumber;					// 使えるLevelの個数
		convert = MusicDataManager.Instance.convert;
		// The level row becomes a compact array. For example, with convert = {0, 2, 5}, Folders[1]
		// holds manager folders 0, 2 and 5 at indices 0, 1 and 2, and FOLDER_NUMBER[1] becomes 3.
		FOLDER_NUMBER[1] = availableFolderNumber;
		Folders[1] = new FolderData[availableFolderNumber];
		for (int i = 0; i < availableFolderNumber; i ++) {
			Folders[1][i] = MusicDataManager.Instance.Folders[1][convert[i]];
		}
		
		mypoint = new MyPoint();
		
		SquareButton.onClick.AddListener(OnSquareButtonClick);
		RightButton.onClick.AddListener(OnRightButtonClick);
		LeftButton.onClick.AddListener(OnLeftButtonClick);
		UpButton.onClick.AddListener(OnUpButtonClick);
		DownButton.onClick.AddListener(OnDownButtonClick);
		YesButton.GetComponent<Button>().onClick.AddListener(OnYesButtonClick);
		NoButton.GetComponent<Button>().onClick.AddListener(OnNoButtonClick);
		// Return closes the dialog the same way No does.
		ReturnButton.GetComponent<Button>().onClick.AddListener(OnNoButtonClick);
		
		FolderButtons = new GameObject[2][];
		FolderButtons[0] = InstrumentFolderButtons;
		FolderButtons[1] = LevelFolderButtons;
		
		for (int i = 0; i < FOLDER_BUTTON_NUMBER; i ++) {					// まん中が追加したいフォルダ
			// Button i shows the folder (i - 2) places from the selected one, with the count added
			// before the modulus to keep the index non-negative. For example, with
			// folder_number[0] = 0 and 8 folders, buttons 0 to 4 show folders 6, 7, 0, 1 and 2.
			int j = ((folder_number[0] - FOLDER_BUTTON_NUMBER / 2 + i) + FOLDER_NUMBER[0]) % FOLDER_NUMBER[0];
			FolderButtons[0][i].GetComponent<Image>().sprite = InstrumentFolderSprites[j];
			
			// Only the centre button is at full size; the others use smallScale.
			if (i == center_obj[0]) {
				FolderButtons[0][i].transform.localScale = new Vector3(1, 1);
			} else {
				FolderButtons[0][i].transform.localScale = new Vector3(smallScale, smallScale);
			}
		}
		
		for (int i = 0; i < FOLDER_BUTTON_NUMBER; i ++) {					// まん中が追加したいフォルダ
			int j = ((folder_number[1] - FOLDER_BUTTON_NUMBER / 2 + i) + FOLDER_NUMBER[1]) % FOLDER_NUMBER[1];
			// Level buttons show a text label instead of a sprite, with "Level " removed from the
			// folder name.
			LevelFolderName[i].text = Folders[1][j].folderName.Replace("Level ", string.Empty);
			
			if (i == center_obj[1]) {
				FolderButtons[1][i].transform.localScale = new Vector3(1, 1);
			} else {
				FolderButtons[1][i].transform.localScale = new Vector3(smallScale, smallScale);
			}
		}
		
		// Lock overlays are kept only for the instrument row. LockedFolder[i] belongs to
		// instrument button i and is shown while that button's folder is locked.
		for (int i = 0; i < FOLDER_BUTTON_NUMBER; i ++) {					// まん中が追加したいフォルダ
			int j = ((folder_number[0] - FOLDER_BUTTON_NUMBER / 2 + i) + FOLDER_NUMBER[0]) % FOLDER_NUMBER[0];
			if (!Folders[0][j].folderIsUnLocked) {
				LockedFolder[i].SetActive(true);
			} else {
				LockedFolder[i].SetActive(false);
			}
		}
		
		// NeedKey shows the centred folder's cost and the player's points, but only while that
		// folder is locked.
		if (!Folders[folder_type][folder_number[folder_type]].folderIsUnLocked) {
			NeedText.text = Folders[folder_type][folder_number[folder_type]].folderPoint.ToString();
			HaveText.text = mypoint.getMyPoint().ToString();
			NeedKey.SetActive(true);
		} else {
			NeedKey.SetActive(false);
		}
		
		// The slot spacing is the x of button 3, one slot right of centre, which assumes the
		// centre sits at x 0. moveLengthY is the vertical offset where the hidden row waits.
		moveLengthX = FolderButtons[0][FOLDER_BUTTON_NUMBER / 2 + 1].transform.localPosition.x;
		moveLengthY = Math.Abs(FolderButtons[1][0].transform.localPosition.y);
		Debug.Log("moveLength (X,Y) = (" + moveLengthX + "," + moveLengthY + ")");
		
		if (folder_type == 0) {		// Instrumentから
		} else if (folder_type == 1) {	// Levelから
			// When the level row was active, the instrument buttons are parked at moveLengthY and
			// the level buttons brought to y 0. Each level button takes the x of the instrument
			// button with the same index.
			for (int i = 0; i < FOLDER_BUTTON_NUMBER; i ++) {					// まん中が追加したいフォルダ
				float x = FolderButtons[0][i].transform.localPosition.x;
				FolderButtons[0][i].transform.localPosition = new Vector2(x, moveLengthY);
				FolderButtons[1][i].transform.localPosition = new Vector2(x, 0);
			}
		}

		FolderName.text = Folders[folder_type][folder_number[folder_type]].folderName;
		
		// Start中の操作を防ぐ
		StartCoroutine(this.DelayMethod(gamenFadetime + 0.1f, MaskPanel.SetActive, false));			// ちょっとウェイトを入れないとMaskが落ちる
		// Flicks come back on at the same 0.6 s delay at which the mask is dropped.
		StartCoroutine(this.DelayMethod(gamenFadetime + 0.1f, setIsFlickOK, true));
		
	}
	
	private void playBGMFirst() {
		SoundManager.Instance.PlayBGM(MusicDataManager.Instance.senkyoku, true, false, 0f);
	}
	
	/// <summary>
	/// Moves to the next folder: every button of the active row slides one slot left, the centre
	/// shrinks and its right neighbour grows. Only button 4's tween carries the oncomplete
	/// callback. Because all tweens share moveTime, MoveRightComplete runs once when they end, and
	/// the folder indices change only then.
	/// </summary>
	private void OnRightButtonClick() {
		MaskPanel.SetActive(true);
		
		setIsFlickOK(false);
		
		// The name and cost are hidden during the slide and shown again by the completion
		// callback.
		FolderName.enabled = false;
		NeedKey.SetActive(false);

		// 単体移動で可変にする
		iTween.ScaleTo(FolderButtons[folder_type][center_obj[folder_type]], iTween.Hash("x", smallScale, "y", smallScale, "time", moveTime, "easeType", iTween.EaseType.linear));
		iTween.ScaleTo(FolderButtons[folder_type][(center_obj[folder_type] + 1) % FOLDER_BUTTON_NUMBER], iTween.Hash("x", 1, "y", 1, "time", moveTime, "easeType", iTween.EaseType.linear));

		for (int i = 0; i < FOLDER_BUTTON_NUMBER; i++) {
			// Each target is the button's current x minus one slot. A move started before the
			// previous one ended would land off the slot grid, so input stays blocked until the
			// callback.
			float x = FolderButtons[folder_type][i].GetComponent<RectTransform>().localPosition.x;
			if (i == FOLDER_BUTTON_NUMBER - 1) {
				iTween.MoveTo(
					FolderButtons[folder_type][i],
					iTween.Hash(
						"x", x - moveLengthX,
						"time", moveTime,
						"easeType", iTween.EaseType.linear,
						"isLocal", true,
						"oncomplete", "MoveRightComplete",
						"oncompleteTarget", gameObject
					)
				);
			} else {
				iTween.MoveTo(
					FolderButtons[folder_type][i],
					iTween.Hash(
						"x", x - moveLengthX,
						"time", moveTime,
						"easeType", iTween.EaseType.linear,
						"isLocal", true
					)
				);
			}
		}
	}
	
	/// <summary>
	/// Mirror of OnRightButtonClick: buttons slide one slot right, the centre's left neighbour
	/// grows, and button 4's tween fires MoveLeftComplete.
	/// </summary>
	private void OnLeftButtonClick() {
		MaskPanel.SetActive(true);
		
		setIsFlickOK(false);
		
		FolderName.enabled = false;
		NeedKey.SetActive(false);

		// 単体移動で可変にする
		iTween.ScaleTo(FolderButtons[folder_type][center_obj[folder_type]], iTween.Hash("x", smallScale, "y", smallScale, "time", moveTime, "easeType", iTween.EaseType.linear));
		iTween.ScaleTo(FolderButtons[folder_type][(center_obj[folder_type] - 1 + FOLDER_BUTTON_NUMBER) % FOLDER_BUTTON_NUMBER], iTween.Hash("x", 1, "y", 1, "time", moveTime, "easeType", iTween.EaseType.linear));
		
		for (int i = 0; i < FOLDER_BUTTON_NUMBER; i++) {
			float x = FolderButtons[folder_type][i].GetComponent<RectTransform>().localPosition.x;
			if (i == FOLDER_BUTTON_NUMBER - 1) {
				iTween.MoveTo(
					FolderButtons[folder_type][i],
					iTween.Hash(
						"x", x + moveLengthX,
						"time", moveTime,
						"easeType", iTween.EaseType.linear,
						"isLocal", true,
						"oncomplete", "MoveLeftComplete",
						"oncompleteTarget", gameObject
					)
				);
			} else {
				iTween.MoveTo(
					FolderButtons[folder_type][i],
					iTween.Hash(
						"x", x + moveLengthX,
						"time", moveTime,
						"easeType", iTween.EaseType.linear,
						"isLocal", true
					)
				);
			}
		}
	}
	
	/// <summary>
	/// Runs after a right move. The selected folder and the centre slot both advance by one with
	/// wrap-around. The button that was leftmost, now one slot past the left edge, is button
	/// (centre + 2) mod 5. For example, when the centre goes from 2 to 3, button 0 jumps from -3
	/// slots to +2 slots.
	/// </summary>
	private void MoveRightComplete() {
		// フォルダのをチェンジ
		folder_number[folder_type] = (folder_number[folder_type] + 1) % FOLDER_NUMBER[folder_type];
		// 中心の位置移動
		center_obj[folder_type] = (center_obj[folder_type] + 1) % FOLDER_BUTTON_NUMBER;
		// フォルダ名をセットする
		FolderName.text = Folders[folder_type][folder_number[folder_type]].folderName;
		// ボタン変更
		int i = ((center_obj[folder_type] - FOLDER_BUTTON_NUMBER / 2 - 1 + FOLDER_BUTTON_NUMBER) % FOLDER_BUTTON_NUMBER);
		float y = FolderButtons[folder_type][i].transform.localPosition.y;
		// The button keeps its y, so it stays in its row's current vertical position.
		FolderButtons[folder_type][i].transform.localPosition = new Vector2(moveLengthX * 2f, y);
		// 2つ先を探しておく
		int j = (folder_number[folder_type] + FOLDER_BUTTON_NUMBER / 2) % FOLDER_NUMBER[folder_type];
		// The recycled button gets the folder two past the new centre, (folder_number + 2) mod
		// count: a sprite in the instrument row, a label in the level row.
		if (folder_type == 0) {	// Instrumentフォルダの時
			FolderButtons[folder_type][i].GetComponent<Image>().sprite = InstrumentFolderSprites[j];
		}
		else if (folder_type == 1) { // Levelフォルダの時
			LevelFolderName[i].text = Folders[1][j].folderName.Replace("Level ", string.Empty);
		}

		// 新しく移動してきた方がLockだったら前処理しておく
		if (folder_type == 0) {
			int k = (folder_number[folder_type] + FOLDER_BUTTON_NUMBER / 2) % FOLDER_NUMBER[folder_type];
			if (!Folders[folder_type][k].folderIsUnLocked) {
				// Alpha is forced back to 1 before the overlay is shown on the recycled button.
				LockedFolder[i].GetComponent<CanvasGroup>().alpha = 1;
				LockedFolder[i].SetActive(true);
			} else {
				LockedFolder[i].SetActive(false);
			}
		}
		
		// The cost panel and the name are refreshed for the new centre before input is re-enabled.
		if (!Folders[folder_type][folder_number[folder_type]].folderIsUnLocked) {
			NeedText.text = Folders[folder_type][folder_number[folder_type]].folderPoint.ToString();
			HaveText.text = mypoint.getMyPoint().ToString();
			NeedKey.SetActive(true);
		} else {
			NeedKey.SetActive(false);
		}
		FolderName.enabled = true;
		MaskPanel.SetActive(false);
		
		setIsFlickOK(true);
	}
	
	/// <summary>
	/// Runs after a left move. Both indices step back by one, with the count added before the
	/// modulus so 0 wraps to the last entry. The rightmost button is now (centre + 3) mod 5; it
	/// goes to -2 slots and gets the folder two before the new centre. For example, when the centre
	/// goes from 2 to 1, button 4 jumps from +3 slots to -2 slots.
	/// </summary>
	private void MoveLeftComplete() {
		// フォルダのをチェンジ
		folder_number[folder_type] = (folder_number[folder_type] - 1 + FOLDER_NUMBER[folder_type]) % FOLDER_NUMBER[folder_type];
		// 中心の位置移動
		center_obj[folder_type] = (center_obj[folder_type] - 1 + FOLDER_BUTTON_NUMBER) % FOLDER_BUTTON_NUMBER;
		// フォルダ名をセットする
		FolderName.text = Folders[folder_type][folder_number[folder_type]].folderName;
		// ボタン変更
		int i = ((center_obj[folder_type] + FOLDER_BUTTON_NUMBER / 2 + 1) % FOLDER_BUTTON_NUMBER);
		float y = FolderButtons[folder_type][i].transform.localPosition.y;
		FolderButtons[folder_type][i].transform.localPosition = new Vector2(moveLengthX * -2f, y);
		// 2つ前を探しておく
		int j = (folder_number[folder_type] - FOLDER_BUTTON_NUMBER / 2 + FOLDER_NUMBER[folder_type]) % FOLDER_NUMBER[folder_type];
		if (folder_type == 0) {	// Instrumentフォルダの時
			FolderButtons[folder_type][i].GetComponent<Image>().sprite = InstrumentFolderSprites[j];
		}
		else if (folder_type == 1) { // Levelフォルダの時
			LevelFolderName[i].text = Folders[1][j].folderName.Replace("Level ", string.Empty);
		}

		// 新しく移動してきた方がLockだったら前処理しておく
		if (folder_type == 0) {
			int k = (folder_number[folder_type] - FOLDER_BUTTON_NUMBER / 2 + FOLDER_NUMBER[folder_type]) % FOLDER_NUMBER[folder_type];
			if (!Folders[folder_type][k].folderIsUnLocked) {
				LockedFolder[i].GetComponent<CanvasGroup>().alpha = 1;
				LockedFolder[i].SetActive(true);
			} else {
				LockedFolder[i].SetActive(false);
			}
		}
		
		if (!Folders[folder_type][folder_number[folder_type]].folderIsUnLocked) {
			NeedText.text = Folders[folder_type][folder_number[folder_type]].folderPoint.ToString();
			HaveText.text = mypoint.getMyPoint().ToString();
			NeedKey.SetActive(true);
		} else {
			NeedKey.SetActive(false);
		}
		FolderName.enabled = true;
		MaskPanel.SetActive(false);
		
		setIsFlickOK(true);
	}
	
	/// <summary>
	/// Switches rows. The hidden row is placed above at moveLengthY, each button keeping its x, and
	/// slides to y 0 while the active row slides down to -moveLengthY. folder_type changes only in
	/// MoveUpDownComplete, fired from button 4 of the outgoing row.
	/// </summary>
	private void OnUpButtonClick() {
		MaskPanel.SetActive(true);
		
		setIsFlickOK(false);
		
		FolderName.enabled = false;
		NeedKey.SetActive(false);
		
		// With two rows, (folder_type + 1) % 2 is always the other row.
		int type = (folder_type + 1) % 2;

		for (int i = 0; i < FOLDER_BUTTON_NUMBER; i++) {
			float x = (FolderButtons[type][i].transform.localPosition.x);
			FolderButtons[type][i].transform.localPosition = new Vector2(x, moveLengthY);
		}
		for (int i = 0; i < FOLDER_BUTTON_NUMBER; i++) {
			iTween.MoveTo(
				FolderButtons[type][i],
				iTween.Hash(
					"y", 0,
					"time", moveTime,
					"easeType", iTween.EaseType.linear,
					"isLocal", true
				)
			);
		}
		for (int i = 0; i < FOLDER_BUTTON_NUMBER; i++) {
			if (i != FOLDER_BUTTON_NUMBER - 1) {
				iTween.MoveTo(
					FolderButtons[folder_type][i],
					iTween.Hash(
						"y", -moveLengthY,
						"time", moveTime,
						"easeType", iTween.EaseType.linear,
						"isLocal", true
					)
				);
			} else {
				iTween.MoveTo(
					FolderButtons[folder_type][i],
					iTween.Hash(
						"y", -moveLengthY,
						"time", moveTime,
						"easeType", iTween.EaseType.linear,
						"isLocal", true,
						"oncomplete", "MoveUpDownComplete",
						"oncompleteTarget", gameObject
					)
				);
			}
		}
	}
	
	/// <summary>
	/// OnUpButtonClick with the directions reversed: the hidden row enters from below and the
	/// active row leaves upward.
	/// </summary>
	private void OnDownButtonClick() {
		MaskPanel.SetActive(true);
		
		setIsFlickOK(false);
		
		FolderName.enabled = false;
		NeedKey.SetActive(false);
		
		int type = (folder_type + 1) % 2;

		for (int i = 0; i < FOLDER_BUTTON_NUMBER; i++) {
			float x = (FolderButtons[type][i].transform.localPosition.x);
			FolderButtons[type][i].transform.localPosition = new Vector2(x, -moveLengthY);
		}
		for (int i = 0; i < FOLDER_BUTTON_NUMBER; i++) {
			iTween.MoveTo(
				FolderButtons[type][i],
				iTween.Hash(
					"y", 0,
					"time", moveTime,
					"easeType", iTween.EaseType.linear,
					"isLocal", true
				)
			);
		}
		for (int i = 0; i < FOLDER_BUTTON_NUMBER; i++) {
			if (i != FOLDER_BUTTON_NUMBER - 1) {
				iTween.MoveTo(
					FolderButtons[folder_type][i],
					iTween.Hash(
						"y", moveLengthY,
						"time", moveTime,
						"easeType", iTween.EaseType.linear,
						"isLocal", true
					)
				);
			} else {
				iTween.MoveTo(
					FolderButtons[folder_type][i],
					iTween.Hash(
						"y", moveLengthY,
						"time", moveTime,
						"easeType", iTween.EaseType.linear,
						"isLocal", true,
						"oncomplete", "MoveUpDownComplete",
						"oncompleteTarget", gameObject
					)
				);
			}
		}
	}
	
	/// <summary>
	/// Each row keeps its own folder_number and centre slot, so the incoming row shows the same
	/// folder it had before it left.
	/// </summary>
	private void MoveUpDownComplete() {
		// フォルダのをチェンジ
		folder_type = (folder_type + 1) % 2;
		// フォルダ名をセットする
		if (!Folders[folder_type][folder_number[folder_type]].folderIsUnLocked) {
			NeedText.text = Folders[folder_type][folder_number[folder_type]].folderPoint.ToString();
			HaveText.text = mypoint.getMyPoint().ToString();
			NeedKey.SetActive(true);
		} else {
			NeedKey.SetActive(false);
		}
		FolderName.text = Folders[folder_type][folder_number[folder_type]].folderName;
		FolderName.enabled = true;
		MaskPanel.SetActive(false);
		
		setIsFlickOK(true);
	}
	
	/// <summary>
	/// Opens the centred folder if it is unlocked, otherwise shows the unlock dialog. The mask
	/// stays on in both cases: the scene load replaces this screen, and the dialog's buttons turn
	/// the mask off.
	/// </summary>
	private void OnSquareButtonClick() {
		MaskPanel.SetActive(true);
		
		setIsFlickOK(false);
		
		
		if (Folders[folder_type][folder_number[folder_type]].folderIsUnLocked) {
			SelectMusic.folder_type = folder_type;
			// folder_number is a compact index into Folders; for the level carousel convert maps it
			// back to the manager's index. The instrument carousel's index is the manager's own.
			SelectMusic.folder_number = folder_type == 0 ? folder_number[0] : convert[folder_number[1]];		// 選曲画面がちょっと違うから。
			
			// The BGM fade, the screen fade and the delay before the scene load all use
			// gamenFadetime.
			SoundManager.Instance.BGMFadeOut(gamenFadetime);
			FadePanel.GetComponent<UIFader>().FadeIn(FadePanel, gamenFadetime, 0f);
			StartCoroutine(this.DelayMethod(gamenFadetime, (Action<string>)SceneManager.LoadScene, "SelectMusic"));
		}
		else {
			FolderData folder = Folders[folder_type][folder_number[folder_type]];
			UnLockText1.text = "このフォルダの解禁には\n   " + folder.folderPoint + " 必要です。";
			// With enough points the dialog offers Yes and No; otherwise it shows Key2 and only
			// the Return button.
			if(mypoint.getMyPoint() >= folder.folderPoint) {
				UnLockText2.text = "フォルダを解禁しますか？";
				Key2.SetActive(false);
				YesButton.SetActive(true);
				NoButton.SetActive(true);
				ReturnButton.SetActive(false);
			} else {
				UnLockText2.text = "   が足りないのでフォルダを解\n禁することができません。";
				Key2.SetActive(true);
				YesButton.SetActive(false);
				NoButton.SetActive(false);
				ReturnButton.SetActive(true);
			}
			UnLockText3.text = "所持   " + mypoint.getMyPoint();
			UnLockPanel.SetActive(true);
		}
	}
	
	/// <summary>
	/// Unlocks the centred folder, passes the negated cost to setMyPoint, and flushes
	/// PreviewLabs.PlayerPrefs.
	/// </summary>
	private void OnYesButtonClick() {
		FolderData folder = Folders[folder_type][folder_number[folder_type]];

		folder.setIsUnLocked();
		
		mypoint.setMyPoint(-folder.folderPoint);
		PreviewLabs.PlayerPrefs.Flush();
		
		// Unlocking can make more level folders available. The compact level array and its size
		// are rebuilt; folder_number[1] keeps its value.
		MusicDataManager.Instance.UpdateLevelFolder();
		availableFolderNumber = MusicDataManager.Instance.availableLevelFolderNumber;					// 使えるLevelの個数
		convert = MusicDataManager.Instance.convert;
		FOLDER_NUMBER[1] = availableFolderNumber;
		Folders[1] = new FolderData[availableFolderNumber];
		// Same rebuild as in Start, using the manager's refreshed count and convert table.
		for (int i = 0; i < availableFolderNumber; i ++) {
			Folders[1][i] = MusicDataManager.Instance.Folders[1][convert[i]];
		}
		// Each level button is relabelled from its slot, (i - center_obj[1]) places from centre.
		for (int i = 0; i < FOLDER_BUTTON_NUMBER; i ++) {
			// offset is the button's signed slot distance from the centre, from -2 to 2. For
			// example, with centre 3, button 0 gives (0 - 3 + 2 + 5) % 5 - 2 = 2 and button 1
			// gives -2. Each label is then the folder that many places from folder_number[1] in
			// the rebuilt list.
			int offset = (i - center_obj[1] + FOLDER_BUTTON_NUMBER / 2 + FOLDER_BUTTON_NUMBER) % FOLDER_BUTTON_NUMBER - FOLDER_BUTTON_NUMBER / 2;
			LevelFolderName[i].text = Folders[1][(folder_number[1] + offset + FOLDER_NUMBER[1]) % FOLDER_NUMBER[1]].folderName.Replace("Level ", string.Empty);
		}
		
		SoundManager.Instance.PlaySE("unlock");
		UnLockPanel.SetActive(false);
		// The lock overlay on the centre slot fades out over unlockTime after a 0.5 s delay.
		GameObject target = LockedFolder[center_obj[folder_type]];
		Debug.Log("target " + center_obj[folder_type]);
		target.GetComponent<UIFader>().FadeOut(target, unlockTime, 0.5f);		// +0.5秒
		// 選数表示切り替え＆解禁要求画面を閉じる
		HaveText.text = mypoint.getMyPoint().ToString();
		NeedKey.SetActive(false);
		// Input returns at 1.3 + 0.5 + 0.2 = 2.0 s, after the overlay fade has finished.
		StartCoroutine(this.DelayMethod(unlockTime + 0.5f + 0.2f, MaskPanel.SetActive, false));			// ちょっとウェイトを入れないとMaskが落ちる
		StartCoroutine(this.DelayMethod(unlockTime + 0.5f + 0.2f, setIsFlickOK, true));
		
	}
	
	/// <summary>
	/// Closes the dialog and re-enables input without changing any folder state.
	/// </summary>
	private void OnNoButtonClick() {
		UnLockPanel.SetActive(false);
		MaskPanel.SetActive(false);
		setIsFlickOK(true);
	}
	
	/// <summary>
	/// Update メソッド
	/// </summary>
	private void Update() {
		Vector2 vec = new Vector2(0.0f, 0.0f);
		
		// The swipe is read every frame, and a result read while isFlickOK is false is ignored.
		String flickResult = swipe.Flick(ref vec);
		Debug.Log(flickResult);
		
		if (isFlickOK) {
			// Directions are inverted. A right flick drags the row right, which shows the previous
			// folder, so it calls OnLeftButtonClick; likewise a down flick calls OnUpButtonClick.
			if (flickResult.Equals("right")) {
				OnLeftButtonClick();
			}
			else if (flickResult.Equals("left")) {
				OnRightButtonClick();
			}
			else if (flickResult.Equals("down")) {
				OnUpButtonClick();
			}
			else if (flickResult.Equals("up")) {
				OnDownButtonClick();
			}
		}
	}
}
