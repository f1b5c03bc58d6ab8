/*
 * Holds one folder's number, type, name and point value, its lists of songs and difficulty levels,
 * and an unlocked flag kept in PreviewLabs.PlayerPrefs under the name plus "_IsUnLocked".
 */
using System.Collections;

public class FolderData
{
    public int folderNumber;
    public int folderType;
    public string folderName;
    public bool folderIsUnLocked;
    public int folderPoint;
    public ArrayList Musics = new ArrayList();
    public ArrayList Difficulties = new ArrayList();

    public FolderData(bool isUnLocked, int point, int type, int number, string name)
    {
        this.folderType = type;
        this.folderNumber = number;
        this.folderName = name;
        // The key is built from folderName, so the name must be set first. isUnLocked is only the
        // fallback when nothing is stored.
        this.folderIsUnLocked = PreviewLabs.PlayerPrefs.GetBool(folderName + "_IsUnLocked", isUnLocked);
        this.folderPoint = point;
    }

    //フォルダ解放状態をセーブするメソッド
    public void setIsUnLocked()
    {
        // Unlocking is one-way and is flushed to storage at once.
        this.folderIsUnLocked = true;
        PreviewLabs.PlayerPrefs.SetBool(folderName + "_IsUnLocked", true);
        PreviewLabs.PlayerPrefs.Flush();
    }

    public int getMusicNumberInFolder()
    {
        return this.Musics.Count;
    }

    public void addMusic(MusicData md)
    {
        Musics.Add(md);
    }

    public void addDifficultyOfFolderLevel(int dif)
    {
        Difficulties.Add(dif);
    }
}
