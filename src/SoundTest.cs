using UnityEngine;

public class SoundTest : MonoBehaviour
{
    public SoundManager sm;

	// Use this for initialization
    void Start()
    {
        sm = this.gameObject.GetComponent<SoundManager>();
	}
	
	// Update is called once per frame
	void Update () 
    {
 
	}

    public void SoundPlay()
    {
        // Looks the SoundManager up again instead of using the field set in Start.
        SoundManager sm = GetComponent<SoundManager>();
        sm.PlaySE("Clap1");
    }
}
