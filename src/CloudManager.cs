/*
 * Keeps each player's best score per song and difficulty in the NCMB "ScoreRanking" class and
 * shows a top-10 list for the selected song. Name entry goes submitPlayerName → checkPlayerName →
 * savePlayerName, which writes the name to local prefs. The ranking button goes rankingButton →
 * destroyListContent → getScoreRanking → displayRanking, once per returned row. Every cloud call
 * is asynchronous, so its results arrive later in callbacks. When a query fails, the store and the
 * UI stay as they were.
 */
using UnityEngine;
using System.Collections.Generic;
using NCMB;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/**
 * CloudManager.cs
 * クラウドストレージ関連の制御を行う
 * 
 */
public class CloudManager : MonoBehaviour {

    public GameObject rankingPrefab;        // ランキングプレハブ
    private GameObject rankingObj;          // ランキングオブジェクト
    private const string PLAYER_NAME_KEY = "playerName";       // プレイヤー名セーブキー
    /// <summary>
    /// Only the insert branch of saveScoreRanking replaces this object, so it ends up holding the
    /// last row this component created.
    /// </summary>
    NCMBObject cloudObj = new NCMBObject("ScoreRanking");       // ランキング格納テーブル

    // Use this for initialization
    void Start () {
        // プレイヤーの名前をインプットフィールドにセット
        GameObject.Find("NameInput").GetComponent<InputField>().text = PreviewLabs.PlayerPrefs.GetString(PLAYER_NAME_KEY);
	}
    
    /**
     * 楽曲スコアランキングを更新する
     */
    public void saveScoreRanking(string musicName,string level,string playerName,int score){
        // Maps "0"/"1"/"2" to "Easy"/"Normal"/"Hard" and anything else to "None", so the stored
        // level is always one of these four strings.
        level = convertLevel(level);

        // 接続しランキング情報を取得
        NCMBQuery<NCMBObject> query = new NCMBQuery<NCMBObject> ("ScoreRanking");
        query.WhereEqualTo ("musicname", musicName);
        query.WhereEqualTo ("level", level);
        query.WhereEqualTo ("playername", playerName);

        // Runs when the query returns, after saveScoreRanking has already returned. The three
        // equality filters identify one row per song, level and player.
        query.FindAsync((List<NCMBObject> objList, NCMBException e) => {
            if (e != null) {
                //検索失敗時の処理

            } else {
                // 検索成功時の処理
                // データストアに列が該当なかった時は新規データを作成
                if (objList.Count == 0) {
                    cloudObj = new NCMBObject("ScoreRanking"); // a new row for each new entry
                    cloudObj["musicname"] = musicName;
                    cloudObj["level"] = level;
                    cloudObj["playername"] = playerName;
                    cloudObj["score"] = score;
                    cloudObj.SaveAsync();
                }
                // 既に同プレイヤーネームがあればスコアを更新する
                else {
                    // If several rows share the same song, level and name, only the first returned
                    // row is compared and updated.
                    int savedScore = System.Convert.ToInt32(objList[0]["score"]);
                    // The score only goes up. With 800 stored, 950 is saved and 700 is dropped.
                    if(score > savedScore){
                        objList[0]["score"] = score;
                        objList[0].SaveAsync();
                    }
                }
            }
        });
    }

    /**
     * 指定したプレイヤーネームを変更する
     */
    public void renamePlayerName(string previousName,string newName){

        NCMBQuery<NCMBObject> query = new NCMBQuery<NCMBObject> ("ScoreRanking");
        query.WhereEqualTo ("playername", previousName);

        query.FindAsync((List<NCMBObject> objList, NCMBException e) => {
            if (e != null) {
                //検索失敗時の処理
            } else {
                // 該当データがあれば名前を変更
                if (objList.Count > 0) {
                    // Renames the player in every matching row, across all songs and levels, and
                    // saves each row separately.
                    for (int i = 0; i < objList.Count; i++) {
                        objList[i]["playername"] = newName;
                        objList[i].SaveAsync();
                    }
                }
            }
        });
    }

    /** 指定したプレイヤー名があるか調べる*/
    public void checkPlayerName(string playerName){

        NCMBQuery<NCMBObject> query = new NCMBQuery<NCMBObject> ("ScoreRanking");
        query.WhereEqualTo ("playername", playerName);
        // Only the count is fetched, not the rows. A name counts as taken only once some score row
        // carries it, because registering writes it to local prefs alone.
        query.CountAsync((int count,NCMBException e)=>{
            //検索失敗時の処理
            if (e != null) {

            }
            else {
                // 指定した名前が0件
                if (count == 0) {
                    // Only an unused name is written to local prefs. A taken name leaves the saved
                    // name unchanged.
                    savePlayerName (playerName);
                    GameObject.Find ("Caution").GetComponent<Text> ().text = "登録しました";
                } 
                // 登録済み
                else {
                    GameObject.Find ("Caution").GetComponent<Text> ().text = "登録できません";
                }
            }

        });

    }
    /**
     * スコアランキングの情報を取得する
     */
    public void getScoreRanking(string musicName,string level){

        // ランキング情報取得
        NCMBQuery<NCMBObject> query = new NCMBQuery<NCMBObject> ("ScoreRanking");
        query.WhereEqualTo ("musicname", musicName);
        query.WhereEqualTo ("level", level);

        // 降順で並び変え
        query.OrderByDescending ("score");
        // The query sorts by score before the limit, so the rows are the ten highest, highest
        // first, with ties in server order.
        query.Limit = 10;

        query.FindAsync((List<NCMBObject> objList, NCMBException e) => {
            if (e != null) {
                //検索失敗時の処理
            } else {
                // 検索成功時の処理
                for (int i = 0; i < objList.Count; i++) {
                    string name = System.Convert.ToString(objList [i] ["playername"]);
                    int score = System.Convert.ToInt32(objList [i] ["score"]);
                    // Rank is the row position plus one, so ties still get different ranks.
                    displayRanking (i + 1, name, score);
                }
            }
        });


    }

    /**
     * スコアランキングを表示する
     */
    public void displayRanking(int i,string name,int score){
        // ランキングオブジェクトの生成
        rankingObj = Instantiate (rankingPrefab);
        // ランキングオブジェクトの座標・親の設定
        rankingObj.transform.SetParent(GameObject.Find("Content").transform, false);
        // 順位の設定
        rankingObj.transform.FindChild("RankValue").GetComponent<Text>().text = i.ToString();
        // スコアの設定
        rankingObj.transform.FindChild("RankScore").GetComponent<Text>().text = score.ToString();
        // プレイヤー名の設定
        rankingObj.transform.FindChild("RankName").GetComponent<Text> ().text = name;
    }

    /** レベル文字列を変換する*/
    private string convertLevel(string level){
        switch (level) {
        case "0":
            return "Easy";
        case "1":
            return "Normal";
        case "2":
            return "Hard";
        default:
            return "None";
        }
    }

    /** ランキングボタン処理*/
    public void rankingButton(){
        // Clears the old rows first, because displayRanking only appends.
        destroyListContent ();

        // 楽曲名、レベルを取得
        string musicName = MusicDataManager.Instance.selected.getKyokumei();
        // SelectMusic.level is turned into its string and mapped the same way as in
        // saveScoreRanking, so the query matches stored rows.
        string level = convertLevel (SelectMusic.level.ToString());

        getScoreRanking (musicName, level);
    }

    /** 選曲画面へ戻る*/
    public void backSenkyoku(){
        SceneManager.LoadScene ("SelectMusic");
    }

    /** プレイヤー名の入力後処理*/
    public void submitPlayerName(){

        /** 入力情報が空の場合は警告文*/
        string playerName = GameObject.Find ("NameInput").GetComponent<InputField> ().text;
        // Only an exactly empty string is rejected. A name made of spaces goes on to the
        // uniqueness check.
        if (playerName == string.Empty) {
            GameObject.Find ("Caution").GetComponent<Text> ().text = "名前を入力して下さい";
        }
        /** プレイヤー名の決定*/
        else {
            checkPlayerName (playerName);
        }
    }

    /** オブジェクトの削除*/
    private void destroyListContent(){
        // Destroy takes effect only at the end of the frame, so childCount and the child indexes
        // stay fixed while this loop runs.
        for (int i = 0; i < GameObject.Find ("Content").transform.childCount; i++) {
            Destroy (GameObject.Find ("Content").transform.GetChild (i).gameObject);
        }
    }

    /** プレイヤー名の保存*/
    private void savePlayerName(string s){
        // ResultManager reads "playerName" from the same store.
        PreviewLabs.PlayerPrefs.SetString (PLAYER_NAME_KEY, s);
        // Flush writes the value out at once, not leaving it pending in memory.
        PreviewLabs.PlayerPrefs.Flush ();
    }
}
