using UnityEngine;

public class GameTimeGet : MonoBehaviour {

	public static float gameTime; //ゲーム全体の時間を格納

	// Use this for initialization
	void Start () {
		// Static, so it resets whenever a new instance starts.
		gameTime = 0.0f;
		
	}
	
	// Update is called once per frame
	void Update () {
		// Scaled deltaTime, so the count stops while timeScale is 0.
		gameTime += Time.deltaTime;
		
	}


}
