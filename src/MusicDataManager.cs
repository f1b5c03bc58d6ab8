/*
 * Holds the game's whole song catalogue in one instance that persists across scenes. Awake builds
 * three standalone tracks and a jagged Folders array. Row 0 holds seven instrument folders filled
 * here with songs. Row 1 holds thirteen level folders that start empty. UpdateLevelFolder fills
 * each level folder with every unlocked song from an unlocked instrument folder that has a
 * difficulty rated at that folder's level. It then rebuilds IsAvailableLevelFolder,
 * availableLevelFolderNumber and convert, which describe the non-empty level folders. Level
 * folders only reflect unlock state as of the last UpdateLevelFolder call, so it has to run again
 * after anything is unlocked.
 */
using UnityEngine;
using PreviewLabs;
using System;

public class MusicDataManager : SingletonMonoBehaviour<MusicDataManager>
{
	/// <summary>
	/// Length of Folders[0]. Both UpdateLevelFolder overloads walk exactly this many instrument
	/// folders, so a new instrument folder needs this raised and its slot filled in Awake.
	/// </summary>
	public const int FOLDER_NUMBER_INSTRUMENT = 7;
	/// <summary>
	/// Length of Folders[1]. Every slot must be non-null, because UpdateLevelFolder reads all
	/// thirteen.
	/// </summary>
	public const int FOLDER_NUMBER_LEVEL      = 13;
	/// <summary>
	/// Number of difficulties per song; getLevel is asked for indices 0, 1 and 2 in that order.
	/// </summary>
	public const int DIFFICULTY_NUMBER        = 3;
	private const string artist01 = "artist01";
	private const string artist02 = "artist02";
	private const string artist03 = "artist03";
	private const string artist04 = "artist04";
	private const string artist05 = "artist05";
	private const string artist06 = "artist06";
	private const string artist07 = "artist07";
	private const string artist08 = "artist08";
	private const string artist09 = "artist09";
	private const string artist10 = "artist10";
	private const string artist11 = "artist11";
	private const string artist12 = "artist12";
	private const string artist13 = "artist13";
	private const string artist14 = "artist14";
	public MusicData selected;
	public MusicData title;
	public MusicData senkyoku;
	public MusicData result;
	/// <summary>
	/// Folders[0] holds instrument folders and Folders[1] holds level folders. The row number
	/// matches the third FolderData constructor argument used in Awake (0 or 1), and the fourth
	/// argument repeats the slot index.
	/// </summary>
	public FolderData[][] Folders;
	/// <summary>
	/// Indexed like Folders[1]: true where that level folder held at least one song after the last
	/// UpdateLevelFolder call.
	/// </summary>
	public bool[] IsAvailableLevelFolder;
	/// <summary>
	/// Maps a position among the non-empty level folders to its index in Folders[1]. For example,
	/// if only Level 1, Level 4 and Level 8 have songs, convert is {0, 3, 7}.
	/// </summary>
	public int[] convert;
	/// <summary>
	/// Number of true entries in IsAvailableLevelFolder, which is also the length of convert.
	/// </summary>
	public int availableLevelFolderNumber;

	private void Awake()
	{
		// Only the first instance survives. A later copy removes just this component and returns
		// before rebuilding anything, so the existing catalogue is left untouched.
		if (this != MusicDataManager.Instance)
		{
			Destroy(this);
			return;
		}
		// Keeps this object, and every MusicData and FolderData built below, alive across scene
		// loads.
		DontDestroyOnLoad(gameObject);

		// These three tracks are never added to a folder, so UpdateLevelFolder never places them
		// in a level folder.
		title    = new MusicData(true, 0, "選曲", artist02, 0, 0, 0, 0, string.Empty, string.Empty, string.Empty, string.Empty, string.Empty, string.Empty, string.Empty);
		senkyoku = new MusicData(true, 0, "選曲BGM2artist07", artist07, 0, 0, 0, 0, string.Empty, string.Empty, string.Empty, string.Empty, string.Empty, string.Empty, string.Empty);
		result   = new MusicData(true, 0, "ResultBGM", artist02, 0, 0, 0, 0, string.Empty, string.Empty, string.Empty, string.Empty, string.Empty, string.Empty, string.Empty);

		// Both rows must be completely filled before the UpdateLevelFolder call at the end of
		// Awake, since it reads every slot.
		Folders = new FolderData[2][];
		Folders[0] = new FolderData[FOLDER_NUMBER_INSTRUMENT];
		Folders[1] = new FolderData[FOLDER_NUMBER_LEVEL];
		
		// instrument default
		Folders[0][0] = new FolderData(true, 0, 0, 0, "Piano");
		Folders[0][1] = new FolderData(true, 0, 0, 1, "Guitar");
		Folders[0][2] = new FolderData(true, 0, 0, 2, "Violin");
		// UpdateLevelFolder skips every song in a folder whose folderIsUnLocked is false, so such
		// songs stay out of the level folders until the folder is unlocked and the method runs
		// again.
		Folders[0][3] = new FolderData(false, 250, 0, 3, "Japanese");
		Folders[0][4] = new FolderData(false, 250, 0, 4, "Chiptune");
		Folders[0][5] = new FolderData(false, 250, 0, 5, "Asian");
		Folders[0][6] = new FolderData(false, 250, 0, 6, "Electric");

		// level default
		Folders[1][0]  = new FolderData(true, 0, 1, 0, "Level 1");
		Folders[1][1]  = new FolderData(true, 0, 1, 1, "Level 2");
		Folders[1][2]  = new FolderData(true, 0, 1, 2, "Level 3");
		Folders[1][3]  = new FolderData(true, 0, 1, 3, "Level 4");
		Folders[1][4]  = new FolderData(true, 0, 1, 4, "Level 5");
		Folders[1][5]  = new FolderData(true, 0, 1, 5, "Level 6");
		Folders[1][6]  = new FolderData(true, 0, 1, 6, "Level 7");
		Folders[1][7]  = new FolderData(true, 0, 1, 7, "Level 8");
		// Songs are matched against the label after "Level ", so "8+" is its own folder: a
		// difficulty rated "8+" lands here and not in Level 8.
		Folders[1][8]  = new FolderData(true, 0, 1, 8, "Level 8+");
		Folders[1][9]  = new FolderData(true, 0, 1, 9, "Level 9");
		Folders[1][10] = new FolderData(true, 0, 1, 10, "Level 9+");
		Folders[1][11] = new FolderData(true, 0, 1, 11, "Level 10");
		Folders[1][12] = new FolderData(true, 0, 1, 12, "Level 10+");
		
		// add Musics to piano folder
		Folders[0][0].addMusic(new MusicData(true, 0, "Fall into the sky", artist07, 175, 175f, 92.5f, 114, artist01, artist07, artist07, artist07, "1", "4", "8"));
		Folders[0][0].addMusic(new MusicData(true, 0, "Gelid Doll", artist01, 60, 60, 64, 87, artist11, artist01, artist01, artist01, "2", "3", "4"));
		Folders[0][0].addMusic(new MusicData(true, 0, "龍女 (piano arranged)", "artist15", 160, 160, 67f, 91, "artist16", artist13, artist01, artist01, "1", "5", "7"));
		Folders[0][0].addMusic(new MusicData(true, 0, "stairs", artist05, 196, 196, 38.5f, 68, artist12, artist01, artist01, artist01, "3", "5", "8"));
		Folders[0][0].addMusic(new MusicData(true, 0, "reverberation", artist02, 180, 180, 46.5f, 69, artist11, artist02, artist02, artist02, "1", "5", "6"));
		Folders[0][0].addMusic(new MusicData(true, 0, "春風のなかで", artist03, 175, 175, 72f, 92, "artist17", artist01, artist04, artist04, "1", "4", "8+"));
		// Any song whose getIsUnLocked is false is skipped when level folders are built, even if
		// its instrument folder is unlocked.
		Folders[0][0].addMusic(new MusicData(false, 100, "Awakening", artist04, 110, 140, 60, 87, artist08, artist04, artist04, artist04, "2", "5", "9"));
		Folders[0][0].addMusic(new MusicData(false, 200, "さくらスコール", "artist18", 174, 174, 92.5f, 137, "artist19", artist07, artist07, artist07, "1", "4", "8"));
		Folders[0][0].addMusic(new MusicData(false, 300, "siren", artist06, 140, 140, 73, 101, artist11, artist01, artist01, artist01, "5", "6", "9+"));

		// add Musics to guitar folder
		Folders[0][1].addMusic(new MusicData(true, 0, "up up up", artist02, 140, 140, 46, 74, artist08, artist02, artist02, artist02, "4", "6", "7"));
		Folders[0][1].addMusic(new MusicData(true, 0, "Fond Memories", artist04, 187, 187, 8, 29, "artist16", artist13, artist04, artist04, "1", "4", "8"));
		Folders[0][1].addMusic(new MusicData(true, 0, "サヨナラ残月恋愛譚", "artist15", 185, 185, 77, 103, "artist16", artist10, artist10, artist10, "3", "5", "8"));
		Folders[0][1].addMusic(new MusicData(true, 0, "I'M Longing For U", "artist20 (gt. artist21)", 140, 140, 85, 113, "artist22", artist04, artist04, artist04, "1", "3", "8+"));
		Folders[0][1].addMusic(new MusicData(true, 0, "Knight", artist03, 264, 264, 49, 66, "artist23", artist03, artist03, artist03, "3", "4", "9"));
		Folders[0][1].addMusic(new MusicData(false, 100, "Distant Canon", artist01, 100, 200, 64, 83, artist01, artist01, artist01, artist01, "2", "5", "8"));
		Folders[0][1].addMusic(new MusicData(false, 300, "Distorted Tears", "artist24", 220, 220, 38, 56, "artist24", artist03, artist03, artist03, "3", "6", "10"));
		Folders[0][1].addMusic(new MusicData(false, 1000, "Tezcatlipoca", artist07, 222, 222, 31, 49, artist09, artist07, artist07, artist07, "3", "8", "10+"));

		// add Musics to violin folder
		Folders[0][2].addMusic(new MusicData(true, 0, "End of this night", artist14, 175, 175, 91, 113, artist14, artist07, artist07, artist07, "2", "5", "7"));
		Folders[0][2].addMusic(new MusicData(true, 0, "めぬえっと", artist01, 100, 201, 17, 46, artist09, artist13, artist01, artist01, "4", "6", "7"));
		Folders[0][2].addMusic(new MusicData(true, 0, "Impatience", artist02, 150, 150, 37, 55, artist11, "artist25", "artist25", "artist25", "3", "5", "8"));
		Folders[0][2].addMusic(new MusicData(true, 0, "Misty mistress", "artist20", 140, 165, 85, 117, "artist16", artist03, artist03, artist03, "2", "3", "7"));
		Folders[0][2].addMusic(new MusicData(true, 0, "The World", "artist26", 165, 165, 86, 124, "artist26", artist07, artist07, artist07, "2", "5", "9"));
		Folders[0][2].addMusic(new MusicData(true, 0, "Lobende Tod", artist05, 182, 182, 79, 100, artist11, artist05, artist05, artist05, "2", "6", "8+"));
		Folders[0][2].addMusic(new MusicData(false, 150, "Wind-Up Space Ship", artist03, 170, 170, 22, 44, artist08, artist02, artist02, artist02, "1", "5", "9"));
		Folders[0][2].addMusic(new MusicData(false, 300, "Cercis", "artist18", 192, 192, 72, 94, "artist27", artist01, artist01, artist01, "4", "6", "10"));
		
		// add Musics to japanese(anison) folder
		Folders[0][3].addMusic(new MusicData(true, 0, "桜花繚乱 (Game size)", artist07, 175, 175, 25, 46, artist12, artist07, artist07, artist07, "1", "5", "9"));
		Folders[0][3].addMusic(new MusicData(true, 0, "躍リ咲ク華", artist05, 165, 165, 22, 45, artist11, artist05, artist05, artist05, "4", "6", "8"));
		Folders[0][3].addMusic(new MusicData(true, 0, "wahu-night", artist02, 155, 155, 41, 66, "artist28", artist10, artist10, artist10, "2", "4", "8+"));
		Folders[0][3].addMusic(new MusicData(true, 0, "化ケ狐", artist03, 147, 147, 18, 44, "artist29", artist03, artist03, artist03, "2", "4", "8"));
		Folders[0][3].addMusic(new MusicData(false, 150, "月夜ノ宴", artist04, 150, 180, 3.7f, 25, "artist28", artist01, artist01, artist01, "2", "4", "8+"));

		// add Musics to chiptune(8bit) folder
		Folders[0][4].addMusic(new MusicData(true, 0, "Retro map Medley", artist01, 125, 125, 3.7f, 34, artist08, artist01, artist01, artist01, "2", "3", "5"));
		Folders[0][4].addMusic(new MusicData(true, 0, "chip chip bass", artist02, 177, 177, 49, 71, artist12, artist13, artist02, artist02, "1", "3", "7"));
		Folders[0][4].addMusic(new MusicData(true, 0, "colorful toy box", artist05, 210, 210, 24, 43, "いらすとや", artist05, artist05, artist05, "3", "6", "7"));
		Folders[0][4].addMusic(new MusicData(true, 0, "InterPlanet 5th Boss Rush", "artist18", 172, 172, 3.7f, 31, artist09, artist02, artist02, artist02, "2", "4", "8+"));
		Folders[0][4].addMusic(new MusicData(false, 100, "ペール・ターコイズ (in 8bit)", artist04, 180, 180, 59, 91, "artist30", artist04, artist04, artist04, "1", "5", "8+"));
		Folders[0][4].addMusic(new MusicData(false, 300, "Candy Struggle!! (Chiptune-ish ver)", artist14, 190, 190, 62, 85, "artist31", artist07, artist07, artist07, "3", "5", "9+"));
		
		// add Musics to asian folder
		Folders[0][5].addMusic(new MusicData(true, 0, "Blazing Girl", artist03, 182, 182, 77, 98, artist12, artist13, artist03, artist03, "1", "4", "8"));
		Folders[0][5].addMusic(new MusicData(true, 0, "華ノ大地", "artist18", 175, 175, 87, 120, "artist32", artist02, artist02, artist02, "2", "4", "6"));
		Folders[0][5].addMusic(new MusicData(true, 0, "Sichuan Style", artist07, 128, 128, 33, 55, artist08, artist07, artist07, artist07, "2", "6", "7"));
		Folders[0][5].addMusic(new MusicData(true, 0, "Asian Dancing Empire", artist05, 170, 170, 39.2f, 62, artist09, artist05, artist05, artist05, "2", "5", "9+"));
		Folders[0][5].addMusic(new MusicData(false, 150, "Blazing Girl (artist07 Remix)", "artist07", 190, 190, 65, 86, artist12, artist07, artist07, artist07, "5", "7", "9"));

		// add Musics to electric folder
		Folders[0][6].addMusic(new MusicData(true, 0,"Candy Struggle!!", artist14, 190, 190, 62, 85, "artist33", artist10, artist10, artist10, "2", "6", "9"));
		Folders[0][6].addMusic(new MusicData(true, 0,"luckyluckylucky", artist02, 180, 180, 26, 51, "artist31", artist02, artist02, artist02, "1", "6", "8"));
		Folders[0][6].addMusic(new MusicData(true, 0, "限界言語で優勝せえへん？", "artist15", 128, 128, 59.5f, 82, "artist31", artist01, artist01, artist01, "3", "5", "8"));
		Folders[0][6].addMusic(new MusicData(true, 0, "Dancer", artist06, 160, 160, 106, 130, artist11, artist02, artist02, artist02, "2", "5", "7"));
		Folders[0][6].addMusic(new MusicData(true, 0, "picnic day", artist01, 170, 182, 85, 107, "artist23", artist05, artist05, artist05, "2", "4", "8+"));
		Folders[0][6].addMusic(new MusicData(true, 0, "0_20k'sろりーたすぴーど", "artist24", 200, 200, 90, 120, "artist27", artist01, artist01, artist01, "3", "7", "10"));
		Folders[0][6].addMusic(new MusicData(false, 100, "ディラックの底で", "artist07 feat.artist31", 175, 175, 69, 103, "artist31", artist02, artist02, artist02,"1", "3", "7"));
		Folders[0][6].addMusic(new MusicData(false, 200, "ROTAT!ON", "artist34", 133, 133, 89, 119, "artist31", artist10, artist10, artist10, "2", "6", "9+"));
		Folders[0][6].addMusic(new MusicData(false, 300, "Raptus", artist03, 200, 200, 5.5f, 35, artist11, artist03, artist03, artist03, "4", "6", "10"));

		// update the level folders
		UpdateLevelFolder();
	}

	/// <summary>
	/// Rebuilds only the level folders whose label, the folder name without "Level ", equals easy,
	/// normal or hard, such as "4", "6" and "9+". Every other level folder keeps its earlier
	/// contents. Availability and convert are then recomputed over all thirteen folders. A null
	/// argument matches no folder.
	/// </summary>
	public void UpdateLevelFolder(string easy, string normal, string hard)
	{
		// initialize the level folders
		for (int i = 0; i < FOLDER_NUMBER_LEVEL; i++)
		{
			if (Folders[1][i].folderName.Replace("Level ", string.Empty).Equals(easy) ||
				Folders[1][i].folderName.Replace("Level ", string.Empty).Equals(normal) ||
				Folders[1][i].folderName.Replace("Level ", string.Empty).Equals(hard))
			{
				// Musics and Difficulties are cleared and appended together, so entry n of
				// Difficulties is the difficulty index under which entry n of Musics qualified.
				Folders[1][i].Musics.Clear();
				Folders[1][i].Difficulties.Clear();
				
				for (int j = 0; j < FOLDER_NUMBER_INSTRUMENT; j++)
				{
					if (Folders[0][j].folderIsUnLocked)
					{
						foreach (MusicData md in Folders[0][j].Musics)
						{
							if (md.getIsUnLocked())
							{
								for (int k = 0; k < DIFFICULTY_NUMBER; k++)
								{
									// The Contains check adds a song at most once per folder. If
									// two of its difficulties share this level, only the lower
									// difficulty index is recorded, because k rises and the first
									// match wins.
									if (Folders[1][i].Musics.Contains(md) == false)
									{
										// Matching is an exact string comparison. A song whose
										// getLevel returns "1", "4" and "8" for k = 0, 1 and 2
										// joins Level 1 with k = 0, Level 4 with k = 1 and Level 8
										// with k = 2. "8" never matches the "8+" folder.
										if (md.getLevel(k).Equals(Folders[1][i].folderName.Replace("Level ", string.Empty)))
										{
											Folders[1][i].addMusic(md);
											Folders[1][i].addDifficultyOfFolderLevel(k);
										}
									}
								}
							}
						}
					}
				}
			}
		}

		// select the folders on which Music exists
		IsAvailableLevelFolder = new bool[FOLDER_NUMBER_LEVEL];
		for (int i = 0; i < FOLDER_NUMBER_LEVEL; i++)
		{
			IsAvailableLevelFolder[i] = false;
		}
		availableLevelFolderNumber = 0;

		// A level folder counts as available when it holds at least one song, whichever overload
		// filled it.
		for (int i = 0; i < FOLDER_NUMBER_LEVEL; i++)
		{
			if (Folders[1][i].getMusicNumberInFolder() != 0)
			{
				IsAvailableLevelFolder[i] = true;
				availableLevelFolderNumber++;
			}
		}
		
		// convert an order into a index number corresponding to arrangement on Folders array
		convert = new int[availableLevelFolderNumber];
		// j advances only on available folders, so convert comes out in ascending order and
		// exactly availableLevelFolderNumber long.
		for (int i = 0, j = 0; i < FOLDER_NUMBER_LEVEL; i++)
		{
			if (IsAvailableLevelFolder[i])
			{
				convert[j++] = i;
			}
		}
	}

	/// <summary>
	/// Rebuilds all thirteen level folders from scratch. Awake calls this once, after the
	/// instrument folders are filled. It uses the same matching rules as the filtered overload.
	/// </summary>
	public void UpdateLevelFolder()
	{
		// initialize the level folders
		for (int i = 0; i < FOLDER_NUMBER_LEVEL; i++)
		{
			// Clearing first stops songs from a previous call from lingering in a folder they no
			// longer qualify for.
			Folders[1][i].Musics.Clear();
			Folders[1][i].Difficulties.Clear();
			
			for (int j = 0; j < FOLDER_NUMBER_INSTRUMENT; j++)
			{
				// Locked instrument folders and locked songs contribute nothing, however their
				// levels match.
				if (Folders[0][j].folderIsUnLocked)
				{
					foreach (MusicData md in Folders[0][j].Musics)
					{
						if (md.getIsUnLocked())
						{
							for (int k = 0; k < DIFFICULTY_NUMBER; k++)
							{
								if (Folders[1][i].Musics.Contains(md) == false)
								{
									if (md.getLevel(k).Equals(Folders[1][i].folderName.Replace("Level ", string.Empty)))
									{
										Folders[1][i].addMusic(md);
										Folders[1][i].addDifficultyOfFolderLevel(k);
									}
								}
							}
						}
					}
				}
			}
		}
		
		// select the folders on which Music exists
		IsAvailableLevelFolder = new bool[FOLDER_NUMBER_LEVEL];
		for (int i = 0; i < FOLDER_NUMBER_LEVEL; i++)
		{
			IsAvailableLevelFolder[i] = false;
		}
		availableLevelFolderNumber = 0;
		
		// Availability is recounted from zero on each call, so it always matches the folders just
		// rebuilt.
		for (int i = 0; i < FOLDER_NUMBER_LEVEL; i++)
		{
			if (Folders[1][i].getMusicNumberInFolder() != 0)
			{
				IsAvailableLevelFolder[i] = true;
				availableLevelFolderNumber++;
			}
		}
		
		// convert an order into a index number corresponding to arrangement on Folders array
		convert = new int[availableLevelFolderNumber];
		for (int i = 0, j = 0; i < FOLDER_NUMBER_LEVEL; i++)
		{
			if (IsAvailableLevelFolder[i])
			{
				convert[j++] = i;
			}
		}
	}
}
