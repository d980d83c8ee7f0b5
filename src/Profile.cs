/*
 * Keeps the player's saved progress, items, unlocks, pet feed state and audio settings in public
 * fields, and copies them to and from PlayerPrefs under keys joined with '|'. Start sizes every
 * array from the counts on UIMidlt.myMidlt and then calls Load. Load fills each entry from its
 * key, or from a default when the key is absent. SaveAll writes every field back and flushes,
 * while SaveSetting, SaveItem and SaveBoss write only their own subsets with the same keys, so a
 * key renamed in one place must be renamed in Load and in every save method. Load and the save
 * methods index the arrays Start builds, so they rely on Start having run first.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Xml;

public class Profile : MonoBehaviour {
	//clear flag
	public int[][] levelProgress;
	//星星
	public int[][][] levelStars;
	//攻擊目標過關
	public bool[][][] levelObstacleClear;
	//擊敗敵人數量
	public int[][][] levelBestResult;

	//最高得分過關
	public int highscore;
	
	//Boss process
	public bool[] bossConquer;
	/// <summary>
	/// One counter per mode 0 level, shaped like levelStars[0]: the first index is the stage and
	/// the second the level within it. A missing key loads as 5, and the save methods write only
	/// values below 5, so 5 is the one value that needs no stored key.
	/// </summary>
	public int[][] bossChallengeCounter;
	
	//Item quentity
	public int goldenRabbit;
	/// <summary>
	/// Load sets this to 4 when no "Key" entry exists.
	/// </summary>
	public int key;
	/// <summary>
	/// Bread and milk both start at 40 when unsaved, while the remaining items start at 0.
	/// </summary>
	public int bread;
	public int milk;
	public int landmine;
	public int thunder;
	public int freeze;
	public int shackles;
	public int super;

	//charge tower unlocked
	public bool[] chargeTowerUnlocked;
	//charge skill unlocked
	public bool[] skillUnlocked;

	//feed
	public int[,] culPetState;

	//settings flag & value
	public bool bgmusicflag;
	/// <summary>
	/// Both flags default to true and are stored as 1 or 0, and Load reads only a stored 1 as true.
	/// </summary>
	public bool musicflag;
	/// <summary>
	/// Both volumes default to 1 and are stored as floats through SetFloat and GetFloat.
	/// </summary>
	public float bgvalue;
	public float musicvalue;

	/// <summary>
	/// Allocates every array before Load runs, because Load writes by index and would hit null
	/// arrays otherwise. Mode 0 keeps one row per stage, while modes 1 and 2 get a single row into
	/// which all their levels from every stage are flattened.
	/// </summary>
	void Start () {
		#region level
		
		// The outer index is the mode, and only indices 0, 1 and 2 are filled below, so modeCount
		// must be at least 3.
		levelProgress = new int[UIMidlt.myMidlt.modeCount][];
		levelProgress[0] = new int[UIMidlt.myMidlt.stageCount];
		levelProgress[1] = new int[1];
		levelProgress[2] = new int[1];
		
		levelStars = new int[UIMidlt.myMidlt.modeCount][][];
		levelStars[0] = new int[UIMidlt.myMidlt.stageCount][];
		levelStars[1] = new int[1][];
		levelStars[2] = new int[1][];
		
		levelObstacleClear = new bool[UIMidlt.myMidlt.modeCount][][];
		levelObstacleClear[0] = new bool[UIMidlt.myMidlt.stageCount][];
		levelObstacleClear[1] = new bool[1][];
		levelObstacleClear[2] = new bool[1][];
		
		levelBestResult = new int[UIMidlt.myMidlt.modeCount][][];
		levelBestResult[0] = new int[UIMidlt.myMidlt.stageCount][];
		levelBestResult[1] = new int[1][];
		levelBestResult[2] = new int[1][];
		
		// challenge and noway total levelCount[1] and levelCount[2] over all stages; for example,
		// levelCount[1] = {3, 4} gives challenge 7, so levelStars[1][0] holds 7 entries indexed 0
		// to 6.
		int challenge = 0;
		int noway = 0;
		
		for (int i = 0; i < UIMidlt.myMidlt.stageCount; i++)
		{
			levelStars[0][i] = new int[UIMidlt.myMidlt.levelCount[0][i]];
			levelObstacleClear[0][i] = new bool[UIMidlt.myMidlt.levelCount[0][i]];
			levelBestResult[0][i] = new int[UIMidlt.myMidlt.levelCount[0][i]];
			
			challenge += UIMidlt.myMidlt.levelCount[1][i];
			noway += UIMidlt.myMidlt.levelCount[2][i];
		}
		
		levelStars[1][0] = new int[challenge];
		levelStars[2][0] = new int[noway];
		
		levelObstacleClear[1][0] = new bool[challenge];
		levelObstacleClear[2][0] = new bool[noway];

		levelBestResult[1][0] = new int[challenge];
		levelBestResult[2][0] = new int[noway];
		
		#endregion
		
		#region Boss Data
		
		bossConquer = new bool[UIMidlt.myMidlt.bossCount];

		// Sized from levelCount[0], so boss counters follow the mode 0 level layout and do not
		// depend on bossCount.
		bossChallengeCounter = new int[UIMidlt.myMidlt.stageCount][];
		for (int i = 0; i < UIMidlt.myMidlt.stageCount; i++) {
			bossChallengeCounter[i] = new int[UIMidlt.myMidlt.levelCount[0][i]];
		}

		#endregion

		#region Feed Data

		// Three columns per pet: Load fills column 0 with a default of 0, and fills columns 1 and
		// 2 from the Feed data.
		culPetState = new int[UIMidlt.myMidlt.culPetCount, 3];

		#endregion

		#region Charge Skill & Tower unlock

		chargeTowerUnlocked = new bool[UIMidlt.myMidlt.chargesTowerCount];
		skillUnlocked = new bool[UIMidlt.myMidlt.skillCount];
		
		#endregion
		
		Load();
	}


	/// <summary>
	/// Recomputes the same challenge and noway totals that Start used, so the loop bounds match the
	/// array lengths only while levelCount is unchanged between the two calls.
	/// </summary>
	public void Load() {
		int challenge = 0;
		int noway = 0;
		
		for (int i = 0; i < UIMidlt.myMidlt.stageCount; i++)
		{
			challenge += UIMidlt.myMidlt.levelCount[1][i];
			noway += UIMidlt.myMidlt.levelCount[2][i];
		}
		
		for (int i = 0; i < UIMidlt.myMidlt.stageCount; i++)
		{
			// Keys join the mode, stage and level with '|'; for example, mode 0, stage 2, level 3
			// gives "LevelStar|0|2|3".
			if (PlayerPrefs.HasKey("LevelProgress|" + 0 + "|" + i))
			{
				levelProgress[0][i] = PlayerPrefs.GetInt("LevelProgress|" + 0 + "|" + i);
			}
			else
			{
				// With nothing saved, only stage 0 starts at 1 and every later stage starts at 0.
				levelProgress[0][i] = i == 0 ? 1 : 0;
			}
			
			for (int j = 0; j < UIMidlt.myMidlt.levelCount[0][i]; j++)
			{
				if (PlayerPrefs.HasKey("LevelStar|" + 0 + "|" + i + "|" + j))
				{
					levelStars[0][i][j] = PlayerPrefs.GetInt("LevelStar|" + 0 + "|" + i + "|" + j);
				}
				else
				{
					levelStars[0][i][j] = 0;
				}
				if (PlayerPrefs.HasKey("LevelObstacleClear|" + 0 + "|" + i + "|" + j))
				{
					// Any stored value other than 1 reads back as false.
					levelObstacleClear[0][i][j] = PlayerPrefs.GetInt("LevelObstacleClear|" + 0 + "|" + i + "|" + j) == 1;
				}
				else
				{
					levelObstacleClear[0][i][j] = false;
				}
				if (PlayerPrefs.HasKey("LevelBestResult|" + 0 + "|" + i + "|" + j))
				{
					levelBestResult[0][i][j] = PlayerPrefs.GetInt("LevelBestResult|" + 0 + "|" + i + "|" + j);
				}
				else
				{
					levelBestResult[0][i][j] = 0;
				}
			}
		}
		
		if (PlayerPrefs.HasKey("LevelProgress|" + 1 + "|" + 0))
		{
			levelProgress[1][0] = PlayerPrefs.GetInt("LevelProgress|" + 1 + "|" + 0);
		}
		else
		{
			levelProgress[1][0] = 0;
		}
		if (PlayerPrefs.HasKey("LevelProgress|" + 2 + "|" + 0))
		{
			levelProgress[2][0] = PlayerPrefs.GetInt("LevelProgress|" + 2 + "|" + 0);
		}
		else
		{
			levelProgress[2][0] = 0;
		}

		// Flattened modes always put 0 in the stage slot of the key, so the fifth challenge level
		// reads "LevelStar|1|0|4" no matter which stage it came from.
		for (int i = 0; i < challenge; i++)
		{
			if (PlayerPrefs.HasKey("LevelStar|" + 1 + "|" + 0 + "|" + i))
			{
				levelStars[1][0][i] = PlayerPrefs.GetInt("LevelStar|" + 1 + "|" + 0 + "|" + i);
			}
			else
			{
				levelStars[1][0][i] = 0;
			}
			if (PlayerPrefs.HasKey("LevelObstacleClear|" + 1 + "|" + 0 + "|" + i))
			{
				levelObstacleClear[1][0][i] = PlayerPrefs.GetInt("LevelObstacleClear|" + 1 + "|" + 0 + "|" + i) == 1;
			}
			else
			{
				levelObstacleClear[1][0][i] = false;
			}
			if (PlayerPrefs.HasKey("LevelBestResult|" + 1 + "|" + 0 + "|" + i))
			{
				levelBestResult[1][0][i] = PlayerPrefs.GetInt("LevelBestResult|" + 1 + "|" + 0 + "|" + i);
			}
			else
			{
				levelBestResult[1][0][i] = 0;
			}
		}

		for (int i = 0; i < noway; i++)
		{
			if (PlayerPrefs.HasKey("LevelStar|" + 2 + "|" + 0 + "|" + i))
			{
				levelStars[2][0][i] = PlayerPrefs.GetInt("LevelStar|" + 2 + "|" + 0 + "|" + i);
			}
			else
			{
				levelStars[2][0][i] = 0;
			}
			if (PlayerPrefs.HasKey("LevelObstacleClear|" + 2 + "|" + 0 + "|" + i))
			{
				levelObstacleClear[2][0][i] = PlayerPrefs.GetInt("LevelObstacleClear|" + 2 + "|" + 0 + "|" + i) == 1;
			}
			else
			{
				levelObstacleClear[2][0][i] = false;
			}
			if (PlayerPrefs.HasKey("LevelBestResult|" + 2 + "|" + 0 + "|" + i))
			{
				levelBestResult[2][0][i] = PlayerPrefs.GetInt("LevelBestResult|" + 2 + "|" + 0 + "|" + i);
			}
			else
			{
				levelBestResult[2][0][i] = 0;
			}
		}
		
		if (PlayerPrefs.HasKey("Highscore"))
		{
			highscore = PlayerPrefs.GetInt("Highscore");
		}
		else
		{
			highscore = 0;
		}
		
		for (int i = 0; i < UIMidlt.myMidlt.bossCount; i++)
		{
			if (PlayerPrefs.HasKey("BossConquer|" + i))
			{
				bossConquer[i] = PlayerPrefs.GetInt("BossConquer|" + i) == 1;
			}
			else
			{
				bossConquer[i] = false;
			}
		}
		
		for (int i = 0; i < UIMidlt.myMidlt.stageCount; i++)
		{
			for (int j = 0; j < UIMidlt.myMidlt.levelCount[0][i]; j++)
			{
				if (PlayerPrefs.HasKey("BossChallengeCounter|" + i + "|" + j))
				{
					bossChallengeCounter[i][j] = PlayerPrefs.GetInt("BossChallengeCounter|" + i + "|" + j);
				}
				else
				{
					// An unsaved boss counter starts at 5, which pairs with the below-5 rule in
					// SaveAll and SaveBoss.
					bossChallengeCounter[i][j] = 5;
				}
			}
		}
		
		if (PlayerPrefs.HasKey("GoldenRabbit"))
		{
			goldenRabbit = PlayerPrefs.GetInt("GoldenRabbit");
		}
		else
		{
			goldenRabbit = 0;
		}
		
		if (PlayerPrefs.HasKey("Key"))
		{
			key = PlayerPrefs.GetInt("Key");
		}
		else
		{
			key = 4;
		}
		
		if (PlayerPrefs.HasKey("Bread"))
		{
			bread = PlayerPrefs.GetInt("Bread");
		}
		else
		{
			bread = 40;
		}
		
		if (PlayerPrefs.HasKey("Milk"))
		{
			milk = PlayerPrefs.GetInt("Milk");
		}
		else
		{
			milk = 40;
		}
		
		if (PlayerPrefs.HasKey("Landmine"))
		{
			landmine = PlayerPrefs.GetInt("Landmine");
		}
		else
		{
			landmine = 0;
		}
		
		if (PlayerPrefs.HasKey("Thunder"))
		{
			thunder = PlayerPrefs.GetInt("Thunder");
		}
		else
		{
			thunder = 0;
		}
		
		if (PlayerPrefs.HasKey("Freeze"))
		{
			freeze = PlayerPrefs.GetInt("Freeze");
		}
		else
		{
			freeze = 0;
		}
		
		if (PlayerPrefs.HasKey("Shackles"))
		{
			shackles = PlayerPrefs.GetInt("Shackles");
		}
		else
		{
			shackles = 0;
		}
		
		if (PlayerPrefs.HasKey("Super"))
		{
			super = PlayerPrefs.GetInt("Super");
		}
		else
		{
			super = 0;
		}

		#region trap unlock
		for (int i = 0; i < UIMidlt.myMidlt.chargesTowerCount; i++) {
			if (PlayerPrefs.HasKey("TowerLock|" + i)) {
				chargeTowerUnlocked[i] = PlayerPrefs.GetInt("TowerLock|" + i) == 1;
			}
			else {
				chargeTowerUnlocked[i] = false;
			}
		}
		#endregion

		#region skill unlock
		for (int i = 0; i < UIMidlt.myMidlt.skillCount; i++) {
			if (PlayerPrefs.HasKey("SkillLock|" + i)) {
				skillUnlocked[i] = PlayerPrefs.GetInt("SkillLock|" + i) == 1;
			}
			else {
				skillUnlocked[i] = false;
			}
		}
		#endregion
		
		#region Feed Data

		// The Feed list is indexed by pet number, so it needs at least culPetCount entries. It is
		// read on every Load, even when all FeedData keys already exist.
		XmlReader xmlReader = XmlReader.ReadFrom("EnemyData");
		List<XmlReader> xmlList = xmlReader.ReadList(new string[] { "Feed" });

		for (int i = 0; i < UIMidlt.myMidlt.culPetCount; i++) {
			if (PlayerPrefs.HasKey("FeedData|" + i + "|" + 0)) {
				culPetState[i, 0] = PlayerPrefs.GetInt("FeedData|" + i + "|" + 0);
			}
			else {
				culPetState[i, 0] = 0;
			}

			if (PlayerPrefs.HasKey("FeedData|" + i + "|" + 1)) {
				culPetState[i, 1] = PlayerPrefs.GetInt("FeedData|" + i + "|" + 1);
			}
			else {
				// Column 1 falls back to this pet's Milk value from its Feed entry, and column 2
				// below falls back to its Bread value.
				culPetState[i, 1] = xmlList[i].ReadInt(new string[] { "Milk" });
			}

			if (PlayerPrefs.HasKey("FeedData|" + i + "|" + 2)) {
				culPetState[i, 2] = PlayerPrefs.GetInt("FeedData|" + i + "|" + 2);
			}
			else {
				culPetState[i, 2] = xmlList[i].ReadInt(new string[] { "Bread" });
			}
		}

		#endregion

		#region settings
		if (PlayerPrefs.HasKey("BGMusicFlag"))
		{
			bgmusicflag = PlayerPrefs.GetInt("BGMusicFlag") == 1;
		}
		else
		{
			bgmusicflag = true;
		}
		
		if (PlayerPrefs.HasKey("MusicFlag"))
		{
			musicflag = PlayerPrefs.GetInt("MusicFlag") == 1;
		}
		else
		{
			musicflag = true;
		}
		
		if (PlayerPrefs.HasKey("BGMusicValue"))
		{
			bgvalue = PlayerPrefs.GetFloat("BGMusicValue");
		}
		else
		{
			bgvalue = 1;
		}
		
		if (PlayerPrefs.HasKey("MusicValue"))
		{
			musicvalue = PlayerPrefs.GetFloat("MusicValue");
		}
		else
		{
			musicvalue = 1;
		}
		#endregion
	}

	/// <summary>
	/// Writes every field under the same keys Load reads, recomputing challenge and noway so that
	/// the flattened loops cover the same index ranges as Load.
	/// </summary>
	public void SaveAll()
	{
		int challenge = 0;
		int noway = 0;
		
		for (int i = 0; i < UIMidlt.myMidlt.stageCount; i++)
		{
			challenge += UIMidlt.myMidlt.levelCount[1][i];
			noway += UIMidlt.myMidlt.levelCount[2][i];
		}
		
		for (int i = 0; i < UIMidlt.myMidlt.stageCount; i++)
		{
			PlayerPrefs.SetInt("LevelProgress|" + 0 + "|" + i, levelProgress[0][i]);
		}
		PlayerPrefs.SetInt("LevelProgress|" + 1 + "|" + 0, levelProgress[1][0]);
		PlayerPrefs.SetInt("LevelProgress|" + 2 + "|" + 0, levelProgress[2][0]);
		
		for (int i = 0; i < UIMidlt.myMidlt.stageCount; i++)
		{
			for (int j = 0; j < UIMidlt.myMidlt.levelCount[0][i]; j++)
			{
				PlayerPrefs.SetInt("LevelStar|" + 0 + "|" + i + "|" + j, levelStars[0][i][j]);
				PlayerPrefs.SetInt("LevelObstacleClear|" + 0 + "|" + i + "|" + j, levelObstacleClear[0][i][j] ? 1 : 0);
				PlayerPrefs.SetInt("LevelBestResult|" + 0 + "|" + i + "|" + j, levelBestResult[0][i][j]);
			}
		}

		for (int i = 0; i < challenge; i++)
		{
			PlayerPrefs.SetInt("LevelStar|" + 1 + "|" + 0 + "|" + i, levelStars[1][0][i]);
			PlayerPrefs.SetInt("LevelObstacleClear|" + 1 + "|" + 0 + "|" + i, levelObstacleClear[1][0][i] ? 1 : 0);
			PlayerPrefs.SetInt("LevelBestResult|" + 1 + "|" + 0 + "|" + i, levelBestResult[1][0][i]);
		}

		for (int i = 0; i < noway; i++)
		{
			PlayerPrefs.SetInt("LevelStar|" + 2 + "|" + 0 + "|" + i, levelStars[2][0][i]);
			PlayerPrefs.SetInt("LevelObstacleClear|" + 2 + "|" + 0 + "|" + i, levelObstacleClear[2][0][i] ? 1 : 0);
			PlayerPrefs.SetInt("LevelBestResult|" + 2 + "|" + 0 + "|" + i, levelBestResult[2][0][i]);
		}

		PlayerPrefs.SetInt("Highscore", highscore);
		
		for (int i = 0; i < UIMidlt.myMidlt.bossCount; i++)
		{
			PlayerPrefs.SetInt("BossConquer|" + i, bossConquer[i] ? 1 : 0);
		}
		
		for (int i = 0; i < UIMidlt.myMidlt.stageCount; i++)
		{
			for (int j = 0; j < UIMidlt.myMidlt.levelCount[0][i]; j++)
			{
				// Counters of 5 or more are skipped. Because a missing key loads as 5, a counter
				// at exactly 5 still comes back as 5.
				if (bossChallengeCounter[i][j] < 5)
				{
					PlayerPrefs.SetInt("BossChallengeCounter|" + i + "|" + j, bossChallengeCounter[i][j]);
				}
			}
		}
		
		PlayerPrefs.SetInt("GoldenRabbit", goldenRabbit);
		PlayerPrefs.SetInt("Key", key);
		PlayerPrefs.SetInt("Bread", bread);
		PlayerPrefs.SetInt("Milk", milk);
		PlayerPrefs.SetInt("Landmine", landmine);
		PlayerPrefs.SetInt("Thunder", thunder);
		PlayerPrefs.SetInt("Freeze", freeze);
		PlayerPrefs.SetInt("Shackles", shackles);
		PlayerPrefs.SetInt("Super", super);

		for (int i = 0; i < UIMidlt.myMidlt.chargesTowerCount; i++) {
			PlayerPrefs.SetInt("TowerLock|" + i, chargeTowerUnlocked[i] ? 1 : 0);
		}
		
		for (int i = 0; i < UIMidlt.myMidlt.skillCount; i++) {
			PlayerPrefs.SetInt("SkillLock|" + i, skillUnlocked[i] ? 1 : 0);
		}

		#region Feed Data
		for (int i = 0; i < UIMidlt.myMidlt.culPetCount; i++) {
			// GetLength(1) is 3 for the array Start builds, so the keys FeedData|i|0 to
			// FeedData|i|2 match the three reads in Load.
			for (int j = 0; j < culPetState.GetLength(1); j++) {
				PlayerPrefs.SetInt("FeedData|" + i + "|" + j, culPetState[i ,j]);
			}
		}
		#endregion

		#region Setting
		
		PlayerPrefs.SetInt("BGMusicFlag", bgmusicflag ? 1 : 0);
		PlayerPrefs.SetInt("MusicFlag", musicflag ? 1 : 0);
		PlayerPrefs.SetFloat("BGMusicValue", bgvalue);
		PlayerPrefs.SetFloat("MusicValue", musicvalue);
		#endregion
		
		// SetInt and SetFloat above only stage the values, and this call flushes them all to
		// storage at once.
		PlayerPrefs.Save();
	}
	
	/// <summary>
	/// Writes only the four audio entries and flushes, leaving all other stored data as it was last
	/// saved.
	/// </summary>
	public void SaveSetting() {
		PlayerPrefs.SetInt("BGMusicFlag", bgmusicflag ? 1 : 0);
		PlayerPrefs.SetInt("MusicFlag", musicflag ? 1 : 0);
		PlayerPrefs.SetFloat("BGMusicValue", bgvalue);
		PlayerPrefs.SetFloat("MusicValue", musicvalue);
		PlayerPrefs.Save();
	}
	
	/// <summary>
	/// Writes the item counts plus the tower and skill unlock flags, then flushes. Progress, boss
	/// and feed keys keep their last saved values.
	/// </summary>
	public void SaveItem() {
		PlayerPrefs.SetInt("GoldenRabbit", goldenRabbit);
		PlayerPrefs.SetInt("Key", key);
		PlayerPrefs.SetInt("Bread", bread);
		PlayerPrefs.SetInt("Milk", milk);
		PlayerPrefs.SetInt("Landmine", landmine);
		PlayerPrefs.SetInt("Thunder", thunder);
		PlayerPrefs.SetInt("Freeze", freeze);
		PlayerPrefs.SetInt("Shackles", shackles);
		PlayerPrefs.SetInt("Super", super);
		for (int i = 0; i < UIMidlt.myMidlt.chargesTowerCount; i++) {
			PlayerPrefs.SetInt("TowerLock|" + i, chargeTowerUnlocked[i] ? 1 : 0);
		}
		
		for (int i = 0; i < UIMidlt.myMidlt.skillCount; i++) {
			PlayerPrefs.SetInt("SkillLock|" + i, skillUnlocked[i] ? 1 : 0);
		}
		PlayerPrefs.Save();
	}

	/// <summary>
	/// Writes the boss flags and counters with the same below-5 rule as SaveAll, then flushes.
	/// </summary>
	public void SaveBoss()
	{
		for (int i = 0; i < UIMidlt.myMidlt.bossCount; i++)
		{
			PlayerPrefs.SetInt("BossConquer|" + i, bossConquer[i] ? 1 : 0);
		}
		
		for (int i = 0; i < UIMidlt.myMidlt.stageCount; i++)
		{
			for (int j = 0; j < UIMidlt.myMidlt.levelCount[0][i]; j++)
			{
				if (bossChallengeCounter[i][j] < 5)
				{
					PlayerPrefs.SetInt("BossChallengeCounter|" + i + "|" + j, bossChallengeCounter[i][j]);
				}
			}
		}
		PlayerPrefs.Save();
	}

	/// <summary>
	/// Deletes every PlayerPrefs key, including keys this class does not own, but leaves the fields
	/// in memory unchanged. They return to their defaults only on the next Load, and only if no
	/// save runs in between.
	/// </summary>
	public void ClearAll() {
		PlayerPrefs.DeleteAll();
	}
}
