// Plays the editor's part: the objects of each scene of the game, built by name, and the prefabs its
// scripts instantiate. Art is blank: a Sprite named after the art.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public static class Scenes
{
	static Dictionary<string, GameObject> prefabs;
	// The objects of the scene being built, by name; inspector fields are filled from it by field name.
	static Dictionary<string, GameObject> named;

	static Scenes() { EngineHost.OnReset += () => prefabs = null; }

	/// <summary>The prefabs by name, made once after each EngineHost.Reset.</summary>
	public static Dictionary<string, GameObject> Prefabs
	{
		get { if (prefabs == null) MakePrefabs(); return prefabs; }
	}

	/// <summary>Builds the scene of that name (EngineHost.SceneBuilder).</summary>
	public static void Build(string name)
	{
		named = null;
		_ = Prefabs;
		named = new Dictionary<string, GameObject>();
		switch (name)
		{
			case "SelectFolder": SelectFolderScene(); break;
			case "SelectMusic": SelectMusicScene(); break;
			case "transOtoge": Obj("TransOtoge", null, typeof(TransOtoge)); break;
			case "Untitled": PlayScene(); break;
			case "Result": ResultScene(); break;
			case "Ranking": RankingScene(); break;
			case "Timing": TimingScreen(); break;
			default: throw new ArgumentException("no scene " + name);
		}
	}

	// ---- helpers ----

	/// <summary>A new object under parent (null: a root) with these components.</summary>
	public static GameObject Obj(string name, GameObject parent, params Type[] types)
	{
		var go = new GameObject(name);
		// Parented before the components are added, so a prefab's child never wakes.
		if (parent != null) go.transform.SetParent(parent.transform, false);
		foreach (Type t in types) go.AddComponent(t);
		if (named != null) named[name] = go;
		return go;
	}

	static GameObject At(GameObject go, float x, float y)
	{
		go.transform.localPosition = new Vector3(x, y, 0f);
		return go;
	}

	static Text Txt(string name, GameObject parent, string text = "")
	{
		Text t = Obj(name, parent, typeof(Text)).GetComponent<Text>();
		t.text = text;
		return t;
	}

	static GameObject Btn(string name, GameObject parent, UnityAction click = null)
	{
		GameObject go = Obj(name, parent, typeof(Image), typeof(Button));
		if (click != null) go.GetComponent<Button>().onClick.AddListener(click);
		return go;
	}

	// A panel that UIFader fades.
	static GameObject Panel(string name, GameObject parent)
	{
		return Obj(name, parent, typeof(Image), typeof(CanvasGroup), typeof(UIFader));
	}

	static Sprite Art(string name) { return new Sprite { name = name }; }

	static Sprite[] Arts(string name, int n)
	{
		var s = new Sprite[n];
		for (int i = 0; i < n; i++) s[i] = Art(name + i);
		return s;
	}

	static T Add<T>(string name, GameObject parent = null) where T : Component
	{
		T c = Obj(name, parent, typeof(T)).GetComponent<T>();
		FillByName(c, named);
		return c;
	}

	/// <summary>Fills a component's public field as the inspector does: with an object, a component of
	/// it, a sprite, or an array of these.</summary>
	public static void Fill(Component c, string field, object value)
	{
		FieldInfo f = c.GetType().GetField(field, BindingFlags.Public | BindingFlags.Instance);
		f.SetValue(c, As(value, f.FieldType));
	}

	static object As(object v, Type t)
	{
		if (t.IsArray && v is Array a)
		{
			Array r = Array.CreateInstance(t.GetElementType(), a.Length);
			for (int i = 0; i < a.Length; i++) r.SetValue(As(a.GetValue(i), t.GetElementType()), i);
			return r;
		}
		if (v is GameObject g && typeof(Component).IsAssignableFrom(t)) return g.GetComponent(t);
		return v;
	}

	// Every public field named like an object of values (or a prefab) gets it, so two scripts naming
	// the same field share one object; other Sprite and Material fields get blank art of their name.
	static void FillByName(Component c, Dictionary<string, GameObject> values)
	{
		foreach (FieldInfo f in c.GetType().GetFields(BindingFlags.Public | BindingFlags.Instance))
		{
			object v = values.TryGetValue(f.Name, out GameObject g) || Prefabs.TryGetValue(f.Name, out g) ? As(g, f.FieldType)
				: f.FieldType == typeof(Sprite) ? Art(f.Name)
				: f.FieldType == typeof(Material) ? new Material { name = f.Name } : null;
			if (v != null && f.FieldType.IsInstanceOfType(v)) f.SetValue(c, v);
		}
	}

	static GameObject MainCamera()
	{
		GameObject cam = Obj("Main Camera", null, typeof(Camera));
		cam.tag = "MainCamera";
		return cam;
	}

	// ---- prefabs ----

	static void MakePrefabs()
	{
		prefabs = new Dictionary<string, GameObject>();
		GameObject Prefab(string name, params Type[] types)
		{
			GameObject go = EngineHost.CreatePrefab(name);
			foreach (Type t in types) go.AddComponent(t);
			return prefabs[name] = go;
		}

		// Hit effects; the long note's one carries the animation events of DeleteAnimation.
		GameObject effect = Prefab("TouchEffect", typeof(SpriteRenderer));
		GameObject effect2 = Prefab("TouchEffect2", typeof(SpriteRenderer));
		GameObject longEffect = Prefab("LongEffect", typeof(SpriteRenderer), typeof(DeleteAnimation));
		Obj("LongParticle1", longEffect, typeof(SpriteRenderer));
		Obj("LongParticle2", longEffect, typeof(SpriteRenderer));

		// Notes: the judge on the root, the moving picture in a child (the long note moves as a whole
		// and its start and end are children).
		void Note(string name, Type des, string child)
		{
			GameObject note = Prefab(name, des, typeof(CriAtomSource));
			GameObject obj = Obj(child, note, typeof(SpriteRenderer), typeof(NoteMove));
			FillByName(note.GetComponent(des), new Dictionary<string, GameObject>
				{ { "NoteObj", obj }, { "touchEffect", effect }, { "touchEffect2", effect2 } });
		}
		Note("NoteSingle", typeof(NoteDesSingle), "NoteObj");
		Note("NoteDouble2", typeof(NoteDesSingle), "NoteObj");
		Note("NoteLongMiddle", typeof(NoteDesSlide), "NoteObj");
		Note("NoteSlide", typeof(NoteDesSlide), "NoteObj");
		Note("NoteSwipe", typeof(NoteDesSwipe), "NoteSwipeObj");
		GameObject longEnd = Prefab("NoteLongEnd", typeof(SpriteRenderer));
		GameObject noteLong = Prefab("NoteLong", typeof(NoteDesLong), typeof(NoteMove));
		GameObject longStart = Obj("NoteLongStart", noteLong, typeof(SpriteRenderer));
		FillByName(noteLong.GetComponent<NoteDesLong>(), new Dictionary<string, GameObject>
			{ { "NoteObj", longStart }, { "touchEffect", longEffect }, { "longEndObj", longEnd } });
		GameObject line = Prefab("Line");
		Obj("LineL", line, typeof(SpriteRenderer), typeof(LineMove));
		Obj("LineR", line, typeof(SpriteRenderer), typeof(LineMove));

		// The pause menu; its buttons are wired to the scene's PauseMenu.
		GameObject pause = Prefab("PauseMenu");
		Obj("PausePanel", pause, typeof(Image));
		PauseMenu Menu() { return UnityEngine.Object.FindObjectOfType<PauseMenu>(); }
		Txt("ResumeText", Btn("ResumeButton", pause, () => Menu().OffPauseMenu()), "Resume");
		Txt("RestartText", Btn("RestartButton", pause, () => Menu().RestartGame()), "Restart");
		Txt("BackText", Btn("BackButton", pause, () => Menu().BackSelectMenu()), "Back");

		Prefab("FullComboAnime", typeof(Text)).GetComponent<Text>().text = "FULL COMBO";
		Prefab("FailureAnime", typeof(Text)).GetComponent<Text>().text = "FAILURE";

		GameObject row = Prefab("RankingRow", typeof(Image));
		Txt("RankValue", row);
		Txt("RankScore", row);
		Txt("RankName", row);

		GameObject timing = Prefab("TimingNote", typeof(NoteDesTiming), typeof(NoteMove), typeof(SpriteRenderer));
		Fill(timing.GetComponent<NoteDesTiming>(), "touchEffect", effect);
	}

	// ---- scenes ----

	static void SelectFolderScene()
	{
		// The first scene's managers live on (DontDestroyOnLoad); SoundTest sits on the SoundManager.
		Obj("MusicDataManager", null, typeof(MusicDataManager));
		Obj("SoundManager", null, typeof(SoundManager), typeof(SoundTest));
		MainCamera();
		GameObject canvas = Obj("Canvas", null, typeof(Canvas));
		// Five folder buttons one step (420) apart with the centre at x 0, the level row one step (50) below.
		var inst = new GameObject[5];
		var level = new GameObject[5];
		var locked = new GameObject[5];
		var names = new Text[5];
		for (int i = 0; i < 5; i++)
		{
			inst[i] = At(Obj("InstrumentFolder" + i, canvas, typeof(Image)), (i - 2) * 420f, 0f);
			locked[i] = Obj("LockedFolder" + i, inst[i], typeof(Image), typeof(CanvasGroup), typeof(UIFader));
			Txt("Lock" + i, locked[i], "LOCKED");
			level[i] = At(Obj("LevelFolder" + i, canvas, typeof(Image)), (i - 2) * 420f, -50f);
			names[i] = Txt("LevelFolderName" + i, level[i]);
		}
		Txt("FolderName", canvas);
		At(Btn("SquareButton", canvas), 0f, 0f);
		At(Btn("LeftButton", canvas), -560f, 0f);
		At(Btn("RightButton", canvas), 560f, 0f);
		At(Btn("UpButton", canvas), 0f, 250f);
		At(Btn("DownButton", canvas), 0f, -250f);
		GameObject needKey = Obj("NeedKey", canvas, typeof(Image));
		Txt("NeedText", needKey);
		Txt("HaveText", needKey);
		Btn("SoundTestButton", canvas, () => SoundManager.Instance.GetComponent<SoundTest>().SoundPlay());
		FadeMaskAndUnlock(canvas, "ReturnButton");

		SelectFolder sf = Add<SelectFolder>("SelectFolder");
		Fill(sf, "InstrumentFolderButtons", inst);
		Fill(sf, "LevelFolderButtons", level);
		Fill(sf, "LockedFolder", locked);
		Fill(sf, "LevelFolderName", names);
		Fill(sf, "InstrumentFolderSprites", new[] { "Piano", "Guitar", "Violin", "Japanese", "Chiptune", "Asian", "Electric" }
			.Select(n => Art("Folder" + n)).ToArray());
	}

	// The fade panel, the mask, and the unlock dialog drawn over the mask, which stays up while it is open.
	static void FadeMaskAndUnlock(GameObject canvas, string returnButton)
	{
		Panel("FadePanel", canvas);
		Obj("MaskPanel", canvas, typeof(Image));
		GameObject unlock = Panel("UnLockPanel", canvas);
		Txt("UnLockText1", unlock);
		Txt("UnLockText2", unlock);
		Txt("UnLockText3", unlock);
		Obj("Key2", unlock, typeof(Image));
		Btn("YesButton", unlock);
		Btn("NoButton", unlock);
		Btn(returnButton, unlock);
	}

	static Toggle[] DifToggles(GameObject parent, string suffix)
	{
		ToggleGroup group = Obj("DifToggleGroup" + suffix, parent, typeof(ToggleGroup)).GetComponent<ToggleGroup>();
		var toggles = new Toggle[3];
		string[] difs = { "Easy", "Normal", "Hard" };
		for (int i = 0; i < 3; i++)
		{
			toggles[i] = Obj(difs[i] + suffix, group.gameObject, typeof(Toggle)).GetComponent<Toggle>();
			toggles[i].group = group;
			Obj("Kazari", Obj("Background", toggles[i].gameObject, typeof(Image)), typeof(Image));
		}
		toggles[0].isOn = true;	// a group as the editor leaves it: one toggle, Easy, on
		return toggles;
	}

	static void SelectMusicScene()
	{
		MainCamera();
		GameObject canvas = Obj("Canvas", null, typeof(Canvas));
		Obj("MainBook", canvas, typeof(Book), typeof(AutoFlip));
		// The front page and its "1" twin, the page being turned in.
		foreach (string s in new[] { "", "1" })
		{
			foreach (string t in new[] { "Kyokumei", "Artist", "BPM", "Illustrator", "ScoreMaker", "LevelText", "HighScore" })
				Txt(t + s, canvas);
			Obj("JacketImage" + s, canvas, typeof(Image));
			Txt("Locked" + s, Obj("LockedJacket" + s, canvas, typeof(Image), typeof(CanvasGroup), typeof(UIFader)), "LOCKED");
			GameObject needKey = Obj("NeedKey" + (s == "" ? "" : "2"), canvas, typeof(Image));
			Txt("NeedText" + (s == "" ? "" : "2"), needKey);
			Txt("HaveText" + (s == "" ? "" : "2"), needKey);
		}
		Toggle[] dif = DifToggles(canvas, ""), dif1 = DifToggles(canvas, "1");
		// The jacket starts the play; the corners: migiue settings, migishita tutorial, hidariue back.
		Btn("JacketButton", canvas);
		At(Btn("migiue", canvas), 500f, 300f);
		At(Btn("migishita", canvas), 500f, -300f);
		At(Btn("hidariue", canvas), -500f, 300f);
		At(Btn("hidarishita", canvas), -500f, -300f);
		At(Btn("LeftButton", canvas), -560f, 0f);
		At(Btn("RightButton", canvas), 560f, 0f);

		GameObject config = Panel("ConfigPanel", canvas);
		foreach (string t in new[] { "Speed", "Calib", "SeVolume" })
		{
			Txt(t + "Text", config);
			Btn(t + "UpButton", config);
			Btn(t + "DownButton", config);
		}
		Obj("AutoToggle", config, typeof(Toggle));
		Obj("HardToggle", config, typeof(Toggle));
		Btn("KeyUpButton", config);
		Btn("ReturnFromConfigButton", config);
		Panel("ConfigMaskPanel", canvas);

		GameObject tutorial = Panel("TutorialPanel", canvas);
		Obj("TutorialImage", tutorial, typeof(Image));
		Btn("TutorialButton", tutorial);

		FadeMaskAndUnlock(canvas, "UnLockReturnButton");

		SelectMusic sm = Add<SelectMusic>("SelectMusic");
		Fill(sm, "DifToggle", dif);
		Fill(sm, "DifToggle1", dif1);
		Fill(sm, "TutorialSprites", Arts("Tutorial", 4));
		Fill(sm, "NormalMarks", Arts("NormalMark", 3));
		Fill(sm, "ClearMarks", Arts("ClearMark", 3));
		Fill(sm, "HardClearMarks", Arts("HardClearMark", 3));
		Add<Config>("Config");
	}

	static void PlayScene()
	{
		MainCamera();
		GameObject canvas = Obj("Canvas", null, typeof(Canvas));
		Obj("FadePanel", canvas, typeof(Image));
		Obj("BackGround", canvas, typeof(Image));
		foreach (string s in new[] { "TouchBarLineL", "TouchBarLineR", "TouchBarSideL", "TouchBarSideR", "Header", "GageBarBase", "GageBarLine" })
			Obj(s, canvas, typeof(Image));
		Obj("GageMeter", canvas, typeof(Image));
		Txt("Percent", canvas);
		Txt("Score", canvas);
		Txt("Combo", canvas);
		Obj("Judge", canvas, typeof(Image));
		Txt("AutoText", canvas, "AUTO");
		Txt("MusicName", canvas);
		Txt("MusicLevel", canvas);
		Txt("BGMTime(Debug)", canvas);
		Txt("GameTime(Debug)", canvas);
		foreach (string s in new[] { "P1Score", "P2Score", "P1Combo", "P2Combo", "P1Judge", "P2Judge" })
			Txt(s, canvas);
		// The small HUD widgets: Judge label, Score text, gauge width.
		Obj("JudgeLabel", canvas, typeof(Text), typeof(Judge));
		Obj("ScoreLabel", canvas, typeof(Text), typeof(Score));
		FillByName(Obj("GageWidth", canvas, typeof(Image), typeof(GageContoroller)).GetComponent<GageContoroller>(), named);

		// The bars at x = ±7, y = 2, 0, -2, -4 (NoteDes*'s arrays), the swipe areas just outside them.
		float[] ys = { 2f, 0f, -2f, -4f };
		foreach (string side in new[] { "L", "R" })
			for (int i = 0; i < 4; i++)
			{
				float x = side == "L" ? -7f : 7f;
				At(Obj("TouchBarBase" + side + (i + 1), null, typeof(TouchBar), typeof(BoxCollider2D)), x, ys[i])
					.GetComponent<BoxCollider2D>().size = new Vector2(1.5f, 2f);
				At(Obj("SwipeBase" + side + (i + 1), null, typeof(TouchBar), typeof(BoxCollider2D)), x * 1.2f, ys[i])
					.GetComponent<BoxCollider2D>().size = new Vector2(1.5f, 2f);
			}

		Add<GameTimeGet>("GameTimeGet");
		Add<GameInitializer>("GameInitializer");
		StatusUIManager status = Add<StatusUIManager>("StatusUIManager");
		Fill(status, "fullComboAnime", Prefabs["FullComboAnime"]);
		Fill(status, "failureAnime", Prefabs["FailureAnime"]);
		DebugManager debug = Add<DebugManager>("DebugManager");
		PauseMenu pause = Add<PauseMenu>("PauseMenu");
		Fill(pause, "pausePrefab", Prefabs["PauseMenu"]);
		Add<NoteMaker>("NoteMaker");

		Btn("PauseButton", canvas, pause.OnPauseMenu);
		GameObject menu = Obj("DebugMenu", canvas);
		Btn("DebugBackButton", menu, debug.backSelectMenu);
		Btn("DebugRestartButton", menu, debug.restartGame);
		Btn("AutoOnButton", menu, debug.onAutoDelete);
		Btn("AutoOffButton", menu, debug.offAutoDelete);
		Btn("DebugConfigButton", menu, debug.goConfigMenu);
	}

	static void ResultScene()
	{
		MainCamera();
		GameObject canvas = Obj("Canvas", null, typeof(Canvas));
		Obj("FadePanel", canvas, typeof(Image));
		Obj("Jacket", canvas, typeof(Image));
		Txt("MusicName", canvas);
		Txt("MusicLevel", canvas);
		Txt("Score", canvas);
		Txt("HighScore", canvas);
		Txt("Rank", canvas);
		Txt("MaxCombo", canvas);
		foreach (string s in new[] { "Amazing", "Right", "Safe", "Miss" }) Txt(s, canvas);
		Obj("GageMeter", canvas, typeof(Image));
		Txt("Percent", canvas);
		Obj("Clear", canvas, typeof(Image));
		// The full-combo label, clear until ResultManager fades it in.
		Image fullCombo = Obj("FullCombo", canvas, typeof(Image)).GetComponent<Image>();
		fullCombo.sprite = Art("FullCombo");
		fullCombo.color = new Color(1f, 1f, 1f, 0f);
		Txt("KeyValue", canvas);
		Txt("KeyDiff", canvas);
		Add<ResultManager>("ResultManager");
		var buttons = Add<SocialConnector.ResultButton>("ResultButton");
		Btn("Back", canvas, buttons.backSenkyoku);
		Btn("Retry", canvas, buttons.retryGame);
		Btn("TwitterShare", canvas, buttons.twitterShare);

		// The other share button, and the fade panel (clear until faded in); its score text is "Score".
		SNSShare share = Add<SNSShare>("SNSShare");
		Btn("SNSShareButton", canvas, share.twitterShare);
		GameObject fade = Obj("FadeManagerPanel", canvas, typeof(Image), typeof(FadeManager));
		fade.GetComponent<Image>().color = new Color(0f, 0f, 0f, 0f);
		FadeManager fm = fade.GetComponent<FadeManager>();
		Btn("FadeInButton", canvas, fm.FadeIn);
		Btn("FadeOutButton", canvas, fm.FadeOut);
		Btn("FadeShareButton", canvas, () => fm.StartCoroutine(fm.Share()));
	}

	static void RankingScene()
	{
		MainCamera();
		GameObject canvas = Obj("Canvas", null, typeof(Canvas));
		Obj("NameInput", canvas, typeof(Image), typeof(InputField));
		Txt("Caution", canvas);
		Obj("Content", canvas);
		CloudManager cloud = Add<CloudManager>("CloudManager");
		Fill(cloud, "rankingPrefab", Prefabs["RankingRow"]);
		Btn("SubmitButton", canvas, cloud.submitPlayerName);
		Btn("RankingButton", canvas, cloud.rankingButton);
		Btn("BackButton", canvas, cloud.backSenkyoku);
	}

	static void TimingScreen()
	{
		MainCamera();
		GameObject canvas = Obj("Canvas", null, typeof(Canvas));
		Obj("FadePanel", canvas, typeof(Image));
		foreach (string s in new[] { "BackGround", "TouchBarLineL", "TouchBarLineR", "TouchBarSideL", "TouchBarSideR", "Header" })
			Obj(s, canvas, typeof(Image));
		Txt("TimingValue", canvas);
		Obj("ValueSlider", canvas, typeof(Slider));
		Add<GameTimeGet>("GameTimeGet");
		Add<TimingScene>("TimingScene");
		Fill(Add<TimingManager>("TimingManager"), "timingNote", Prefabs["TimingNote"]);
		TimingButton tb = Add<TimingButton>("TimingButton");
		named["ValueSlider"].GetComponent<Slider>().onValueChanged.AddListener(v => tb.setSliderValue());
		Btn("PlusButton", canvas, tb.plusTimingValue);
		Btn("MinusButton", canvas, tb.minusTimingValue);
	}
}
