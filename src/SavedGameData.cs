/*
 * Keeps the player's progress in static fields and persists it to one binary file under the
 * persistent data path. The per-level arrays hold completion, treasures, vinyl times and
 * difficulty, and other fields hold note, death, play-time, shop and world state. loadSavedGame
 * reads the file or, if it is absent, builds defaults through initSaveGame and writes them.
 * saveLevelData writes every field back in a fixed order that loadSavedGame reads in the same
 * order, and it does nothing until one of those two methods sets isInit. Progress events are also
 * queued as AnalyticsData records that callers drain with getNextAnalyticsPacket.
 */
using UnityEngine;
using System.IO;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;
using System.Text;
using System.Collections.Generic;

/// <summary>
/// One queued progress event: indexType is the event kind as used below (1 level completed, 2 item
/// bought, 3 treasure found, 4 quality change, 5 vinyl time, 6 difficulty change, 7 doAhoy), and
/// value1/value2 carry its arguments, -1 where unused.
/// </summary>
public struct AnalyticsData {
	
	public int indexType;
	public int value1;
	public int value2;
	
	public AnalyticsData(int indexType, int value1, int value2) {
		this.indexType = indexType;
		this.value1 = value1;
		this.value2 = value2;
	}
}

public class SavedGameData : MonoBehaviour {

	private static string fileSave = "ikvindhelemaalmooi.bin";
	private static int key = 129;
	
	/// <summary>
	/// Sets the length of every per-level array when the class is initialized, so level indexes run
	/// 0 to 17.
	/// </summary>
	public static int amountIndex = 18;
	
	/// <summary>
	/// Level-select positions live only in memory; they are never written to the save file.
	/// </summary>
	private static Vector3 playerPos = new Vector3(0f,0f,0f);
	private static Vector3 cameraPos = new Vector3(0f,0f,0f);
	
	private static string[] saveLevelNames = new string[amountIndex];
	private static int[] saveAmountTreasures = new int[amountIndex];
	private static bool[] saveTrebles = new bool[amountIndex];
	
	private static bool[] saveTreasure1 = new bool[amountIndex];
	private static bool[] saveTreasure2 = new bool[amountIndex];
	private static bool[] saveTreasure3 = new bool[amountIndex];
	private static bool[] saveTreasure4 = new bool[amountIndex];
	private static bool[] saveTreasure5 = new bool[amountIndex];
	private static bool[] saveTreasure6 = new bool[amountIndex];
	
	private static int totalNotesCollected;
	
	/// <summary>
	/// Best time per level, where -1 means no time recorded yet.
	/// </summary>
	private static int[] saveVinylTimes = new int[amountIndex];
	private static int saveTimesDied = 0;
	private static float saveSecondsPlayed = 0f;
	
	private static bool[] itemBought = new bool[4];
	private static bool[] isWorldOpen = new bool[4];
	
	private static bool isInit = false;
	private static int[] saveDifficultyCompleted = new int[amountIndex];
	
	public static List<AnalyticsData> analyticsPackets = new List<AnalyticsData>();
	
	/// <summary>
	/// Limits deserialization to the four type names the save file holds, throwing for any other so
	/// loadSavedGame falls into its error path.
	/// </summary>
	private sealed class SaveDataBinder : SerializationBinder {
		private static readonly string[] allowedTypes = { "System.Boolean[]", "System.Int32[]", "System.Int32", "System.Single" };
		
		public override System.Type BindToType(string assemblyName, string typeName) {
			if(System.Array.IndexOf(allowedTypes, typeName) < 0) {
				throw new SerializationException("Unexpected type in save file: " + typeName);
			}
			return System.Type.GetType(typeName);
		}
	}
	
	public static void setOpenWorld(int index) {
		isWorldOpen[index] = true;
		
		saveLevelData();
	}
	
	public static void qualityHasChanged(int option, int levelIndex) {
		analyticsPackets.Add(new AnalyticsData(4, option, levelIndex));
	}
	
	public static bool getWorldOpen(int index) {
		return isWorldOpen[index];
	}
	
	public static void changeDifficulty(int levelIndex, int option) {
		analyticsPackets.Add(new AnalyticsData(6, levelIndex, option));
	}
	
	/// <summary>
	/// Removes and returns the oldest packet, first in first out; an empty queue yields a record
	/// with all three values -1.
	/// </summary>
	public static AnalyticsData getNextAnalyticsPacket() {
		if(analyticsPackets.Count <= 0) {
			return new AnalyticsData(-1, -1, -1);	
		}
		
		AnalyticsData returned = analyticsPackets[0];
		analyticsPackets.RemoveAt(0);
		
		return returned;
	}
	
	/// <summary>
	/// Resets all progress in memory without writing it. saveAmountTreasures copies the per-level
	/// treasure counts from LevelInfoBehaviour, which must have at least amountIndex entries.
	/// </summary>
	public static void initSaveGame() {
		saveTimesDied = 0;
		saveSecondsPlayed = 0;
		
		initSceneNames();
		for(int i=0; i<saveDifficultyCompleted.Length; i++) {
			saveDifficultyCompleted[i] = 10;
		}
		for(int i=0; i<saveTreasure1.Length; i++) {
			saveTreasure1[i] = false;
			saveTreasure2[i] = false;
			saveTreasure3[i] = false;
			saveTreasure4[i] = false;
			saveTreasure5[i] = false;
			saveTreasure6[i] = false;
			saveTrebles[i] = false;
		}
		for(int i=0; i<saveAmountTreasures.Length; i++) {
			saveAmountTreasures[i] = LevelInfoBehaviour.levelTreasures[i];	
		}
		for(int i=0; i<saveVinylTimes.Length; i++) {
			saveVinylTimes[i] = -1;	
		}
		for(int i=0; i<isWorldOpen.Length; i++) {
			isWorldOpen[i] = false;	
		}
		for(int i=0; i<itemBought.Length; i++) {
			itemBought[i] = false;	
		}
		for(int i=0; i<saveTrebles.Length; i++) {
			saveTrebles[i] = false;	
		}
		
		totalNotesCollected = 0;
		
		isInit = true;
	}
	
	public static void increaseTimesDied() {
		saveTimesDied++;
	}
	
	public static void giveAllTreasures() {
		// Loads first so the grant builds on stored progress, then writes the result.
		loadSavedGame();
		
		// Marks the first n treasure flags of each level, n being its treasure count; a level with
		// 3 gets treasures 1 to 3 and leaves 4 to 6 unset.
		for(int i=0; i<saveTreasure1.Length; i++) {
			if(saveAmountTreasures[i] > 0) {
				saveTreasure1[i] = true;
			}
			if(saveAmountTreasures[i] > 1) {
				saveTreasure2[i] = true;
			}
			if(saveAmountTreasures[i] > 2) {
				saveTreasure3[i] = true;
			}
			if(saveAmountTreasures[i] > 3) {
				saveTreasure4[i] = true;
			}
			if(saveAmountTreasures[i] > 4) {
				saveTreasure5[i] = true;
			}
			if(saveAmountTreasures[i] > 5) {
				saveTreasure6[i] = true;
			}
		}
		
		saveLevelData();
	}
	
	public static void giveAllVinyls() {
		loadSavedGame();
		
		// Starts at 1 and skips indexes 4, 8, 12 and 16, so those levels keep their stored time.
		for(int i=1; i<saveVinylTimes.Length; i++) {
			if(i != 4 && i != 8 && i != 12 && i != 16) {
				saveVinylTimes[i] = 1;
			}
		}
		
		saveLevelData();
	}
	
	public static void giveAllTrebles() {
		loadSavedGame();
		
		for(int i=1; i<saveTrebles.Length; i++) {
			if(i != 16) {
				// Passes difficulty 0, which setLevelCompleted stores unless the level holds 1; it
				// also queues a completion packet for each level not yet completed.
				setLevelCompleted(i, 0);
			}
		}
		
		saveLevelData();
	}
	
	public static void giveNotes() {
		loadSavedGame();
		
		totalNotesCollected += 7000;
		
		saveLevelData();
	}
	
	public static void getAllFromShop() {
		loadSavedGame();
		
		for(int i=0; i<itemBought.Length; i++) {
			itemBought[i] = true;	
		}
		
		saveLevelData();
	}
	
	public static void getAll() {
		loadSavedGame();
		
		getAllFromShop();
		
		giveNotes();
		
		giveAllTrebles();
		
		saveLevelData();
	}
	
	public static void initSceneNames() {
		for(int i=0; i<saveLevelNames.Length;i++) {
			saveLevelNames[i] = LevelInfoBehaviour.levelScenes[i];	
		}
	}
	
	/// <summary>
	/// Counts the true flags across the six treasure arrays for one level, giving 0 to 6;
	/// levelIndex is not range checked here, unlike the string overload.
	/// </summary>
	public static int getFoundTreasures(int levelIndex) {
		int toReturn = 0;
		
		if(saveTreasure1[levelIndex]) {
			toReturn++;	
		}
		if(saveTreasure2[levelIndex]) {
			toReturn++;	
		}
		if(saveTreasure3[levelIndex]) {
			toReturn++;	
		}
		if(saveTreasure4[levelIndex]) {
			toReturn++;	
		}
		if(saveTreasure5[levelIndex]) {
			toReturn++;	
		}
		if(saveTreasure6[levelIndex]) {
			toReturn++;	
		}
		
		return toReturn;
	}
	
	/// <summary>
	/// Returns the first matching scene index, or -1 when the name is absent.
	/// </summary>
	public static int findIndexOfLevelName(string levelName) {
		for(int i=0; i<LevelInfoBehaviour.levelScenes.Length; i++) {
			if(LevelInfoBehaviour.levelScenes[i].Equals(levelName)) {
				return i;	
			}	
		}
		
		return -1;
	}
	
	public static int getAllFoundTreasures() {
		int toReturn = 0;
		
		for(int i=0; i<amountIndex; i++) {
			toReturn += getFoundTreasures(i);
		}
		
		return toReturn;
	}
	
	public static int getAmountTreasures() {
		int toReturn = 0;
		
		for(int i=0; i<amountIndex; i++) {
			toReturn += LevelInfoBehaviour.levelTreasures[i];	
		}
		
		return toReturn;
	}
	
	public static int getAllFoundTrebles() {
		int toReturn = 0;
		
		for(int i=0; i<amountIndex; i++) {
			toReturn += saveTrebles[i] ? 1 : 0;
		}
		
		return toReturn;
	}
	
	public static int getTimesDied() {
		return saveTimesDied;
	}
	
	public static float getSecondsPlayed() {
		return saveSecondsPlayed;
	}
	
	public static void doAhoy(int numb) {
		analyticsPackets.Add(new AnalyticsData(7, numb, -1));
	}
	
	public static void setBoughtItem(int index, bool set) {
		itemBought[index] = set;
		
		if(set) {
			analyticsPackets.Add(new AnalyticsData(2, index, -1));	
		}
	}
	
	public static bool getBoughtItem(int index) {
		return itemBought[index];
	}
	
	public static int getFoundTreasures(string levelName) {
		int levelIndex = findIndexOfLevelName(levelName);
		
		// An unknown name sends the game to the error scene and returns 0.
		if(levelIndex < 0 || levelIndex >= amountIndex) {
			generateError(1);	
			return 0;
		}
		
		int toReturn = 0;
		
		if(saveTreasure1[levelIndex]) {
			toReturn++;	
		}
		if(saveTreasure2[levelIndex]) {
			toReturn++;	
		}
		if(saveTreasure3[levelIndex]) {
			toReturn++;	
		}
		if(saveTreasure4[levelIndex]) {
			toReturn++;	
		}
		if(saveTreasure5[levelIndex]) {
			toReturn++;	
		}
		if(saveTreasure6[levelIndex]) {
			toReturn++;	
		}
		
		return toReturn;
	}
	
	public static bool doesSaveFileExists() {
		return File.Exists(Application.persistentDataPath + "/" + fileSave);
	}
	
	public static void generateError(int errIndex) {
		PlayerPrefs.SetInt("errorMsg", errIndex);
		// Stores the code in PlayerPrefs so ErrorScreen can read it, then loads that scene.
		Application.LoadLevel("ErrorScreen");
	}
	
	public static int getAmountBronzeVinyls() {
		int toReturn = 0;
		
		// Index 0 is skipped; a level counts when LevelInfoBehaviour rates its time as anything
		// other than '/'.
		for(int i=1; i<amountIndex; i++) {
			if(LevelInfoBehaviour.getVinylRating(getVinylTime(i), i) != '/') {
				toReturn++;	
			}
		}
		
		return toReturn;
	}
	
	public static int getAmountGoldenVinyls() {
		int toReturn = 0;
		
		for(int i=1; i<amountIndex; i++) {
			if(LevelInfoBehaviour.getVinylRating(getVinylTime(i), i) != '/' && LevelInfoBehaviour.getVinylRating(getVinylTime(i), i) != 'B' ) {
				toReturn++;	
			}
		}
		
		return toReturn;
	}
	
	public static void checkForDemoFile() {
		// When no save exists here, copies one from a second data path derived by replacing the
		// package suffix in persistentDataPath; an existing local save is never overwritten.
		if(!File.Exists(Application.persistentDataPath + "/" + fileSave)) {
			if(File.Exists(Application.persistentDataPath.Replace("com.SelveRio.THOB.paid", "com.SelveRio.THOB") + "/" + fileSave)) {
				// save existed
				File.Copy(Application.persistentDataPath.Replace("com.SelveRio.THOB.paid", "com.SelveRio.THOB") + "/" + fileSave, Application.persistentDataPath + "/" + fileSave);
			}
		}
	}

	public static bool loadSavedGame() {
		// Names are refilled from LevelInfoBehaviour on every load because the file does not store
		// them.
		initSceneNames();

		if(!File.Exists(Application.persistentDataPath + "/" + fileSave)) {
			initSaveGame();
			
			saveLevelData();
			
		} else {
			
			Stream stream = null;
			
			try {
			
				IFormatter formatter = new BinaryFormatter();
				formatter.Binder = new SaveDataBinder();
				
				stream = new FileStream(Application.persistentDataPath + "/" + fileSave, FileMode.Open, FileAccess.Read, FileShare.Read);
				
				// Reads values in exactly the order saveLevelData writes them, so reordering
				// either side alone breaks every existing save. Each array replaces the in-memory
				// one, so its length comes from the file.
				saveTrebles = ((bool[])formatter.Deserialize(stream));
				
				saveTreasure1 = ((bool[])formatter.Deserialize(stream));
				saveTreasure2 = ((bool[])formatter.Deserialize(stream));
				saveTreasure3 = ((bool[])formatter.Deserialize(stream));
				saveTreasure4 = ((bool[])formatter.Deserialize(stream));
				saveTreasure5 = ((bool[])formatter.Deserialize(stream));
				saveTreasure6 = ((bool[])formatter.Deserialize(stream));
				
				saveAmountTreasures = ((int[])formatter.Deserialize(stream));
				
				totalNotesCollected = ((int)formatter.Deserialize(stream));
				
				saveVinylTimes = ((int[])formatter.Deserialize(stream));
				itemBought = ((bool[])formatter.Deserialize(stream));
				isWorldOpen = ((bool[])formatter.Deserialize(stream));
				
				saveSecondsPlayed = ((float)formatter.Deserialize(stream));
				saveTimesDied = ((int)formatter.Deserialize(stream));
				
				saveDifficultyCompleted = ((int[])formatter.Deserialize(stream));
				
				stream.Close();
				
			} catch(System.Exception) {
				
				// Any read or cast failure closes the file, loads the error scene and returns
				// false, leaving isInit unchanged.
				if(stream != null) {
					stream.Close();
				}
				generateError(1);
				return false;
				
			}
		}
		
		isInit = true;
		
		return true;
	}
	
	public static void doit() {
		loadSavedGame();
		
		saveVinylTimes[1] = -1;
		
		saveLevelData();
	}
	
	public static void setPlayerPositionInLevelSelect(Vector3 pos) {
		playerPos = pos;
	}
	
	public static void setCameraPositionInLevelSelect(Vector3 pos) {
		cameraPos = pos;
	}
	
	public static Vector3 getPlayerPositionInLevelSelect() {
		return playerPos;
	}
	
	public static Vector3 getCameraPositionInLevelSelect() {
		return cameraPos;
	}
	
	public static int getTotalCollectedNotes() {
		return totalNotesCollected;
	}
	
	public static void addCollectedNotes(int amount) {
		totalNotesCollected += amount;
	}
	
	public static bool hasCompletedLevel(int levelNumb) {
		return saveTrebles[levelNumb];
	}
	
	public static int getDifficultyLevelCompleted(int levelIndex) {
		return saveDifficultyCompleted[levelIndex];
	}
	
	public static void setLevelCompleted(int levelIndex, int difficulty) {
		// Difficulty 1 always replaces the stored value; other values replace it only when lower
		// and the stored value is not 1. From the default 10, completing at 0 stores 0, then 1
		// stores 1, after which 0 no longer replaces it.
		if(difficulty == 1 || (difficulty < saveDifficultyCompleted[levelIndex] && saveDifficultyCompleted[levelIndex] != 1)) {
			saveDifficultyCompleted[levelIndex] = difficulty;
		}
		// The completion flag and its analytics packet are set only once per level.
		if(saveTrebles[levelIndex]) {
			return;
		}
		
		saveTrebles[levelIndex] = true;
		
		analyticsPackets.Add(new AnalyticsData(1, levelIndex, -1));
	}
	
	public static void saveLevelData() {
		
		// Writes are skipped until initSaveGame or a successful loadSavedGame has run.
		if(!isInit) {
			return;	
		}
		
		IFormatter formatter = new BinaryFormatter();
		
		// FileMode.Create truncates any existing file, so the whole state is rewritten each time.
		Stream stream = new FileStream(Application.persistentDataPath + "/" + fileSave, FileMode.Create, FileAccess.Write, FileShare.None);

		try {
			formatter.Serialize(stream, saveTrebles);
		
			formatter.Serialize(stream, saveTreasure1);
			formatter.Serialize(stream, saveTreasure2);
			formatter.Serialize(stream, saveTreasure3);
			formatter.Serialize(stream, saveTreasure4);
			formatter.Serialize(stream, saveTreasure5);
			formatter.Serialize(stream, saveTreasure6);
		
			formatter.Serialize(stream, saveAmountTreasures);
		
			formatter.Serialize(stream, totalNotesCollected);
		
			formatter.Serialize(stream, saveVinylTimes);
			formatter.Serialize(stream, itemBought);
			formatter.Serialize(stream, isWorldOpen);
		
			formatter.Serialize(stream, saveSecondsPlayed);		
			formatter.Serialize(stream, saveTimesDied);
		
			formatter.Serialize(stream, saveDifficultyCompleted);
		} finally {
			// Closing in finally releases the file even when serialization throws; the exception
			// still propagates to the caller.
			stream.Close();
		}
	}
	
	public static void setVinylTime(int levelNumb, int vinylTime) {
		// Keeps the lowest time. A new time is stored when none exists (-1) or when it beats the
		// stored one, so 50 followed by 60 leaves 50.
		if(saveVinylTimes[levelNumb] > vinylTime || saveVinylTimes[levelNumb] == -1) {
			saveVinylTimes[levelNumb] = vinylTime;
			
			char vinylRating = LevelInfoBehaviour.getVinylRating(getVinylTime(levelNumb), levelNumb);
			
			// The rating char is widened to its character code to fill the int value2.
			analyticsPackets.Add(new AnalyticsData(5, levelNumb, vinylRating));
		}
	}
	
	public static int getVinylTime(int index) {
		// Only the upper bound is checked; above it the error scene loads and 0 is returned.
		if(index >= amountIndex) {
			generateError(1);
			return 0;
		}
		
		return saveVinylTimes[index];
	}

	public static bool hasSaveFile() {
		return File.Exists(Application.persistentDataPath + "/" + fileSave);
	}
	
	public static void increasePlayTime(float t) {
		saveSecondsPlayed += t;
	}
	
	public static bool hasFoundTreasure(int treasureIndex, string levelName) {
		int index = -1;
		
		// The loop doesn't stop at a match, so with duplicate names the last index wins. levelName
		// must be non-null, and the names come from initSceneNames.
		for(int i=0; i<saveLevelNames.Length; i++) {
			if(levelName.Equals(saveLevelNames[i])) {
				index = i;
			}
		}
		
		if(index == -1 || treasureIndex == -1) {
			// not found
			return false;
		}
		// Treasure indexes 0 to 5 map to saveTreasure1 to saveTreasure6; any other index returns
		// false.
		switch(treasureIndex) {
		case 0:
			return saveTreasure1[index];
		case 1:
			return saveTreasure2[index];	
		case 2:
			return saveTreasure3[index];	
		case 3:
			return saveTreasure4[index];	
		case 4:
			return saveTreasure5[index];	
		case 5:
			return saveTreasure6[index];	
		}
		
		return false;
	}
	
	public static void setFoundTreasure(string levelName, int treasureIndex) {
		int index = -1;
		
		for(int i=0; i<saveLevelNames.Length; i++) {
			if(levelName.Equals(saveLevelNames[i])) {
				index = i;
			}
		}
		
		if(index == -1 || treasureIndex == -1) {
			// not found
			return;
		} 
			
		switch(treasureIndex) {
		case 0:
			saveTreasure1[index] = true;
			break;
		case 1:
			saveTreasure2[index] = true;
			break;
		case 2:
			saveTreasure3[index] = true;
			break;
		case 3:
			saveTreasure4[index] = true;
			break;
		case 4:
			saveTreasure5[index] = true;
			break;
		case 5:
			saveTreasure6[index] = true;
			break;
		}
		
		// The packet is queued for any matched level and any treasureIndex other than -1, even one
		// outside 0 to 5 that changed no flag.
		analyticsPackets.Add(new AnalyticsData(3, index, treasureIndex));
	}
	
	public static void deleteSaveGame() {
		// Removes only the file; the progress in memory stays until the next load or initSaveGame.
		File.Delete(Application.persistentDataPath + "/" + fileSave);
		
		playerPos = Vector3.zero;
		cameraPos = Vector3.zero;
	}
	
	/// <summary>
	/// XORs every character with key. Applying it twice returns the original text, so one method
	/// both encodes and decodes.
	/// </summary>
	public static string EncryptDecrypt(string textToEncrypt)
	{
		StringBuilder inSb = new StringBuilder(textToEncrypt);
		StringBuilder outSb = new StringBuilder(textToEncrypt.Length);
		char c;
		for (int i = 0; i < textToEncrypt.Length; i++)
		{
			c = inSb[i];
			c = (char)(c ^ key);
			outSb.Append(c);
		}
		return outSb.ToString();
	}
}
