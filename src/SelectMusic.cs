/*
 * Drives a song-selection screen drawn as a two-page book. Start loads the chosen folder from
 * MusicDataManager, caches jacket sprites and fills two parallel sets of widgets, the plain-named
 * set and the set ending in 1, with the current song's details, lock state and per-difficulty
 * clear marks. Arrow buttons and horizontal flicks move musicNumber around the folder. Each move
 * fills one set at once, turns the page with AutoFlip and, after the flip delay, copies that set
 * into the other so both show the same song. MaskPanel and the static isFlickOK flag block input
 * during every transition, and timed DelayMethod callbacks lift them again. Jacket clicks either
 * hand the song to the play scene or open an unlock dialog, while Update loops a song preview and
 * then falls back to the folder BGM.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using UnityEngine.Audio;

/// <summary>
/// The static fields musicNumber, level, folder_type, folder_number and md outlive this component,
/// so the song position and difficulty carry into the next load of this scene until
/// OnReturnButtonClick resets musicNumber.
/// </summary>
public class SelectMusic : MonoBehaviour
{
	/// <summary>
	/// Book and Flip are both taken from MainBook in Start: Book holds the page sprites and
	/// currentPage, and Flip animates the page turns.
	/// </summary>
	private Book Book;
    private AutoFlip Flip;
    /// <summary>
    /// There are three toggles per page, indexed 0..2 with the same index as level and the
    /// per-level getters on MusicData. Only DifToggle gets a listener in Start, so DifToggle1 is
    /// updated from code alone.
    /// </summary>
    public Toggle[] DifToggle = new Toggle[3];
    public Toggle[] DifToggle1 = new Toggle[3];
    /// <summary>
    /// Index into nowFolder.Musics and Jackets. The arrow handlers keep it in 0..maxMusicNumber-1
    /// with modulo arithmetic.
    /// </summary>
    static int musicNumber = 0;
    FolderData nowFolder;
    int maxMusicNumber;
	/// <summary>
	/// folder_type is the outer index and folder_number the inner index into
	/// MusicDataManager.Folders. level is the difficulty 0..2. When folder_type is 1, level is
	/// overwritten from the folder's Difficulties entry for each song.
	/// </summary>
	public static int folder_type = 0, folder_number = 0, level = 0;

    public GameObject MainBook;
    public Sprite LeftPage;
    public Sprite RightPage;

    /// <summary>
    /// Plain-named texts are refilled by LoadLeft, and the copies ending in 1 are refilled by
    /// LoadRight. The matching Complete method then copies one set into the other.
    /// </summary>
    public Text Kyokumei;
    public Text Artist;
    public Text BPM;
    public Text Illustrator;
    public Text ScoreMaker;
    public Text LevelText;
    public Text HighScore;

    public Text Kyokumei1;
    public Text Artist1;
    public Text BPM1;
    public Text Illustrator1;
    public Text ScoreMaker1;
    public Text LevelText1;
    public Text HighScore1;

	public Button JacketButton;
    public Image JacketImage;
    public Image JacketImage1;
    /// <summary>
    /// Runs parallel to nowFolder.Musics and uses the same index as musicNumber. An entry stays
    /// null when Resources.Load finds no sprite under the built name.
    /// </summary>
    Sprite[] Jackets;
    public GameObject LockedJacket;
    public GameObject LockedJacket1;

    /// <summary>
    /// Start wires migiue to config, hidariue to return and migishita to the tutorial. hidarishita
    /// only takes part in the slide-out when config opens.
    /// </summary>
    public GameObject migiue;
    public GameObject migishita;
    public GameObject hidariue;
    public GameObject hidarishita;
    public GameObject RightButton;
    public GameObject LeftButton;
    public GameObject ConfigPanel;
    public GameObject MaskPanel;
    public GameObject ConfigMaskPanel;
    public GameObject FadePanel;
    
    public GameObject TutorialPanel;
    public Image TutorialImage;
    public Button TutorialButton;
    public Sprite[] TutorialSprites;

    /// <summary>
    /// Filled in Start from each toggle's Background child and that child's Kazari child. The
    /// Background sprite shows the clear state for that difficulty, and Kazari carries the
    /// full-combo overlay.
    /// </summary>
    GameObject[] DifToggleBgObj = new GameObject[3];
    GameObject[] DifToggleBgObj1 = new GameObject[3];
    Image[] DifToggleBgImage = new Image[3];
    Image[] DifToggleBgImage1 = new Image[3];
    GameObject[] DifToggleKazariObj = new GameObject[3];
    GameObject[] DifToggleKazariObj1 = new GameObject[3];
    Image[] DifToggleKazariImage = new Image[3];
    Image[] DifToggleKazariImage1 = new Image[3];
    /// <summary>
    /// Each mark array is indexed by difficulty, so the loops in Start, LoadRight and LoadLeft need
    /// at least three entries in each.
    /// </summary>
    public Sprite[] NormalMarks;
    public Sprite[] ClearMarks;
    public Sprite[] HardClearMarks;
    public Sprite FullComboClear;
    public Sprite FullComboHardClear;

    public GameObject UnLockPanel;
    public Text UnLockText1;
    public Text UnLockText2;
    public Text UnLockText3;
    public GameObject Key2;
    public GameObject YesButton;
    public GameObject NoButton;
    public GameObject UnLockReturnButton;
    public GameObject NeedKey;
    public GameObject NeedKey2;
    public Text NeedText;
    public Text NeedText2;
    public Text HaveText;
    public Text HaveText2;

    /// <summary>
    /// True while a song preview is playing. Update watches it to switch to the folder BGM, and
    /// OnReturnButtonClick checks it before fading the music.
    /// </summary>
    bool demo;
    /// <summary>
    /// moveLength is the local offset the corner and arrow buttons slide by when config opens. The
    /// times below are in seconds.
    /// </summary>
    float moveLength = 100;
    float configFadeTime = 0.5f;
    float fadeintime = 0.5f;
    float gamenFadetime = 0.5f;
    /// <summary>
    /// Start replaces this with PageFlipTime + 0.15, which is 0.65s, so the inspector value only
    /// lasts until Start runs.
    /// </summary>
    public float delayTime = 1f;
    float unlockTime = 1.3f;

    /// <summary>
    /// Supplies the player's point balance for the lock labels and the unlock dialog, and is
    /// charged on unlock.
    /// </summary>
    MyPoint mypoint;

    /// <summary>
    /// Only the swipe branch in Update reads this flag. The setter is static so it can be passed to
    /// DelayMethod as a callback, the same way MaskPanel.SetActive is.
    /// </summary>
    private static bool isFlickOK;
    static public void setIsFlickOK(bool b) {
        isFlickOK = b; 
    }

    void Awake()
    {
        // Set in Awake so the frame rate cap is in place before Start begins the fades and timed
        // callbacks.
        Application.targetFrameRate = 60;
    }

    void Start()
    {
        // The fade panel starts shown and fades out over gamenFadetime, which is 0.5s. Mask and
        // flicking stay off until the callbacks queued at the end of Start.
        FadePanel.SetActive(true);
        FadePanel.GetComponent<UIFader>().FadeOut(FadePanel, gamenFadetime, 0f);
        MaskPanel.SetActive(true);
        setIsFlickOK(false);
        Book = MainBook.GetComponent<Book>();
        Flip = MainBook.GetComponent<AutoFlip>();
        // Each toggle must have a child named Background, which in turn has a child named Kazari.
        // FindChild looks them up by name, so renaming either in the scene breaks this loop.
        for (int i = 0; i < 3; i++)
        {
            DifToggleBgObj[i] = DifToggle[i].transform.FindChild("Background").gameObject;
            DifToggleBgImage[i] = DifToggleBgObj[i].GetComponent<Image>();
            DifToggleBgObj1[i] = DifToggle1[i].transform.FindChild("Background").gameObject;
            DifToggleBgImage1[i] = DifToggleBgObj1[i].GetComponent<Image>();
            DifToggleKazariObj[i] = DifToggleBgObj[i].transform.FindChild("Kazari").gameObject;
            DifToggleKazariImage[i] = DifToggleKazariObj[i].GetComponent<Image>();
            DifToggleKazariObj1[i] = DifToggleBgObj1[i].transform.FindChild("Kazari").gameObject;
            DifToggleKazariImage1[i] = DifToggleKazariObj1[i].GetComponent<Image>();
        }
        // Added at runtime. Update polls its Flick result every frame.
        swipe = this.gameObject.AddComponent<MySwipeManager>();

        // Wires every button. NoButton and UnLockReturnButton share OnNoButtonClick because both
        // just close the unlock dialog.
        migiue.GetComponent<Button>().onClick.AddListener(OnConfigButtonClick);
        hidariue.GetComponent<Button>().onClick.AddListener(OnReturnButtonClick);
        JacketButton.onClick.AddListener(OnJacketButtonClick);
        migishita.GetComponent<Button>().onClick.AddListener(OnTutorialButtonClick);
        RightButton.GetComponent<Button>().onClick.AddListener(OnRightButtonClick);
        LeftButton.GetComponent<Button>().onClick.AddListener(OnLeftButtonClick);
        TutorialButton.onClick.AddListener(OnTutorialNextButtonClick);
        YesButton.GetComponent<Button>().onClick.AddListener(OnYesButtonClick);
        NoButton.GetComponent<Button>().onClick.AddListener(OnNoButtonClick);
        UnLockReturnButton.GetComponent<Button>().onClick.AddListener(OnNoButtonClick);
        for (int i = 0; i < 3; i++)
        {
            DifToggle[i].onValueChanged.AddListener(DifToggleOnClick);
        }
        // maxMusicNumber is the song count and the modulus that every later musicNumber step uses.
        nowFolder = MusicDataManager.Instance.Folders[folder_type][folder_number];
        maxMusicNumber = nowFolder.getMusicNumberInFolder();
        Debug.Log(maxMusicNumber);
        Jackets = new Sprite[maxMusicNumber];
        // The jacket path is the title with spaces removed, passed through CheckJacketName. For
        // example, a title "A B" loads "Jackets/AB".
        for (int i = 0; i < maxMusicNumber; i++)
        {
            string s = CheckJacketName(((MusicData)nowFolder.Musics[i]).getKyokumei().Replace(" ", string.Empty));
            Jackets[i] = Resources.Load<Sprite>("Jackets/" + s);
        }

        // Eight page sprites alternate, with even indices getting RightPage and odd indices
        // LeftPage. The arrow handlers reset currentPage to 4 before each turn, so every flip
        // starts from the same spread.
        Book.bookPages = new Sprite[8];
        for (int i = 0; i < Book.bookPages.Length; i++)
        {
            if (i % 2 == 0)
            {
                Book.bookPages[i] = RightPage;
            }
            else
            {
                Book.bookPages[i] = LeftPage;
            }
        }
        // Each page turn takes 0.5s over 20 frames. delayTime adds 0.15s of margin so the copy
        // step runs after the flip ends.
        Flip.PageFlipTime = 0.5f;
        Flip.TimeBetweenPages = Flip.PageFlipTime;
        Flip.AnimationFramesCount = 20;
        delayTime = Flip.PageFlipTime + 0.15f;
        mypoint = new MyPoint();
        Book.currentPage = 4;
        md = (MusicData)nowFolder.Musics[musicNumber];
        // The level is taken before the texts below are filled from it.
        if (folder_type == 0) //普通のフォルダの場合
        {
        }
        else if (folder_type == 1) //自動生成フォルダの場合
        {
            //自動生成フォルダならフォルダ番号がそのまま難易度のインデックスとして使われているのでそれを持ってくる
            level = (int)nowFolder.Difficulties[musicNumber];
        }
        Kyokumei.text = md.getKyokumei();
        Kyokumei1.text = md.getKyokumei();
        Artist.text = md.getArtist();
        Artist1.text = md.getArtist();
        // Shows one value when both BPMs match, otherwise "low～high". For example, 120 and 180
        // give "120～180".
        if (md.isBpmEqual())
        {
            BPM.text = md.getHighBpm().ToString();
            BPM1.text = md.getHighBpm().ToString();
        }
        else
        {
            BPM.text = md.getLowBpm() + "～" + md.getHighBpm();
            BPM1.text = md.getLowBpm() + "～" + md.getHighBpm();
        }
        LevelText.text = "Lv." + md.getLevel(level);
        LevelText1.text = "Lv." + md.getLevel(level);
        // The score is zero-padded to seven digits, so 12345 shows as "HI:0012345".
        HighScore.text = "HI:" + md.getHighScore(level).ToString("0000000");
        HighScore1.text = "HI:" + md.getHighScore(level).ToString("0000000");
        JacketImage.sprite = Jackets[musicNumber];
        JacketImage1.sprite = Jackets[musicNumber];
        // A locked song shows the lock cover with the needed and owned points. Alpha is set back
        // to 1 because an unlock fades this cover out.
        if (!md.getIsUnLocked())
        {
            LockedJacket.GetComponent<CanvasGroup>().alpha = 1;
            LockedJacket.SetActive(true);
            LockedJacket1.SetActive(true);
            NeedText.text = md.getPoint().ToString();
            NeedText2.text = md.getPoint().ToString();
            HaveText.text = mypoint.getMyPoint().ToString();
            HaveText2.text = mypoint.getMyPoint().ToString();
            NeedKey.SetActive(true);
            NeedKey2.SetActive(true);
        }
        else
        {
            LockedJacket.SetActive(false);
            LockedJacket1.SetActive(false);
            NeedKey.SetActive(false);
            NeedKey2.SetActive(false);
        }
        //Toggleのマークを設定
        for (int i = 0; i < 3; i++)
        {
            if (md.getIsHardClear(i))
            {
                DifToggleBgImage[i].sprite = HardClearMarks[i];
                DifToggleBgImage1[i].sprite = HardClearMarks[i];
                if (md.getIsFullCombo(i))
                {
                    DifToggleKazariImage[i].sprite = FullComboHardClear;
                    DifToggleKazariImage1[i].sprite = FullComboHardClear;
                    DifToggleKazariObj[i].SetActive(true);
                    DifToggleKazariObj1[i].SetActive(true);
                }
                else
                {
                    DifToggleKazariObj[i].SetActive(false);
                    DifToggleKazariObj1[i].SetActive(false);
                }
            }
            else if (md.getIsClear(i))
            {
                DifToggleBgImage[i].sprite = ClearMarks[i];
                DifToggleBgImage1[i].sprite = ClearMarks[i];
                if (md.getIsFullCombo(i))
                {
                    DifToggleKazariImage[i].sprite = FullComboClear;
                    DifToggleKazariImage1[i].sprite = FullComboClear;
                    DifToggleKazariObj[i].SetActive(true);
                    DifToggleKazariObj1[i].SetActive(true);
                }
                else
                {
                    DifToggleKazariObj[i].SetActive(false);
                    DifToggleKazariObj1[i].SetActive(false);
                }
            }
            else
            {
                DifToggleBgImage[i].sprite = NormalMarks[i];
                DifToggleBgImage1[i].sprite = NormalMarks[i];
                DifToggleKazariObj[i].SetActive(false);
                DifToggleKazariObj1[i].SetActive(false);
            }
        }

        Illustrator.text = md.getIllustrator();
        Illustrator1.text = md.getIllustrator();
        ScoreMaker.text = md.getScoreMaker(level);
        ScoreMaker1.text = md.getScoreMaker(level);
        // Turns on the toggle for the current level on both pages and enlarges its background to
        // 1.5; the other backgrounds keep their scene scale.
        DifToggle[level].isOn = true;
        DifToggle1[level].isOn = true;
        DifToggleBgObj[level].transform.localScale = new Vector3(1.5f, 1.5f);
        DifToggleBgObj1[level].transform.localScale = new Vector3(1.5f, 1.5f);

        ConfigPanel.SetActive(false);
        ConfigMaskPanel.SetActive(false);
        UnLockPanel.SetActive(false);

        TutorialPanel.SetActive(false);

        // With gamenFadetime at 0.5, the preview starts at 0.5s, and the mask and flicking are
        // released at 0.6s.
        StartCoroutine(this.DelayMethod(gamenFadetime, PlayBGMFirst)); // 内部でBGMが再生される
        StartCoroutine(this.DelayMethod<bool>(gamenFadetime + 0.1f, MaskPanel.SetActive, false));
        StartCoroutine(this.DelayMethod<bool>(gamenFadetime + 0.1f, setIsFlickOK, true));              
    }

    private void PlayBGMFirst()
    {
        SoundManager.Instance.PlayBGM(md, false, true, fadeintime);
        // Arms the end-of-preview check in Update.
        demo = true;
    }
    //曲Listにデータベースに入ってないジャケットを入力バグ対策
    private string CheckJacketName(string s)
    {
        switch (s)
        {
            case ("ペール・ターコイズ(in8bit)"):
                return "Paleturquoise(in8bit)";
           case ("春風のなかで"):
                return "harukazenonakade";
            case ("0_20k'sろりーたすぴーど"):
                return "LolitaSpeed";
            case ("限界言語で優勝せえへん？"):
                return "genkaigengo";
            case ("I'MLongingForU"):
                return "I'mLongingForU";
            case ("ディラックの底で"):
                return "Dirac_no_sokode";
          default:
                return s;
        }
    }
    /// <summary>
    /// 左隣の画像、テキスト、フォルダを読み込む
    /// </summary>
    private void LoadRight()
    {
        md = (MusicData)nowFolder.Musics[musicNumber];
        Kyokumei1.text = md.getKyokumei();
        Artist1.text = md.getArtist();
        if (md.isBpmEqual())
        {
            BPM1.text = md.getHighBpm().ToString();
        }
        else
        {
            BPM1.text = md.getLowBpm() + "～" + md.getHighBpm();
        }
        LevelText1.text = "Lv." + md.getLevel(level);
        HighScore1.text = "HI:" + md.getHighScore(level).ToString("0000000");
        JacketImage1.sprite = Jackets[musicNumber];
        if (!md.getIsUnLocked())
        {
            LockedJacket1.SetActive(true);
            NeedText2.text = md.getPoint().ToString();
            HaveText2.text = mypoint.getMyPoint().ToString();
            NeedKey2.SetActive(true);
        }
        else
        {
            LockedJacket1.SetActive(false);
            NeedKey2.SetActive(false);
        }
        for (int i = 0; i < 3; i++)
        {
            if (md.getIsHardClear(i))
            {
                DifToggleBgImage1[i].sprite = HardClearMarks[i];
                if (md.getIsFullCombo(i))
                {
                    DifToggleKazariImage1[i].sprite = FullComboHardClear;
                    DifToggleKazariObj1[i].SetActive(true);
                }
                else
                {
                    DifToggleKazariObj1[i].SetActive(false);
                }
            }
            else if (md.getIsClear(i))
            {
                DifToggleBgImage1[i].sprite = ClearMarks[i];
                if (md.getIsFullCombo(i))
                {
                    DifToggleKazariImage1[i].sprite = FullComboClear;
                    DifToggleKazariObj1[i].SetActive(true);
                }
                else
                {
                    DifToggleKazariObj1[i].SetActive(false);
                }
            }
            else
            {
                DifToggleBgImage1[i].sprite = NormalMarks[i];
                DifToggleKazariObj1[i].SetActive(false);
            }
        }

        // In automatic folders each song fixes its own difficulty. The matching toggle on the
        // second page is turned on, and its background alone is scaled up.
        if (folder_type == 1) //自動生成フォルダの場合
        {
            //自動生成フォルダならフォルダ番号がそのまま難易度のインデックスとして使われているのでそれを持ってくる
            level = (int)nowFolder.Difficulties[musicNumber];
            DifToggle1[level].isOn = true;
            for (int i = 0; i < 3; i++)
            {
                if (i == level)
                {
                    DifToggleBgObj1[i].transform.localScale = new Vector3(1.5f, 1.5f);
                }
                else
                {
                    DifToggleBgObj1[i].transform.localScale = new Vector3(1f, 1f);
                }
            }
        }
        Illustrator.text = md.getIllustrator();
        ScoreMaker.text = md.getScoreMaker(level);
    }
    /// <summary>
    /// 左隣の画像、テキスト、フォルダを表に移動する
    /// </summary>
    private void LoadRightComplete()
    {
        Kyokumei.text = Kyokumei1.text;
        Artist.text = Artist1.text;
        BPM.text = BPM1.text;
        LevelText.text = LevelText1.text;
        HighScore.text = HighScore1.text;
        JacketImage.sprite = JacketImage1.sprite;
        if (!md.getIsUnLocked())
        {
            LockedJacket.GetComponent<CanvasGroup>().alpha = 1;
            LockedJacket.SetActive(true);
            NeedText.text = NeedText2.text;
            HaveText.text = HaveText2.text;
            NeedKey.SetActive(true);
        }
        else
        {
            LockedJacket.SetActive(false);
            NeedKey.SetActive(false);
        }
        // Sprites are copied from the second page, while overlay visibility is read again from md
        // using getIsFullCombo alone.
        for (int i = 0; i < 3; i++)
        {
            DifToggleBgImage[i].sprite = DifToggleBgImage1[i].sprite;
            DifToggleKazariImage[i].sprite = DifToggleKazariImage1[i].sprite;
            if (md.getIsFullCombo(i))
            {
                DifToggleKazariObj[i].SetActive(true);
            }
            else
            {
                DifToggleKazariObj[i].SetActive(false);
            }
        }

        if (folder_type == 1) //自動生成フォルダの場合
        {
            DifToggle[level].isOn = true;
            for (int i = 0; i < 3; i++)
            {
                if (i == level)
                {
                    DifToggleBgObj[i].transform.localScale = new Vector3(1.5f, 1.5f);
                }
                else
                {
                    DifToggleBgObj[i].transform.localScale = new Vector3(1f, 1f);
                }
            }
            
        }
        Illustrator1.text = Illustrator.text;
        ScoreMaker1.text = ScoreMaker.text;
        // The old preview was faded out over delayTime when the arrow was pressed, so the new one
        // starts once that fade has had time to finish.
        SoundManager.Instance.PlayBGM(md, false, true, fadeintime);
        demo = true;
    }
    /// <summary>
    /// 右隣の画像、テキスト、フォルダを読み込む
    /// </summary>
    private void LoadLeft()
    {
        md = (MusicData)nowFolder.Musics[musicNumber];
        Kyokumei.text = md.getKyokumei();
        Artist.text = md.getArtist();
        if (md.isBpmEqual())
        {
            BPM.text = md.getHighBpm().ToString();
        }
        else
        {
            BPM.text = md.getLowBpm() + "～" + md.getHighBpm();
        }
        LevelText.text = "Lv." + md.getLevel(level);
        HighScore.text = "HI:" + md.getHighScore(level).ToString("0000000");
        JacketImage.sprite = Jackets[musicNumber];
        if (!md.getIsUnLocked())
        {
            LockedJacket.GetComponent<CanvasGroup>().alpha = 1;
            LockedJacket.SetActive(true);
            NeedText.text = md.getPoint().ToString();
            HaveText.text = mypoint.getMyPoint().ToString();
            NeedKey.SetActive(true);
        }
        else
        {
            LockedJacket.SetActive(false);
            NeedKey.SetActive(false);
        }
        for (int i = 0; i < 3; i++)
        {
            if (md.getIsHardClear(i))
            {
                DifToggleBgImage[i].sprite = HardClearMarks[i];
                if (md.getIsFullCombo(i))
                {
                    DifToggleKazariImage[i].sprite = FullComboHardClear;
                    DifToggleKazariObj[i].SetActive(true);
                }
                else
                {
                    DifToggleKazariObj[i].SetActive(false);
                }
            }
            else if (md.getIsClear(i))
            {
                DifToggleBgImage[i].sprite = ClearMarks[i];
                if (md.getIsFullCombo(i))
                {
                    DifToggleKazariImage[i].sprite = FullComboClear;
                    DifToggleKazariObj[i].SetActive(true);
                }
                else
                {
                    DifToggleKazariObj[i].SetActive(false);
                }

            }
            else
            {
                DifToggleBgImage[i].sprite = NormalMarks[i];
                DifToggleKazariObj[i].SetActive(false);
            }
        }

        if (folder_type == 1) //自動生成フォルダの場合
        {
            //自動生成フォルダならフォルダ番号がそのまま難易度のインデックスとして使われているのでそれを持ってくる
            level = (int)nowFolder.Difficulties[musicNumber];
            DifToggle[level].isOn = true;
            for (int i = 0; i < 3; i++)
            {
                if (i == level)
                {
                    DifToggleBgObj[i].transform.localScale = new Vector3(1.5f, 1.5f);
                }
                else
                {
                    DifToggleBgObj[i].transform.localScale = new Vector3(1f, 1f);
                }
            }
        }
        Illustrator1.text = md.getIllustrator();
        ScoreMaker1.text = md.getScoreMaker(level);
    }
    /// <summary>
    /// 右隣の画像、テキスト、フォルダを表に移動する
    /// </summary>
    private void LoadLeftComplete()
    {
        Kyokumei1.text = Kyokumei.text;
        Artist1.text = Artist.text;
        BPM1.text = BPM.text;
        LevelText1.text = LevelText.text;
        HighScore1.text = HighScore.text;
        JacketImage1.sprite = JacketImage.sprite;
        if (!md.getIsUnLocked())
        {
            LockedJacket1.GetComponent<CanvasGroup>().alpha = 1;
            LockedJacket1.SetActive(true);
            NeedText2.text = NeedText.text;
            HaveText2.text = HaveText.text;
            NeedKey2.SetActive(true);
        }
        else
        {
            LockedJacket1.SetActive(false);
            NeedKey2.SetActive(false);
        }
        for (int i = 0; i < 3; i++)
        {
            DifToggleBgImage1[i].sprite = DifToggleBgImage[i].sprite;
            DifToggleKazariImage1[i].sprite = DifToggleKazariImage[i].sprite;
            if (md.getIsFullCombo(i))
            {
                DifToggleKazariObj1[i].SetActive(true);
            }
            else
            {
                DifToggleKazariObj1[i].SetActive(false);
            }
        }

        if (folder_type == 1) //自動生成フォルダの場合
        {
            DifToggle1[level].isOn = true;
            for (int i = 0; i < 3; i++)
            {
                if (i == level)
                {
                    DifToggleBgObj1[i].transform.localScale = new Vector3(1.5f, 1.5f);
                }
                else
                {
                    DifToggleBgObj1[i].transform.localScale = new Vector3(1f, 1f);
                }
            }
        }
        Illustrator.text = Illustrator1.text;
        ScoreMaker.text = ScoreMaker1.text;
        SoundManager.Instance.PlayBGM(md, false, true, fadeintime);
        demo = true;
    }
    /// <summary>
    /// Steps to the next song. With one song the page is not turned, but the same song is still
    /// reloaded and its preview restarted.
    /// </summary>
    void OnRightButtonClick()
    {
        Book.currentPage = 4;
        MaskPanel.SetActive(true);
        setIsFlickOK(false);
        // Wraps at the end. With 5 songs, index 4 goes to 0.
        musicNumber = (musicNumber + 1) % maxMusicNumber;
        LoadRight();
        if (maxMusicNumber != 1 ){
            Flip.FlipRightPage();
        }    	
        SoundManager.Instance.BGMFadeOut(delayTime);
        // With delayTime at 0.65, the copy runs at 0.75s, and the mask and flicking are released
        // at 1.25s.
        StartCoroutine(this.DelayMethod(delayTime + 0.1f, LoadRightComplete));
        StartCoroutine(this.DelayMethod<bool>(delayTime + fadeintime + 0.1f, MaskPanel.SetActive, false));
        StartCoroutine(this.DelayMethod<bool>(delayTime + fadeintime + 0.1f, setIsFlickOK, true));
    }
    void OnLeftButtonClick()
    {
        Book.currentPage = 4;
        MaskPanel.SetActive(true);
        setIsFlickOK(false);
        // Adding maxMusicNumber keeps the left operand non-negative, because C# % keeps the sign
        // of the dividend. With 5 songs, 0 gives (0 - 1 + 5) % 5 = 4 instead of -1.
        musicNumber = (musicNumber - 1 + maxMusicNumber) % maxMusicNumber;
        LoadLeft();
		if (maxMusicNumber != 1) {
			Flip.FlipLeftPage();
		}    
        SoundManager.Instance.BGMFadeOut(delayTime);
        StartCoroutine(this.DelayMethod(delayTime + 0.1f, LoadLeftComplete));
        StartCoroutine(this.DelayMethod<bool>(delayTime + fadeintime + 0.1f, MaskPanel.SetActive, false));
        StartCoroutine(this.DelayMethod<bool>(delayTime + fadeintime + 0.1f, setIsFlickOK, true));
    }
    /// <summary>
    /// configボタンをクリックしたときの動作
    /// </summary>
    void OnConfigButtonClick()
    {
        MaskPanel.SetActive(true);
        setIsFlickOK(false);
        ConfigMaskPanel.GetComponent<UIFader>().FadeIn(ConfigMaskPanel, configFadeTime, 0f);
        ConfigPanel.GetComponent<UIFader>().FadeIn(ConfigPanel, configFadeTime, 0f);
        float migiuex = migiue.GetComponent<RectTransform>().localPosition.x;
        float hidariuex = hidariue.GetComponent<RectTransform>().localPosition.x;
        float ueY = migiue.GetComponent<RectTransform>().localPosition.y;
        float shitaY = migishita.GetComponent<RectTransform>().localPosition.y;
        float LeftX = LeftButton.GetComponent<RectTransform>().localPosition.x;
        float RightX = RightButton.GetComponent<RectTransform>().localPosition.x;
        float middleY = LeftButton.GetComponent<RectTransform>().localPosition.y;
        iTween.MoveTo(migiue, iTween.Hash("x", (migiuex + moveLength), "y", (ueY + moveLength), "time", configFadeTime, "easeType", iTween.EaseType.linear, "isLocal", true));
        iTween.MoveTo(migishita, iTween.Hash("x", (migiuex + moveLength), "y", (shitaY - moveLength), "time", configFadeTime, "easeType", iTween.EaseType.linear, "isLocal", true));
        iTween.MoveTo(hidariue, iTween.Hash("x", (hidariuex - moveLength), "y", (ueY + moveLength), "time", configFadeTime, "easeType", iTween.EaseType.linear, "isLocal", true));
        iTween.MoveTo(hidarishita, iTween.Hash("x", (hidariuex - moveLength), "y", (shitaY - moveLength), "time", configFadeTime, "easeType", iTween.EaseType.linear, "isLocal", true));
        //左右の矢印ボタンを移動
        iTween.MoveTo(LeftButton, iTween.Hash("x", (LeftX - moveLength), "y", middleY, "time", configFadeTime, "easeType", iTween.EaseType.linear, "isLocal", true));
        iTween.MoveTo(RightButton, iTween.Hash("x", (RightX + moveLength), "y", middleY, "time", configFadeTime, "easeType", iTween.EaseType.linear, "isLocal", true));

        StartCoroutine(this.DelayMethod<bool>(configFadeTime + 0.1f, MaskPanel.SetActive, false));
    }

    /// <summary>
    /// Opens the tutorial on its first sprite and resets the page counter.
    /// </summary>
    void OnTutorialButtonClick()
    {
        MaskPanel.SetActive(true);
        setIsFlickOK(false);
        tutorialCnt = 0;

        TutorialImage.sprite = TutorialSprites[0];
        TutorialPanel.GetComponent<UIFader>().FadeIn(TutorialPanel, configFadeTime, 0f);
        StartCoroutine(this.DelayMethod<bool>(configFadeTime + 0.1f, MaskPanel.SetActive, false));
    }

    /// <summary>
    /// Counts tutorial pages. Presses 1 to 3 show sprites 1 to 3, and the fourth press closes the
    /// panel, so TutorialSprites needs at least four entries.
    /// </summary>
    int tutorialCnt;
    void OnTutorialNextButtonClick()
    {
        tutorialCnt++;
        if(tutorialCnt >= 4)
        {
            MaskPanel.SetActive(true);
            TutorialPanel.GetComponent<UIFader>().FadeOut(TutorialPanel, configFadeTime, 0f);
            StartCoroutine(this.DelayMethod<bool>(configFadeTime + 0.1f, MaskPanel.SetActive, false));
            StartCoroutine(this.DelayMethod<bool>(configFadeTime + 0.1f, setIsFlickOK, true));

        }
        else
        {
            TutorialImage.sprite = TutorialSprites[tutorialCnt];
        }
    }
    /// <summary>
    /// 「楽曲一覧」ボタンをクリックしたときの動作
    /// </summary>
    void OnReturnButtonClick()
    {
        MaskPanel.SetActive(true);
        setIsFlickOK(false);
        musicNumber = 0;
        if (demo)
        {
            demo = false;
            SoundManager.Instance.BGMFadeOut(fadeintime);
        }
        FadePanel.GetComponent<UIFader>().FadeIn(FadePanel, gamenFadetime, 0f);
        StartCoroutine(this.DelayMethod<string>(gamenFadetime, SceneManager.LoadScene, "SelectFolder"));
    }
    /// <summary>
    /// 解禁確認で「はい」をクリックしたときの動作
    /// </summary>
    void OnYesButtonClick()
    {
        md.setIsUnLocked();
        mypoint.setMyPoint(-md.getPoint());
        PreviewLabs.PlayerPrefs.Flush();
        MusicDataManager.Instance.UpdateLevelFolder(md.getLevel(0), md.getLevel(1), md.getLevel(2));
        SoundManager.Instance.PlaySE("unlock");
        UnLockPanel.SetActive(false);
        LockedJacket.GetComponent<UIFader>().FadeOut(LockedJacket, unlockTime, 0.5f);
        LockedJacket1.SetActive(false);
        HaveText.text = mypoint.getMyPoint().ToString();
        HaveText2.text = mypoint.getMyPoint().ToString();
        NeedKey.SetActive(false);
        NeedKey2.SetActive(false);
        StartCoroutine(this.DelayMethod<bool>(unlockTime + 0.5f + 0.2f, MaskPanel.SetActive, false));
        StartCoroutine(this.DelayMethod<bool>(unlockTime + 0.5f + 0.2f, setIsFlickOK, true));
    }
    /// <summary>
    /// 解禁確認を閉じたときの動作
    /// </summary>
    void OnNoButtonClick()
    {
        UnLockPanel.SetActive(false);
        MaskPanel.SetActive(false);
        setIsFlickOK(true);
    }
    /// <summary>
    /// ジャケット画像をクリックしたときの動作
    /// </summary>
    void OnJacketButtonClick()
    {
        Debug.Log("Speed: " + Config.Speed);
        Debug.Log("Calib: " + Config.Calib);
        Debug.Log("Auto:  " + Config.Auto);
        MaskPanel.SetActive(true);
        setIsFlickOK(false);
        if (md.getIsUnLocked())
        {
            // 選択した楽曲を渡す
            MusicDataManager.Instance.selected = md;

            FadePanel.GetComponent<UIFader>().FadeIn(FadePanel, gamenFadetime, 0f);
            SoundManager.Instance.PlaySE("kyokukettei");
            SoundManager.Instance.StopBGM();
            StartCoroutine(this.DelayMethod<string>(gamenFadetime, SceneManager.LoadScene, "transOtoge"));
        }
        else
        {
            Debug.Log("この曲(" + md.getKyokumei() + ")の解禁には" + md.getPoint() + "ポイント必要です。");
            // The dialog branch depends on the balance. For example, with need 30 and a balance of
            // 50, Yes and No are shown; with a balance of 20, only the return button and Key2 are
            // shown.
            int need = md.getPoint();
            UnLockText1.text = "この曲の解禁には\n   " + need + " 必要です。";
            if (mypoint.getMyPoint() >= need)
            {
                UnLockText2.text = "曲を解禁しますか？";
                Key2.SetActive(false);
                YesButton.SetActive(true);
                NoButton.SetActive(true);
                UnLockReturnButton.SetActive(false);
            }
            else
            {
                UnLockText2.text = "   が足りないので曲を解禁する\nことができません。";
                Key2.SetActive(true);
                YesButton.SetActive(false);
                NoButton.SetActive(false);
                UnLockReturnButton.SetActive(true);
            }
            UnLockText3.text = "所持   " + mypoint.getMyPoint();
            UnLockPanel.SetActive(true);
        }
    }
    /// <summary>
    /// Toggleボタンをクリックしたときの動作リスナー
    /// </summary>
    void DifToggleOnClick(bool value)
    {
        MaskPanel.SetActive(true);
        setIsFlickOK(false);
        for (int i = 0; i < 3; i++)
        {
            if (DifToggle[i].isOn)
            {
                //levelを更新
                level = i;
                break;
            }
        }
        //一番前のToggleのサイズを大きくする
        for (int i = 0; i < 3; i++)
        {
            if (i == level)
            {
                iTween.ScaleTo(DifToggleBgObj[i], iTween.Hash("x", 1.5f, "y", 1.5f, "time", 0.3f, "easeType", iTween.EaseType.linear));
                DifToggleBgObj1[i].transform.localScale = new Vector3(1.5f, 1.5f);
            }
            else
            {
                iTween.ScaleTo(DifToggleBgObj[i], iTween.Hash("x", 1, "y", 1, "time", 0.3f, "easeType", iTween.EaseType.linear));
                DifToggleBgObj1[i].transform.localScale = new Vector3(1f, 1f);
            }
        }
        LevelText.text = "Lv." + md.getLevel(level);
        HighScore.text = "HI:" + md.getHighScore(level).ToString("0000000");
        ScoreMaker.text = md.getScoreMaker(level);
        ScoreMaker1.text = md.getScoreMaker(level);
        StartCoroutine(this.DelayMethod<bool>(1f * 0.4f, MaskPanel.SetActive, false));
        StartCoroutine(this.DelayMethod<bool>(1f * 0.4f, setIsFlickOK, true));
    }

    /// <summary>
    /// Runs once the preview has ended and switches to the folder's senkyoku BGM. demo is cleared
    /// so Update stops checking the preview time.
    /// </summary>
    void PlaySenkyokuBGM()
    {
        demo = false;
        SoundManager.Instance.PlayBGM(MusicDataManager.Instance.senkyoku, true, true, fadeintime);
    }

    /// <summary>
    /// The song currently shown. Start, LoadRight and LoadLeft assign it, and every handler reads
    /// it.
    /// </summary>
    public static MusicData md = null;
    MySwipeManager swipe;
    // Update is called once per frame
    void Update()
    {
        if (demo)
        {
            // When the preview reaches its song's end time, demo is cleared at once so this fires
            // only one time. The BGM then fades over 0.5s and the folder BGM starts 0.6s later.
            if (SoundManager.Instance.GetBGMTime() >= SoundManager.Instance.nowPlaying.getEndTime())
            {
                demo = false;
                SoundManager.Instance.BGMFadeOut(fadeintime);
                StartCoroutine(this.DelayMethod(fadeintime + 0.1f, PlaySenkyokuBGM));
            }
        }

        // スワイプ---------------------------------
        Vector2 endPos = new Vector2(0, 0);
        // Flick is polled on every frame, but its result is only acted on while isFlickOK is true.
        string result = swipe.Flick(ref endPos);
        print(result);

        if (isFlickOK == true)
        {
            // A right swipe goes to the previous song and a left swipe to the next, matching the
            // direction a page is dragged.
            if (result.Equals("right"))
            {
                OnLeftButtonClick();
            }
            else if (result.Equals("left"))
            {
                OnRightButtonClick();
            }
        }
    }
}
