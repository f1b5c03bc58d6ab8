/*
 * Each frame sizes this gauge image to the shared static width by 16 units, and swaps its sprite
 * when ResultManager.score exceeds 2000 and again when it passes 5000.
 */
using UnityEngine;
using UnityEngine.UI;

public class GageContoroller : MonoBehaviour
{
    public static float width = 0;
    public Sprite ScoreGage2;
    public Sprite ScoreGage3;
    Image ScoreImage;

    void Start()
    {
        ScoreImage = GetComponent<Image>();
    }

    void Update()
    {
        RectTransform rt = GetComponent<RectTransform>();
        rt.sizeDelta = new Vector2(width, 16);

        if (ResultManager.score > 2000)
        {
            ScoreImage.sprite = ScoreGage2;
        }

        if (ResultManager.score > 5000)
        {
            ScoreImage.sprite = ScoreGage3;
        }

        // A width of 988 or more snaps to 990, and the new size shows from the next frame.
        if(width >= 990 - 2)
        {
            width = 990;
        }
    }
}
