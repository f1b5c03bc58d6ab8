using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class TimingButton : MonoBehaviour {

    private Slider valieSlider;     // スライダー

	// Use this for initialization
	void Start () {
        valieSlider = GameObject.Find("ValueSlider").GetComponent<Slider>();
	}

    /** プラスする*/
    public void plusTimingValue() {
        TimingManager.timingValue++;
        valieSlider.value = TimingManager.timingValue;
    }

    /** マイナスする*/
    public void minusTimingValue() {
        TimingManager.timingValue--;
        valieSlider.value = TimingManager.timingValue;
    }

    /** スライダー処理*/
    public void setSliderValue() {
        TimingManager.timingValue = valieSlider.value;
        valieSlider.value = TimingManager.timingValue;
    }

}
