/*
 * Holds one song's fixed details and its per-difficulty records, with three difficulty slots
 * indexed 0 to 2 in the order easy, normal, hard. The constructor fills the fixed details first,
 * then loads the records from PreviewLabs.PlayerPrefs under keys built from the song title, so the
 * title must already be set. save and the set and add methods update a record in memory and write
 * the same key back.
 */
using UnityEngine;

public class MusicData {
    /// <summary>
    /// Length of every per-difficulty array. Any dif outside 0–2 passed to a getter or setter
    /// throws IndexOutOfRangeException.
    /// </summary>
    const int DIF = 3; 

    string kyokumei;
    string artist;
    float lowBpm;
    float highBpm;
    int startTime;
    int endTime;

    string illustrator;
    string[] scoreMaker = new string[DIF];
    //♦1～99 
    string[] level = new string[DIF];
    int point;

    //曲ごとの記録
    bool isUnLocked;
    float[] highScore = new float[DIF];
    string[] clearRank = new string[DIF];
    int[] playCount = new int[DIF];
    bool[] isClear = new bool[DIF];
    bool[] isHardClear = new bool[DIF];
    bool[] isFullCombo = new bool[DIF];

    public MusicData(bool isUnLockedDefault, int point, string kyokumei, string artist, float lowbpm, float highbpm, float st, float et,  string ill, string sm0, string sm1, string sm2, string easy, string normal, string hard)
    {
        this.setBaseInfo(kyokumei, artist, lowbpm, highbpm, st, et, ill, sm0, sm1, sm2, easy, normal, hard, point);
        this.setChangeInfo(isUnLockedDefault);
    }

    public string getKyokumei()
    {
        return kyokumei;
    }

    public string getArtist()
    {
        return artist;
    }

    /// <summary>
    /// Uses an exact float comparison, so it is true only when both values are identical, e.g. 140
    /// and 140.
    /// </summary>
    public bool isBpmEqual()
    {
        if(this.lowBpm == this.highBpm)
        {
            return true;
        }
        return false;
    }

    public float getLowBpm()
    {
        return lowBpm;
    }

    public float getHighBpm()
    {
        return highBpm;
    }

    public int getStartTime()
    {
        return this.startTime;
    }

    public int getEndTime()
    {
        return this.endTime;
    }

    public string getIllustrator()
    {
        return illustrator;
    }

    public string getScoreMaker(int dif)
    {
        return scoreMaker[dif];
    }

    public string getLevel(int dif)
    {
        return level[dif];
    }

    public int getPoint()
    {
        return point;
    }

    public bool getIsUnLocked()
    {
        return this.isUnLocked;
    }

    public float getHighScore(int dif)
    {
        return highScore[dif];
    }

    public string getClearRank(int dif)
    {
        return this.clearRank[dif];
    }

    public int getPlayCount(int dif)
    {
        return this.playCount[dif];
    }

    public bool getIsClear(int dif)
    {
        return this.isClear[dif];
    }

    public bool getIsHardClear(int dif)
    {
        return this.isHardClear[dif];
    }

    public bool getIsFullCombo(int dif)
    {
        return this.isFullCombo[dif];
    }

    public void setBaseInfo(string kyokumei, string artist, float lowbpm, float highbpm, float st, float et, string ill, string sm0, string sm1, string sm2, string easy, string normal, string hard, int point)
    {
        this.kyokumei = kyokumei;
        this.artist = artist;
        this.lowBpm = lowbpm;
        this.highBpm = highbpm;
        // Seconds become whole milliseconds by truncation: 12.3456 becomes 12345.
        this.startTime = (int)(st * 1000);
        this.endTime = (int)(et * 1000);
        this.illustrator = ill;
        this.scoreMaker[0] = sm0;
        this.scoreMaker[1] = sm1;
        this.scoreMaker[2] = sm2;
        this.level[0] = easy;
        this.level[1] = normal;
        this.level[2] = hard;
        this.point = point;
    }

    public void setChangeInfo(bool isUnLockedDefault)
    {

        // Keys are the title followed by a suffix. For the title "Song" and difficulty 1, the high
        // score key is "Song_1_HighScore", and "Song_IsUnLocked" holds the unlock flag.
        isUnLocked = PreviewLabs.PlayerPrefs.GetBool(kyokumei + "_IsUnLocked", isUnLockedDefault);

        for (int i = 0; i < DIF; i++)
        {
            //スコア
            highScore[i] = PreviewLabs.PlayerPrefs.GetFloat(kyokumei + "_" + i + "_HighScore", 0);
            // Ranks come from the stored high score by descending thresholds. A score of 960000 is
            // below 970000 but at least 950000, so it gets "S"; any positive score under 700000
            // gets "D". clearRank is set only here, so it reflects the scores read at load.
            if (highScore[i] >= 990000)
            {
                clearRank[i] = "SSS";
            }
            else if (highScore[i] >= 970000)
            {
                clearRank[i] = "SS";
            }
            else if (highScore[i] >= 950000)
            {
                clearRank[i] = "S";
            }
            else if (highScore[i] >= 900000)
            {
                clearRank[i] = "A";
            }
            else if (highScore[i] >= 800000)
            {
                clearRank[i] = "B";
            }
            else if (highScore[i] >= 700000)
            {
                clearRank[i] = "C";
            }
            else if (highScore[i] > 0)
            {
                clearRank[i] = "D";
            }
            else if (highScore[i] == 0)
            {
                clearRank[i] = "未プレイってどうするの";
            }
            //プレイ回数
            playCount[i] = PreviewLabs.PlayerPrefs.GetInt(kyokumei + "_" + i + "_PlayCount", 0);

            //クリアフラグ類
            isClear[i] = PreviewLabs.PlayerPrefs.GetBool(kyokumei + "_" + i + "_IsClear", false);
            isHardClear[i] = PreviewLabs.PlayerPrefs.GetBool(kyokumei + "_" + i + "_IsHardClear", false);
            isFullCombo[i] = PreviewLabs.PlayerPrefs.GetBool(kyokumei + "_" + i + "_IsFullCombo", false);
        }
    }

    public void setIsUnLocked()
    {
        this.isUnLocked = true;
        PreviewLabs.PlayerPrefs.SetBool(kyokumei + "_IsUnLocked", true);
    }

    //各種記録をセーブするメソッド
    public void save(int dif, float score, bool isClear, bool isHardClear, bool isFullCombo)
    {
        // The high score is written only when beaten, and the play count always goes up by one.
        // Each flag is only ever set to true, so a failed play never clears an earlier clear or
        // full combo.
        setHighScore(score, dif);//ハイスコアが更新されたかどうかを確認するメソッド
        addPlayCount(dif);
        if (isClear)
        {
            setIsClear(dif);
        }
        if (isHardClear)
        {
            setIsHardClear(dif);
        }
        if (isFullCombo)
        {
            setIsFullCombo(dif);
        }
    }

    public void setHighScore(float score,int dif)
    {
        // The comparison is strictly greater, so a tie leaves the stored score untouched.
        if(score > highScore[dif])
        {
            highScore[dif] = score;
            PreviewLabs.PlayerPrefs.SetFloat(kyokumei + "_" + dif + "_HighScore", score);//現在のハイスコアをセーブ
        }
    }

    public void addPlayCount(int dif)
    {
        playCount[dif]++;
        PreviewLabs.PlayerPrefs.SetInt(kyokumei + "_" + dif + "_PlayCount", playCount[dif]);
    }

    public void setIsClear(int dif)
    {
        isClear[dif] = true;
        PreviewLabs.PlayerPrefs.SetBool(kyokumei + "_" + dif + "_IsClear", true);
    }

    public void setIsHardClear(int dif)
    {
        isHardClear[dif] = true;
        PreviewLabs.PlayerPrefs.SetBool(kyokumei + "_" + dif + "_IsHardClear", true);
    }

    public void setIsFullCombo(int dif)
    {
        isFullCombo[dif] = true;
        PreviewLabs.PlayerPrefs.SetBool(kyokumei + "_" + dif + "_IsFullCombo", true);
    }
}
