/*
 * Gives timing offsets for note display and playback. Each song name maps to a note-appearance
 * delay that includes the user's calibration, and a few songs have a BGM delay. Two lookups turn
 * speed values into extra offsets. getNoteDelayTime refreshes the shared calibration value first,
 * so its result always reflects the current Config.Calib.
 */
using UnityEngine;
using System.Collections.Generic;

// 遅延処理クラス

public class DelayManager : MonoBehaviour {

	private static Dictionary<string,int> ep;
	private static Dictionary<string,int> eq;

	/// <summary>
	/// Static and shared by every instance. setTimingDelay overwrites it each time getNoteDelayTime
	/// runs, so assignments made elsewhere last only until then.
	/// </summary>
	public static float myDelay = -150.0f;		// タイミング設定によって変化

	/**　ノーツの出現時間の遅延値
	 * ※ 曲ごとの値にタイミング設定のmyDelayを足して返す
	 */
    public float getNoteDelayTime(string musicName){
        // Runs before the lookup so myDelay already matches the current Config.Calib when it is
        // added.
        setTimingDelay();
        switch (musicName){
            // Each known song returns its base value plus myDelay. GelidDoll with Calib 0 gives
            // 2710 - 150 = 2560.
            case "GelidDoll" :            return 2710 + myDelay;
			case "reverberation":         return 3130 + myDelay;
			case "春風のなかで":           return 2770 + myDelay;
			case "Awakening":             return 2770 + myDelay;
			case "stairs":                return 2750 + myDelay;
			case "龍女(pianoarranged)":    return 2907 + myDelay;
			case "Fallintothesky":        return 4130 + myDelay;
			case "siren":                 return 623 + myDelay;
			case "さくらスコール":          return 3455 + myDelay;
			case "DistantCanon":          return 2755 + myDelay;
			case "upupup":                return 165 + myDelay;
			case "Knight":                return 2750 + myDelay;
			case "Tezcatlipoca":          return 4900 + myDelay;
			case "FondMemories":          return 2755 + myDelay;
			case "サヨナラ残月恋愛譚":      return 2770 + myDelay;
			case "I'MLongingForU":        return 2765 + myDelay;
			case "DistortedTears":        return 2770 + myDelay;
			case "めぬえっと":             return 4520 + myDelay;
			case "Impatience":            return 2970 + myDelay;
			case "Wind-UpSpaceShip":      return 4175 + myDelay;
			case "Endofthisnight":        return 2750 + myDelay;
			case "LobendeTod":            return 4030 + myDelay;
			case "Cercis":                return 3065 + myDelay;
			case "TheWorld":              return 4205 + myDelay;
			case "Mistymistress":         return 2770 + myDelay;
			case "wahu-night":            return 3155 + myDelay;
			case "化ケ狐":                 return 2750 + myDelay;
			case "月夜ノ宴":                return 2750 + myDelay;
			case "躍リ咲ク華":              return 4230 + myDelay;
			case "桜花繚乱(Gamesize)":       return 2750 + myDelay;
			case "RetromapMedley":        return 2750 + myDelay;
			case "chipchipbass":          return 2750 + myDelay;
			case "ペール・ターコイズ(in8bit)": return 2765 + myDelay;
			case "colorfultoybox":        return 3288 + myDelay;
			case "CandyStruggle!!(Chiptune-ishver)": return 2712 + myDelay;
			case "InterPlanet5thBossRush":return 2765 + myDelay;
			case "SichuanStyle":return 2750 + myDelay;
			case "AsianDancingEmpire":return 4379 + myDelay;
			case "BlazingGirl":return 2757 + myDelay;
			case "華ノ大地"   :return 2792 + myDelay;
			case "BlazingGirl(MassyRemix)":return 2752 + myDelay;
			case "darkcount":return 2755 + myDelay;
			case "0_20k'sろりーたすぴーど":return 2770 + myDelay;
			case "Dancer":return 7240 + myDelay;
			case "ROTAT!ON":return 2760 + myDelay;
			case "luckyluckylucky":return 4065 + myDelay;
			case "Raptus":return 2755 + myDelay;
			case "CandyStruggle!!":return 2755 + myDelay;
			case "限界言語で優勝せえへん？":return 2750 + myDelay;
			case "picnicday":return 4165 + myDelay;
			case "ディラックの底で":return 4165 + myDelay;
			case "みす合宿2015":return 3010 + myDelay;
			case "TheAsteriskWar":
				return 2750 + myDelay;
			
			// An unknown name returns 0 with no myDelay added, so calibration has no effect for
			// it.
			default :                     return 0;
        }
	}

	/** BGMの遅延秒数
	 * 
	*/
	public float getBGMDelayTime(string musicName) {
		// Every case here, even the explicit 0.0 ones, gives the same result as the default,
		// except GelidDoll and 化ケ狐.
		switch (musicName) {
			case "GelidDoll":             return 2800.0f;
			case "upupup":                return 0.0f;
			case "化ケ狐":                 return 1450.0f;
			case "月夜ノ宴":                return 0.0f;
			case "stairs":                return 0.0f;
			case "Fallintothesky":        return 0.0f;
			case "龍女(pianoarranged)":    return 0.0f;
			case "みす合宿2015":             return 0.0f;
			case "春風のなかで":            return 0.0f;
			default:                      return 0.0f;
		}
	}

	/** デバック用：HS別の時間差分を調べる（紅楼夢では770だったので、、）
	 * 
	*/
	public float getHighSpeedDelayTime(float highSpeed) {
		// Uses exact float equality. These literals are exact in binary, so they match when passed
		// as literals. Any other speed, for example 1.1, falls through to 0.
		if (highSpeed == 1.0f)  { return 000.0f; }
		if (highSpeed == 1.25f) { return 325.0f; }
		if (highSpeed == 1.5f)  { return 450.0f; }
		if (highSpeed == 1.75f) { return 575.0f; }
		if (highSpeed == 2.0f)  { return 700.0f; }
		if (highSpeed == 2.25f) { return 810.0f; }
		if (highSpeed == 2.5f)  { return 865.0f; }
		if (highSpeed == 2.75f) { return 910.0f; }
		if (highSpeed == 3.0f)  { return 960.0f; }
		return 0.0f;
	}
	/** 倍速キー遅延値
	 * 
	*/
	public float getSoflanDelay(float ratio) {
		if (ratio == 1.0f)  { return 000.0f; }
		if (ratio == 1.5f)  { return 450.0f; }
		if (ratio == 2.0f)  { return 700.0f; }
		if (ratio == 3.0f)  { return 1000.0f; }
		// The only ratio below 1 here, and the only one that gives a negative offset.
		if (ratio == 0.75f) { return -370.0f; }
		return 0.0f;
	}

	/** タイミングの設定値によってタイミングを変える*/
	private void setTimingDelay() {

		// 基準値の場合、-150固定
		if (Config.Calib == 0) {
			// At calibration 0 the formula below also gives -150, so this branch gives the same
			// result.
			myDelay = -150.0f;
		}

		// マイナスの場合、5足して現在の値を算出する
		else if (Config.Calib < 0) {
			// Each calibration step moves the delay by 5 in the opposite direction: Calib -2 gives
			// -150 + 10 = -140.
			myDelay = -150 - (Config.Calib * 5);
		}

		// プラスの場合、5引く
		else if (Config.Calib > 0) {
			// Same formula as the negative branch. Calib 3 gives -150 - 15 = -165.
			myDelay = -150 - (Config.Calib * 5);
		}
	}
}
