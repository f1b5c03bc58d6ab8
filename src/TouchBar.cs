/*
 * Reports whether this object is touched this frame, counting an F or J key press as a touch, and
 * keeps a swiped flag that an event-handler callback sets.
 */
using UnityEngine;

public class TouchBar : MonoBehaviour{
    public int NoteCount;
    public int NoteDesCount;
    public bool swiped;

    void Start(){
        swiped = false;
    }

    public bool TouchObj(){

		// Either key returns true for every TouchBar that asks this frame, whatever its position.
		if(Input.GetKeyDown(KeyCode.F)){
			return true;//ObjがTouchされてたら、trueを返す
		}
		if(Input.GetKeyDown(KeyCode.J)){
			return true;//ObjがTouchされてたら、trueを返す
		}


		for(int i = 0; i < Input.touchCount; i++){
			Vector3 touchPosition =
				new Vector3(Input.GetTouch(i).position.x, Input.GetTouch(i).position.y, 0f);
			Vector3 worldPosition =
				Camera.main.ScreenToWorldPoint(touchPosition);

			Collider2D hit = Physics2D.OverlapPoint(worldPosition);//引数として、タップしているWorld座標上の位置を渡してやる
			if( hit ){
				GameObject chkObj = hit.gameObject;//Hitしてたら、Hitしたオブジェクトを代入
				if( chkObj == this.gameObject ){
					return true;//ObjがTouchされてたら、trueを返す
				}
			}
		}
		return false;
    }

    void GetSwiped(object sender,System.EventArgs e){
        swiped = true;
    }

}
