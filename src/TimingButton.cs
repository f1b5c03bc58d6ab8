/*
 * Three UI handlers that change the shared static TimingManager.timingValue and copy it back into
 * the "ValueSlider" slider. The plus and minus buttons change it by 1. setSliderValue takes the
 * slider's current value.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class TimingButton : MonoBehaviour {

    private Slider valueSlider;     // スライダー

	// Use this for initialization
	void Start () {
        valueSlider = GameObject.Find("ValueSlider").GetComponent<Slider>();
	}

    /** プラスする*/
    public void plusTimingValue() {
        TimingManager.timingValue++;
        // A Slider clamps its value to its own min and max, so the slider can show a different
        // number from timingValue once that goes past the range.
        valueSlider.value = TimingManager.timingValue;
    }

    /** マイナスする*/
    public void minusTimingValue() {
        TimingManager.timingValue--;
        valueSlider.value = TimingManager.timingValue;
    }

    /** スライダー処理*/
    public void setSliderValue() {
        // Takes the value the user dragged to, then writes it back so the two stay equal.
        TimingManager.timingValue = valueSlider.value;
        valueSlider.value = TimingManager.timingValue;
    }

}
