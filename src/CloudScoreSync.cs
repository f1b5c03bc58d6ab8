/*
 * Holds one score for a song, level and player and merges it into the NCMB "ScoreRanking" class.
 * If no row matches, it inserts one. If the held score is higher, it raises the stored score. If
 * not, the callback copies the stored best back into score. All of this happens asynchronously, so
 * score holds the merged value only after the query callback has run.
 */
using UnityEngine;
using System.Collections.Generic;
using NCMB;

public class CloudScoreSync : MonoBehaviour {

    NCMBObject cloudObj = new NCMBObject("ScoreRanking");   // ランキング格納テーブル

    /// <summary>
    /// Only sets the four properties. The values are sent to the cloud only when saveScoreRanking
    /// is called.
    /// </summary>
    public CloudScoreSync(string _musicName,string _level,string _playerName,int _score){
        musicName = _musicName;
        level = _level;
        playerName = _playerName;
        score = _score;
    }

    /** x:楽曲名 */
    public string musicName{ get; private set;}
    /** y:レベル */
    public string level { get; private set; }
    /** x:プレイヤー名 */
    public string playerName { get; private set; }
    /** y:スコア */
    public int score { get; set; }

    /**
     * 楽曲スコアランキングを更新する
     */
    public void saveScoreRanking(){

        // 接続しランキング情報を取得
        NCMBQuery<NCMBObject> query = new NCMBQuery<NCMBObject> ("ScoreRanking");
        // Level is used as given here, with no mapping, so it must already be in the stored form,
        // for example "Hard".
        query.WhereEqualTo ("musicname", musicName);
        query.WhereEqualTo ("level", level);
        query.WhereEqualTo ("playername", playerName);

        query.FindAsync((List<NCMBObject> objList, NCMBException e) => {
            if (e != null) {
                //検索失敗時の処理
                
            } else {
                // 検索成功時の処理
                // データストアに列が該当なかった時は新規データを作成
                if (objList.Count == 0) {
                    // A local object, so the cloudObj field keeps the object it was created with.
                    NCMBObject cloudObj = new NCMBObject("ScoreRanking");
                    cloudObj["musicname"] = musicName;
                    cloudObj["level"] = level;
                    cloudObj["playername"] = playerName;
                    cloudObj["score"] = score;
                    cloudObj.SaveAsync();
                }
                // 既に同プレイヤーネームがあればスコアを更新する
                else if (score > System.Convert.ToInt32(objList[0]["score"])) {
                    objList[0]["score"] = score;
                    objList[0].SaveAsync();
                }
                else {
                    // Stored 950 and held 700 leaves score at 950 once the callback runs. Equal
                    // scores also take this branch, so no save happens.
                    score = System.Convert.ToInt32(objList[0]["score"]);
                }
            }
        });
    }
}
