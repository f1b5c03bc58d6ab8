/*
 * Each frame copies the shared static score into this object's Text, formatted by float ToString.
 */
using UnityEngine;
using UnityEngine.UI;

public class Score : MonoBehaviour
{
    public static float score = 0;

    void Start()
    {
    }

    void Update()
    {
        GetComponent<Text>().text = Score.score.ToString();
    }
}
