using UnityEngine;

/// <summary>
/// Menu music and effects over CriAtomSource: one source for the BGM and one for the effects.
/// Lives across scene loads like MusicDataManager; a second SoundManager removes itself.
/// </summary>
public class SoundManager : SingletonMonoBehaviour<SoundManager>
{
	private const string BGM_CUE_SHEET = "CueSheet_1";	// 曲のキューシート
	private const string SE_CUE_SHEET = "CueSheet_0";	// 効果音のキューシート

	public CriAtomSource atomSourceBGM;		// BGM用 (シーンになければ自分に追加する)
	public CriAtomSource atomSourceSE;		// SE用 (シーンになければ自分に追加する)

	/// <summary>
	/// The music last started by PlayBGM. It stays set after a fade-out or StopBGM, because
	/// SelectMusic.Update still reads its end time while the next preview is on its way.
	/// </summary>
	public MusicData nowPlaying { get; private set; }

	private float bgmVolume = 1.0f;		// フェードしていない時のBGM音量
	private bool isFading;
	private float fadeTo;				// フェード後の音量
	private float fadeSpeed;			// 1秒あたりの音量変化
	private bool stopAfterFade;			// フェードアウト後に止める

	private void Awake()
	{
		if (this != SoundManager.Instance)
		{
			Destroy(this);
			return;
		}
		DontDestroyOnLoad(gameObject);
		// 保存された効果音量 (Config.Startが読むまでの分。以後はConfigの値で鳴る)
		Config.SeVolume = PreviewLabs.PlayerPrefs.GetInt("SeVolume", 9);

		if (atomSourceBGM == null)
		{
			atomSourceBGM = gameObject.AddComponent<CriAtomSource>();
			atomSourceBGM.cueSheet = BGM_CUE_SHEET;
			atomSourceBGM.androidUseLowLatencyVoicePool = true;
		}
		if (atomSourceSE == null)
		{
			atomSourceSE = gameObject.AddComponent<CriAtomSource>();
			atomSourceSE.cueSheet = SE_CUE_SHEET;
			atomSourceSE.androidUseLowLatencyVoicePool = true;
		}
	}

	// Steps the BGM volume of a running fade.
	private void Update()
	{
		if (!isFading)
		{
			return;
		}
		atomSourceBGM.volume = Mathf.MoveTowards(atomSourceBGM.volume, fadeTo, fadeSpeed * Time.deltaTime);
		if (atomSourceBGM.volume == fadeTo)
		{
			isFading = false;
			if (stopAfterFade)
			{
				atomSourceBGM.Stop();
			}
		}
	}

	private void Fade(float to, float time, bool stop)
	{
		isFading = true;
		fadeTo = to;
		fadeSpeed = Mathf.Abs(to - atomSourceBGM.volume) / time;
		stopAfterFade = stop;
	}

	/// <summary>
	/// Plays md's cue from its start time (a preview starts there), looping when asked, and fades
	/// it in over fadeTime when asked.
	/// </summary>
	public void PlayBGM(MusicData md, bool loop, bool fadeIn, float fadeTime)
	{
		isFading = false;
		atomSourceBGM.Stop();
		atomSourceBGM.startTime = md.getStartTime();
		atomSourceBGM.loop = loop;
		atomSourceBGM.volume = fadeIn ? 0f : bgmVolume;
		atomSourceBGM.Play(md.getKyokumei());
		nowPlaying = md;
		if (fadeIn)
		{
			Fade(bgmVolume, fadeTime, false);
		}
	}

	// フェードアウトして止める
	public void BGMFadeOut(float time)
	{
		Fade(0f, time, true);
	}

	public void StopBGM()
	{
		isFading = false;
		atomSourceBGM.Stop();
	}

	// 効果音 (音量は設定の0〜10)
	public void PlaySE(string name)
	{
		atomSourceSE.volume = Config.SeVolume / 10f;
		atomSourceSE.Play(name);
	}

	public void SetBGMVolume(float volume)
	{
		bgmVolume = volume;
		if (!isFading)
		{
			atomSourceBGM.volume = volume;
		}
	}

	// BGMの再生時間 (ms)
	public long GetBGMTime()
	{
		return atomSourceBGM.time;
	}
}
