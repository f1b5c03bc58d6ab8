/*
 * Each frame shows the word for the static judge code that other code sets: 0 Miss, 1 Safe, 2
 * Right, 3 Amazing; any other value, including the starting -1, clears the text.
 */
using UnityEngine;
using UnityEngine.UI;

public class Judge : MonoBehaviour
{
    public static int judge = -1;

    void Update()
    {
        if (judge == 0)
        {
            GetComponent<Text>().text = "Miss";
        }
        else if (judge == 1)
        {
            GetComponent<Text>().text = "Safe";
        }
        else if (judge == 2)
        {
            GetComponent<Text>().text = "Right";
        }
        else if (judge == 3)
        {
            GetComponent<Text>().text = "Amazing";
        }
        else
        {
            GetComponent<Text>().text = string.Empty;
        }
    }
}
