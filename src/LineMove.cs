/*
 * Slides this object horizontally from its local origin at 5.45 × GameInitializer.highSpeed units
 * per second. It moves left when named LineL and right otherwise, and it destroys the whole root
 * object once it passes x = ±9.
 */
using UnityEngine;

public class LineMove : MonoBehaviour
{
    float time;
    float direction;
    float Notespeed;
    float posY;
    string objectName;
    GameObject parentObj;
    // Use this for initialization
    void Start ()
    {
        Notespeed = 5.45f * GameInitializer.highSpeed;

        objectName = this.gameObject.name;
        parentObj = transform.root.gameObject;
        if(objectName == "LineL"){
            direction = -1;
        }else{
            direction = 1;
        }
        time = 0.0f;
    }

    // Update is called once per frame
    void Update ()
    {
        time += Time.deltaTime;
        float posX = time * Notespeed * direction;
        this.gameObject.transform.localPosition = new Vector3(posX, -0.5f, 0f);

        // At highSpeed 2 the speed is 10.9, so x = ±9 is reached after about 0.83 s.
        if(objectName == "LineL" && posX < -9f){
            Destroy(parentObj);
        }else if(objectName == "LineR" && posX > 9f){
            Destroy(parentObj);
        }
    }
}
