/*
 * Keeps a point balance in PreviewLabs.PlayerPrefs under "MyPoint", with a default of 500. Every
 * read reloads the stored value.
 */
using UnityEngine;
using PreviewLabs;

public class MyPoint
{
    private int mypoint;

    public MyPoint()
    {
        mypoint = PreviewLabs.PlayerPrefs.GetInt("MyPoint", 500);
    }

    public int getMyPoint()
    {
        this.mypoint = PreviewLabs.PlayerPrefs.GetInt("MyPoint", 500);
        return this.mypoint;
    }

    /// <summary>
    /// Adds to the stored total and saves it; a negative addition lowers it, with no lower bound.
    /// </summary>
    public void setMyPoint(int addition)
    {
        this.mypoint = getMyPoint() + addition;
        PreviewLabs.PlayerPrefs.SetInt("MyPoint", mypoint);
    }
}
