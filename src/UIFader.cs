using UnityEngine;
using System.Collections;

/// <summary>
/// Fades a panel through its CanvasGroup.alpha. FadeIn shows the panel and raises alpha from 0 to
/// 1; FadeOut lowers it to 0 and then hides the panel. A new fade replaces one still running.
/// Menus only (no caller fades while paused), so the fades run on game time.
/// </summary>
public class UIFader : MonoBehaviour
{
	public void FadeIn(GameObject obj, float time, float delay)
	{
		obj.SetActive(true);
		obj.GetComponent<CanvasGroup>().alpha = 0f;
		StopAllCoroutines();
		StartCoroutine(Fade(obj, 1f, time, delay));
	}

	public void FadeOut(GameObject obj, float time, float delay)
	{
		StopAllCoroutines();
		StartCoroutine(Fade(obj, 0f, time, delay));
	}

	private IEnumerator Fade(GameObject obj, float to, float time, float delay)
	{
		yield return new WaitForSeconds(delay);
		CanvasGroup group = obj.GetComponent<CanvasGroup>();
		float from = group.alpha;
		for (float t = 0f; t < time; t += Time.deltaTime)
		{
			group.alpha = from + (to - from) * t / time;
			yield return null;
		}
		group.alpha = to;
		// フェードアウト後は非表示
		if (to == 0f)
		{
			obj.SetActive(false);
		}
	}
}
