/*
 * Turns one mouse press and release into a swipe direction string. Flick is meant to be called
 * each frame. On button down it stores the press point; on button up it stores the release point,
 * copies it into EndPos and calls GetDirection. Positions are mapped from viewport coordinates
 * into a 1280 by 720 space centred on the screen.
 */
using UnityEngine;

public class MySwipeManager : MonoBehaviour
{
    private Vector3 touchStartPos, touchEndPos;
    private string direction = "none";
    private int canvasX = 1280;
    private int canvasY = 720;
    private int length = 200;

    void Start()
    {
    }

    // Update is called once per frame
    void Update()
    {

    }

    /// <summary>
    /// The axis with the larger movement wins. A move longer than 200 units along it gives right,
    /// left, up or down; anything shorter, or an exact diagonal, gives touch. For example, start
    /// (0,0) to end (250,100) gives right, while end (150,100) gives touch.
    /// </summary>
    void GetDirection()
    {
        float directionX = touchEndPos.x - touchStartPos.x;
        float directionY = touchEndPos.y - touchStartPos.y;

        if (Mathf.Abs(directionX) > Mathf.Abs(directionY))
        {
            if (directionX > length)
            {
                direction = "right";
            }
            else if (directionX < -length)
            {
                direction = "left";
            }
            else
            {
                direction = "touch";
            }
        }
        else if (Mathf.Abs(directionY) > Mathf.Abs(directionX))
        {
            if (directionY > length)
            {
                direction = "up";
            }
            else if (directionY < -length)
            {
                direction = "down";
            }
            else
            {
                direction = "touch";
            }
        }
        else
        {
            direction = "touch";
        }
    }

    /// <summary>
    /// Returns "none" on every frame without a release.
    /// </summary>
    public string Flick(ref Vector2 EndPos)
    {
        direction = "none";

        if (Input.GetMouseButtonDown(0))
        {
            Vector3 viewportPoint = Camera.main.ScreenToViewportPoint(Input.mousePosition);
            // Viewport (0.75, 0.5) maps to (320, 0).
            touchStartPos = new Vector3(canvasX * (viewportPoint.x - 0.5f), canvasY * (viewportPoint.y - 0.5f));
        }

        if (Input.GetMouseButtonUp(0))
        {
            Vector3 viewportPoint = Camera.main.ScreenToViewportPoint(Input.mousePosition);
            touchEndPos = new Vector3(canvasX * (viewportPoint.x - 0.5f), canvasY * (viewportPoint.y - 0.5f));
            EndPos = touchEndPos;
            GetDirection();
        }

        return direction;
    }
}
