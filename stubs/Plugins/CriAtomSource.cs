// Stands in for CriAtomSource, the CRI ADX2 audio middleware's source component. No sound: Play
// records the cue and its loop flag and counts the play time in milliseconds of unscaled frame time.
using UnityEngine;

public class CriAtomSource : MonoBehaviour
{
	public enum Status { Stop, Playing }

	public string cueSheet;
	public bool androidUseLowLatencyVoicePool;
	public long startTime;
	public float volume = 1f;
	public bool loop;

	public Status status { get; private set; }
	public long time { get { return (long)playedMs; } }

	string cueName;
	double playedMs;
	bool paused;

	public void Play(string cueName)
	{
		this.cueName = cueName;
		status = Status.Playing;
		paused = false;
		playedMs = startTime;
		Debug.Log("CriAtomSource: play " + cueSheet + "/" + cueName + " volume " + volume + (loop ? " loop" : ""));
	}

	public void Stop() { status = Status.Stop; }

	public void Pause(bool sw) { paused = sw; }

	void Update()
	{
		if (status == Status.Playing && !paused) playedMs += Time.unscaledDeltaTime * 1000.0;
	}
}
