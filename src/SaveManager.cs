/*
 * Keeps the player's progress for a fixed number of save slots plus one shared settings record,
 * all stored as JSON strings in PlayerPrefs. Nearly every accessor first calls Init. On first use
 * Init loads every slot and the global record and spawns an AutoSave object; after that, reads and
 * writes go straight to the in-memory SaveData of the slot the global record selects. Slot data
 * reaches PlayerPrefs only through SaveToSlot, which Save calls for every slot before flushing.
 * Skins, bulbs, bones and achievements are GUID string arrays grown one entry at a time, and
 * static events report slot, skin and spent-counter changes.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Text;
using Newtonsoft.Json;

public class SaveManager{
	//constants
	protected const int SAVE_SLOT_COUNT = 3;

	/// <summary>
	/// Key of the shared record, kept apart from the per-slot keys.
	/// </summary>
	protected const string SAVE_DATA_GLOBAL_KEY = "save_data_global";
	/// <summary>
	/// Prefix for slot keys; the slot index is appended, so slot 1 is stored under "save_data_1".
	/// </summary>
	protected const string SAVE_DATA_KEY = "save_data_";
	protected const string SECRET_KEY = "secret_key";
	//
	// public flag
	public static bool debugMode = false;
	//globall settings
	public static GlobalSettingsData globalSettings {
		get {
			// InitGlobalSettingsData either deserializes a non-null record or builds a new one, so
			// this getter never returns null.
			InitGlobalSettingsData ();
			return _globalSettings;
		}
	}

	//initializers
	public delegate void OnCurrentUserChangedDelegate(int user);
	/// <summary>
	/// Raised only by the CurrentUser setter, after a real slot change and the save that follows
	/// it, with the new slot index.
	/// </summary>
	public static OnCurrentUserChangedDelegate OnCurrentUserChanged;
	public static Action<string> OnSelectedSkinChanged;
	

	/// <summary>
	/// Created once by Init as its own GameObject; only the component reference is kept here.
	/// </summary>
	protected static AutoSave _autoSaveInstance;
	/// <summary>
	/// One entry per slot, indexed 0 to SAVE_SLOT_COUNT-1. An entry stays null until that slot has
	/// stored data or becomes the current slot.
	/// </summary>
	protected static SaveData[] _slots;
	protected static GlobalSettingsData _globalSettings;



	//
	public static SaveData data {
		get{
			Init ();

			// Indexes by the slot held in the global record, so changing CurrentUser changes which
			// SaveData every accessor below reads and writes.
			return _slots [globalSettings.currentSlot];
		}
	}
	
	public static int CurrentUser {
		get {
			return globalSettings.currentSlot;
		}
		set {
			// Out-of-range values are pinned, not rejected: with three slots, 5 becomes 2 and -1
			// becomes 0.
			value = Mathf.Clamp(value, 0, SAVE_SLOT_COUNT-1);
			
			int previousSlot = globalSettings.currentSlot;
			globalSettings.currentSlot = value;

			// A newly chosen empty slot gets a fresh SaveData, so data never returns null for it.
			if(_slots[value] == null)
				_slots[value] = new SaveData(value);

			// Re-selecting the current slot stops here, with no save and no event.
			if(previousSlot == value)
				return;

			//save here, then when load happens it wont retrigger a scene load
			//it will however continue load from where it is
			//like loading a new level but wont refresh the background
			Save();

			// Listeners run after Save has flushed, so the new slot choice is already stored when
			// they react.
			if(OnCurrentUserChanged != null)
				OnCurrentUserChanged.Invoke(value);
		}
	}

	public static string selectedSkin {
		get {
			Init ();

			// Null here means no skin is selected, because SelectSkin stores empty selections as
			// null.
			return data.selectedSkin;
		}
	}

	public static float musicVolume {
		get { 
			Init ();
			
			// Audio, graphics, language and record settings live inside each slot's SaveData, so
			// switching CurrentUser also swaps these values.
			return data.settings.musicVolume;
		}
		set { 
			Init ();
			
			data.settings.musicVolume = value;
		}
	}
	
	public static float soundVolume {
		get {
			Init ();
			
			return data.settings.soundVolume;
		}
		set {
			Init ();
			
			data.settings.soundVolume = value;
		}
	}
	
	public static bool postprocess {
		get {
			Init ();
			
			return data.settings.postprocess;
		}
		set {
			Init ();
			
			data.settings.postprocess = value;
		}
	}
	
	public static int antialiasing {
		get {
			Init ();
			
			return data.settings.antialiasing;
		}
		set {
			Init ();
			
			// Clamped to 0..3, so 7 is stored as 3 and -2 as 0.
			data.settings.antialiasing = Mathf.Clamp( value, 0, 3 );
		}
	}
	
	public static int reflections {
		get {
			Init ();
			
			return data.settings.reflections;
		}
		set {
			Init ();
			
			// Same 0..3 clamp as antialiasing.
			data.settings.reflections = Mathf.Clamp( value, 0, 3 );
		}
	}
	
	public static string CurrentLanguage {
		get {
			Init ();

			return data.settings.language;
		}
		set {
			Init ();

			data.settings.language = value;
		}
	}
	
	
	public static GraphicsSettings GraphicsDetail {
		get {
			Init ();

			return data.settings.graphics;
		}
		set {
			Init ();
			
			data.settings.graphics = value;
		}
	}
	
	public static int AvatarID
	{
		get
		{
			Init ();
			
			return data.avatarID;
		}
		set{
			Init ();
			
			data.avatarID = value;
		}
	}

	public static int CharacterID
	{
		get
		{
			Init ();
			
			return data.characterID;
		}
		set{
			Init ();
			
			data.characterID = value;
		}
	}

	public static string RecordService
	{
		get
		{
			Init ();
			
			return data.settings.recordService;
		}
		set{
			Init ();
			
			data.settings.recordService = value;
		}
	}


	//global setting
	protected static void InitGlobalSettingsData()
	{
		// Cached after the first call; DeleteAll clears the cache to force a reload.
		if(_globalSettings != null)
			return;

		bool loadSuccess = false;

		if(PlayerPrefs.HasKey(SAVE_DATA_GLOBAL_KEY))
		{
			string jsonValue = PlayerPrefs.GetString(SAVE_DATA_GLOBAL_KEY);
			
			if(jsonValue != null)
			{
				try{
					_globalSettings = JsonConvert.DeserializeObject<GlobalSettingsData>(jsonValue);
					
					if(_globalSettings != null)
						loadSuccess = true;
				}catch(Exception e){
					Debug.LogWarning("SaveManager, InitGlobalSettingsData, Deserialization Failed! Exception: " + e.Message);
				}
			}
		}
		
		// Defaults are used when the key is missing, deserialization throws, or it yields null, as
		// a stored JSON "null" would.
		if(!loadSuccess)
			_globalSettings = new GlobalSettingsData();


		// Writes the record back so the key exists after the first run. This only sets the
		// PlayerPrefs string; the flush happens in Save.
		SaveGlobalSettingsData ();
	}

	protected static void SaveGlobalSettingsData()
	{
		if(_globalSettings != null)
		{
			try{
				string saveValue = JsonConvert.SerializeObject(_globalSettings);
				
				if(saveValue != null)
					PlayerPrefs.SetString(SAVE_DATA_GLOBAL_KEY, saveValue);
			}catch(Exception e){
				// A failure is logged and the previously stored string is left in place.
				Debug.LogWarning("SaveManager, SaveGlobalSettingsData, Serialization Failed! Exception: " + e.Message);
			}
		}
	}

	//statics
	protected static void Init()
	{
		// Load runs only while the slot array is missing, which is the case at startup and after
		// DeleteAll.
		if(_slots == null || (_slots.Length == 0))
			Load();

		// Unity's null comparison is also true for a destroyed object, so an AutoSave that was
		// destroyed is recreated on the next Init.
		if(_autoSaveInstance == null)
			_autoSaveInstance = CreateAutoSave();
	}

	protected static AutoSave CreateAutoSave()
	{
		// Passing the component type to the GameObject constructor attaches AutoSave in the same
		// step.
		GameObject autoSaveObj = new GameObject("AutoSave", typeof(AutoSave));
		return autoSaveObj.GetComponent<AutoSave> ();
	}




	//calls
	protected static bool HasGUID(string[] array, string guid)
	{
		Init ();

		// Null or empty arrays and empty GUIDs count as absent.
		if(array == null || array.Length == 0 || string.IsNullOrEmpty(guid))
			return false;

		int count = array.Length;
		for (int i = 0; i < count; i++) {

			// Linear scan with ordinal string equality.
			if (array[i] == guid)
				return true;
		}

		return false;
	}

	/// <summary>
	/// The array is passed by ref because adding replaces it: Array.Resize allocates a longer copy
	/// and reassigns the caller's field, for example data.skins.
	/// </summary>
	protected static bool SaveGUID(ref string[] array, string guid)
	{
		Init ();

		if(string.IsNullOrEmpty(guid))
			return false;
			
		
		// A null array becomes a one-entry array.
		if (array == null) {

			array = new string[] { guid };
			return true;
		}
		
		int length = array.Length;
		for (int i = 0; i < length; i++) {
			
			// Duplicates are not added and return false, so true means the GUID was newly
			// recorded.
			if (array[i] == guid)
				return false;
		}

		// Example: ["a","b"] plus "c" is resized to length 3, and "c" is written at index 2.
		Array.Resize(ref array, length+1);
		array[length] = guid;		
		
		return true;
	}




	public static bool SaveHint(HintAsset hint)
	{
		return SaveHint (hint.guid);
	}

	/// <summary>
	/// Upserts. An existing entry has its unlockedHints overwritten with the argument, not added
	/// to; otherwise an entry is appended. Both paths return true, and only an empty guid returns
	/// false.
	/// </summary>
	public static bool SaveHint(string guid, int unlockedHints = 1)
	{
		Init ();

		if(string.IsNullOrEmpty(guid))
			return false;
		
		if (data.hints == null) {
			
			data.hints = new HintData[] { new HintData(guid, unlockedHints) };
			return true;
		}
		
		int length = data.hints.Length;
		int arrayIndex;
		bool contains = false;
		// arrayIndex is declared outside the loop so that after the break it still points at the
		// matching entry.
		for (arrayIndex = 0; arrayIndex < length; arrayIndex++) {
			
			if (data.hints[arrayIndex].ID == guid)
			{
				contains = true;
				break;
			}
		}

		if(contains)
		{
			data.hints[arrayIndex].unlockedHints = unlockedHints;
		}
		else
		{
			Array.Resize(ref data.hints, length+1);
			data.hints[length] = new HintData(guid, unlockedHints);
		}
		
		return true;
	}

	public static bool HasHint(HintAsset hint)
	{
		return HasHint (hint.guid);
	}

	public static bool HasHint(string guid)
	{
		Init ();

		if(data.hints == null || data.hints.Length == 0 || string.IsNullOrEmpty(guid))
			return false;

		int count = data.hints.Length;
		for (int i = 0; i < count; i++) 
		{			
			if (data.hints[i].ID == guid)
				return true;
		}

		return false;
	}

	public static HintData GetHint(HintAsset hint)
	{
		return GetHint (hint.guid);
	}

	public static HintData GetHint(string guid)
	{
		Init ();
		
		if(data.hints == null || data.hints.Length == 0 || string.IsNullOrEmpty(guid))
			return null;
		
		int count = data.hints.Length;
		for (int i = 0; i < count; i++) 
		{			
			if (data.hints[i].ID == guid)
				return data.hints[i];
		}

		return null;
	}

	public static int GetHintsInLevel(LevelAsset level)
	{
		Init ();
		
		int unlockedHints = 0;
		if (data.hints != null && data.hints.Length > 0) {
			// Counts how many of this level's hint assets have a saved entry. Example: a level
			// with 4 hints, 1 of them saved, gives 1; with nothing saved the scan is skipped and 0
			// is returned.
			for (int i = 0; i < level.hints.Length; i++) {
				if (HasHint(level.hints[i].guid))
					unlockedHints += 1;
			}
		}
		
		return unlockedHints;
	}

	public static int GetHintsTotal()
	{
		return 999;
	}

	public static HintData[] GetHints()
	{
		return data.hints;
	}




	//++SKINS

	public static void SelectSkin(SkinAsset skinAsset)
	{
		Init ();

		// A null asset clears the selection.
		if (skinAsset == null)
			SelectSkin (string.Empty);
		else
			SelectSkin (skinAsset.guid);
	}

	public static void SelectSkin(string skinGUID) 
	{
		Init ();

		// Listeners are notified only when the stored value actually differs from the argument.
		if (data.selectedSkin != skinGUID) {
			
			// Empty strings are stored as null, so "no skin" has a single stored form.
			if(string.IsNullOrEmpty(skinGUID))
				data.selectedSkin = null;
			else
				data.selectedSkin = skinGUID;
			
			if(OnSelectedSkinChanged != null)
				OnSelectedSkinChanged(data.selectedSkin);
		}
	}


	//statics
	public static bool SaveSkin(SkinAsset skin)
	{
		return SaveSkin (skin.guid);
	}

	public static bool SaveSkin(string guid)
	{
		// Passing the field itself by ref lets SaveGUID swap the grown array into the current
		// slot's SaveData.
		return SaveGUID (ref data.skins, guid);
	}


	public static bool HasSkin(SkinAsset skin)
	{
		return HasSkin (skin.guid);
	}

	public static bool HasSkin(string guid)
	{
		return HasGUID (data.skins, guid);
	}

	public static string[] GetSkins()
	{
		return data.skins;
	}

	public static int GetSkinsInLevel(LevelAsset level)
	{
		Init ();
		
		int collectedSkins = 0;
		if (data.skins != null && data.skins.Length > 0) {
			for (int i = 0; i < level.skins.Length; i++) {
				if (HasGUID(data.skins, level.skins[i].guid))
					collectedSkins += 1;
			}
		}
		
		return collectedSkins;
	}

	public static int GetSkinsTotal()
	{
		Init ();

		int count = 0;
		// Sums the collected skins over every level in the game asset, so the result counts
		// collected skins, not available ones.
		LevelAsset[] levels = GameAsset.Instance.levels;
		if (levels != null && levels.Length > 0) {
			for (int i = 0; i < levels.Length; i++) {
				count += GetSkinsInLevel(levels[i]);
			}
		}
		return count;
	}





	//++LEVELS
	//statics
	public static void SetLevelCompleted(string levelGuid) {
		Init ();
		
		Debug.Log ("[Level completed]: " + levelGuid);
		
		// Only a level already unlocked through AddLevel can be marked; an unknown GUID is ignored
		// apart from the log line.
		LevelData level = GetLevel (levelGuid);
		if (level != null)
			level.completed = true;
	}
	
	public static bool LevelCompleted(string levelGuid) {
		Init ();
		
		LevelData level = GetLevel (levelGuid);
		if(level != null && level.completed)
			return true;
		
		return false;
	}

	public static bool CompletedFirstLevelPack()
	{
		// Returns true when the level list is empty, and stops at the first incomplete level.
		LevelAsset[] levels = GameAsset.Instance.levels;
		bool levelsCompleted = true;
		for (int i=0; i<levels.Length; i++) {
			if(!LevelCompleted(levels[i].guid))
			{
				levelsCompleted = false;
				break;
			}
		}
		
		return levelsCompleted;
	}

	public static bool CollectedAllSkins()
	{
		return true;
	}

	public static bool ClearedFirstLevelPack()
	{
		LevelAsset[] levels = GameAsset.Instance.levels;
		bool cleared = true;
		for (int i=0; i<levels.Length; i++) {
			// A level counts as cleared only when its collected bones, bulbs and skins each equal
			// the asset's counts; the first shortfall ends the scan.
			if(GetBonesInLevel(levels[i]) != levels[i].bones.Length)
			{
				cleared = false;
				break;
			}
			if(GetBulbsInLevel(levels[i]) != levels[i].bulbs.Length)
			{
				cleared = false;
				break;
			}
			if(GetSkinsInLevel(levels[i]) != levels[i].skins.Length)
			{
				cleared = false;
				break;
			}
		}
		
		return cleared;
	}
	
	
	public static bool HasCheckpoint(string levelGUID, string checkpointGUID) {
		Init ();
		
		LevelData level = GetLevel (levelGUID);
		if (level != null) {
			
			// A checkpoint counts once the level holds stage data for it, which AddLevel(levelID,
			// checkpointID) creates.
			LevelStageData checkpoint = level.GetLevelStageData(checkpointGUID);
			if(checkpoint != null)
				return true;
		}
		
		return false;
	}
	
	public static LevelData GetLevelFromSlot(string ID, int slot)
	{
		Init ();
		
		// Out-of-range slots return null instead of throwing.
		if (slot < 0 || slot >= SAVE_SLOT_COUNT) {
			return null;
		}
		
		SaveData saveData = _slots [slot];
		if (saveData == null || saveData.unlockedLevels == null || saveData.unlockedLevels.Length == 0) {
			return null;
		}
		
		for (int i = 0; i < saveData.unlockedLevels.Length; i++) {
			// Null entries in the level array are skipped.
			if (saveData.unlockedLevels [i] == null) {
				continue;
			}
			
			if (saveData.unlockedLevels [i].ID == ID) {
				return saveData.unlockedLevels [i];
			}
		}
		
		return null;
	}

	public static LevelData GetLevel(string ID)
	{
		// Plain level lookups always go through the current slot.
		return GetLevelFromSlot (ID, CurrentUser);
	}





	//BULBS
	public static bool SaveBulb(BulbAsset bulb)
	{
		return SaveBulb (bulb.guid);
	}
	
	public static bool SaveBulb(string guid)
	{
		return SaveGUID (ref data.bulbs, guid);
	}
	
	
	public static bool HasBulb(BulbAsset bulb)
	{
		return HasBulb (bulb.guid);
	}
	
	public static bool HasBulb(string guid)
	{
		return HasGUID (data.bulbs, guid);
	}
	
	public static string[] GetBulbs()
	{
		return data.bulbs;
	}
	
	public static int GetBulbsInLevel(LevelAsset level)
	{
		Init ();
		
		int collectedBulbs = 0;
		if (data.bulbs != null && data.bulbs.Length > 0) {
			for (int i = 0; i < level.bulbs.Length; i++) {
				if (HasGUID(data.bulbs, level.bulbs[i].guid))
					collectedBulbs += 1;
			}
		}
		
		return collectedBulbs;
	}
	
	public static int GetBulbsTotal()
	{
		return 999;
	}

	public static Action<int> onSpentBulbChanged;
	public static int AddSpentBulb(int count = 1)
	{
		Init ();
		
		// Example: with 3 spent, AddSpentBulb(2) stores 5, passes 5 to listeners and returns 5. A
		// negative count lowers the total.
		data.spentBulbs += count;
		
		if (onSpentBulbChanged != null)
			onSpentBulbChanged (data.spentBulbs);
		
		return data.spentBulbs;
	}
	
	public static int GetSpentBulbs()
	{
		Init ();
		
		return data.spentBulbs;
	}

	//BONES
	public static bool SaveBone(BoneAsset bone)
	{
		return SaveBone (bone.guid);
	}

	public static bool SaveBone(string guid)
	{
		return SaveGUID (ref data.bones, guid);
	}


	public static bool HasBone(BoneAsset bone)
	{
		return HasBone (bone.guid);
	}
	
	public static bool HasBone(string guid)
	{
		return HasGUID (data.bones, guid);
	}
	
	public static string[] GetBones()
	{
		return data.bones;
	}

	public static int GetBonesInLevel(LevelAsset level)
	{
		Init ();
		
		int collectedBones = 0;
		if (data.bones != null && data.bones.Length > 0) {
			for (int i = 0; i < level.bones.Length; i++) {
				if (HasGUID(data.bones, level.bones[i].guid))
					collectedBones += 1;
			}
		}
		
		return collectedBones;
	}

	public static int GetBonesTotal()
	{
		return 999;
	}


	public static Action<int> onSpentBoneChanged;
	public static int AddSpentBone(int count = 1)
	{
		Init ();
		
		// Same pattern as AddSpentBulb, applied to bones.
		data.spentBones += count;
		
		if (onSpentBoneChanged != null)
			onSpentBoneChanged (data.spentBones);

		return data.spentBones;
	}
	
	public static int GetSpentBones()
	{
		Init ();
		
		return data.spentBones;
	}






	//statics
	public static bool SaveAchievement(Achievement achievement)
	{
		// Achievements are keyed by their ID field and stored through the shared GUID helper.
		return SaveGUID (ref data.achievements, achievement.ID);
	}

	public static bool SaveAchievement(string GUID)
	{
		return SaveGUID (ref data.achievements, GUID);
	}


	public static bool HasAchievement(Achievement achievement)
	{
		return HasAchievement (achievement.ID);
	}

	public static bool HasAchievement(string guid)
	{
		return HasGUID (data.achievements, guid);
	}

	public static string[] GetAchievements()
	{
		return data.achievements;
	}









	//statics
	public static bool SaveHighscore(Highscore highscore, int value) 
	{
		Init ();
		
		if(data.highscores == null)
		{
			// The first score into an empty table is stored as given, with no comparison.
			data.highscores = new SaveHighscoreData[]{ new SaveHighscoreData(highscore.ID, value) };
			
			return true;
		}
		
		int length = data.highscores.Length;
		// A copy with room for one more entry is filled during the search; it is only kept if no
		// entry has this ID.
		SaveHighscoreData[] newHighscores = new SaveHighscoreData[data.highscores.Length+1];
		for (int i = 0; i < length; i++) {
			
			// Null entries are skipped and stay null in the copy.
			if(data.highscores[i] == null)
				continue;
			
			if(data.highscores[i].ID == highscore.ID)
			{
				// The Highscore object decides which of the old and new values wins, and true is
				// returned only if the stored value changes. Example: stored 10, new 15; if Get
				// returns 15 it is stored and true is returned, if it returns 10 the result is
				// false.
				int result = highscore.Get(data.highscores[i].value, value);
				if(result != data.highscores[i].value)
				{
					data.highscores[i].value = result;
					
					return true;
				}
					
				return false;
			}
			
			newHighscores[i] = data.highscores[i];
		}		
		
		// A new ID is appended at the end of the copied table.
		newHighscores [length] = new SaveHighscoreData (highscore.ID, value);
		data.highscores = newHighscores;
		
		return true;
	}
	
	public static bool GetHighscore(string ID, out int score)
	{
		Init ();
		
		// score is 0 when nothing matches; the return value separates a stored 0 from a missing
		// entry.
		score = 0;
		if (data.highscores != null) {
			int arrayLength = data.highscores.Length;
			for (int index = 0; index < arrayLength; index++) {
				
				if (data.highscores [index] == null) {
					continue;
				}
				
				if (data.highscores [index].ID == ID) {
					score = data.highscores [index].value;
					return true;
				}				
			}
		}
		return false;
	}
	
	public static bool HasHighscore(Highscore highscore)
	{
		Init ();
		
		if (data.highscores != null) {
			
			int arrayLength = data.highscores.Length;
			for (int index = 0; index < arrayLength; index++) {
				
				if (data.highscores [index] == null) {
					continue;
				}
				
				if (data.highscores [index].ID == highscore.ID) {
					return true;
				}
				
			}
		}
		return false;
	}



	public static LevelData AddLevel(string ID) 
	{
		Init ();
		
		LevelData level = null;
		
		// With no unlocked levels yet, the array is created with this level as its only entry.
		if(data.unlockedLevels == null || data.unlockedLevels.Length == 0)
		{
			level = new LevelData(ID);
			data.unlockedLevels = new LevelData[]{ level };
		}
		else
		{
			// An already unlocked level is returned unchanged; a new one is appended through a
			// list copy.
			level = GetLevel(ID);
			if(level == null)
			{
				level = new LevelData(ID);
				List<LevelData> unlockedLevels = new List<LevelData>(data.unlockedLevels);
				unlockedLevels.Add(level);
				
				data.unlockedLevels = unlockedLevels.ToArray();
			}
		}
		
		return level;
	}
	
	
	/// <summary>
	/// Unlike the single-argument overload, this one records the checkpoint on every path,
	/// including for a level that already exists.
	/// </summary>
	public static LevelData AddLevel(string levelID, string checkpointID) 
	{
		Init ();

		LevelData level = null;

		if(data.unlockedLevels == null || data.unlockedLevels.Length == 0)
		{
			level = new LevelData(levelID);
			level.AddLevelStageData(checkpointID);

			data.unlockedLevels = new LevelData[]{ level };
		}
		else 
		{
			level = GetLevel(levelID);
			if(level == null)
			{
				level = new LevelData(levelID);
				level.AddLevelStageData(checkpointID);

				List<LevelData> unlockedLevels = new List<LevelData>(data.unlockedLevels);
				unlockedLevels.Add(level);
				
				data.unlockedLevels = unlockedLevels.ToArray();
			}
			else
				level.AddLevelStageData(checkpointID);
		}

		return level;
	}



	//STATS
	public static int AddDeath()
	{
		Init ();

		// Stats are created lazily, because older or new saves may have none.
		if (data.stats == null)
			data.stats = new SaveStatsData();

		// Post-increment returns the value before the increment: 4 stored deaths become 5, and 4
		// is returned.
		return data.stats.deaths++;
	}

	public static float AddCloudDistance(float distance)
	{
		Init ();

		if (data.stats == null)
			data.stats = new SaveStatsData();

		// Compound assignment returns the new total, for example 10 + 2.5 returns 12.5.
		return data.stats.cloudDistance += distance;
	}

	public static float AddRiderDistance(float distance)
	{
		Init ();

		if (data.stats == null)
			data.stats = new SaveStatsData();

		return data.stats.riderDistance += distance;
	}

	public static int AddVinylSwitch()
	{
		Init ();

		if (data.stats == null)
			data.stats = new SaveStatsData();

		// Like AddDeath, this returns the count before the increment.
		return data.stats.vinylSwitchs++;
	}

	public static int AddFeededCoconut()
	{
		Init ();

		if (data.stats == null)
			data.stats = new SaveStatsData();

		return data.stats.feededCoconuts++;
	}



	public static string serializeSaveData(SaveData value)
	{
		string saveValue = null;
		try{
			// Exceptions are caught and logged and produce a null result, which SaveToSlot treats
			// as a failure.
			saveValue = JsonConvert.SerializeObject(value);
		}catch(Exception e){
			Debug.LogWarning("SaveManager, Save, Serialization Failed! Exception: " + e.Message);
		}
		
		return saveValue;
	}

	public static void SaveToParse()
	{

	}

	public static void UpdateSlotsInternal(string data)
	{
	}

	//save and load data
	public static void Save()
	{
		// The global record is written first, then every slot including empty ones;
		// PlayerPrefs.Save then flushes to disk.
		SaveGlobalSettingsData ();

		for(int i = 0; i < SAVE_SLOT_COUNT; i++)
			SaveToSlot( i );

		PlayerPrefs.Save();
	}
	
	public static void Load()
	{

		// An existing array is reused, so a slot with no stored key keeps its in-memory value.
		if (_slots == null)
			_slots = new SaveData[SAVE_SLOT_COUNT];

		for(int i = 0; i < SAVE_SLOT_COUNT; i++)
			LoadFromSlot( i );
		
		// CurrentUser reads the global record, loading it if needed, and the current slot is never
		// left null.
		if(_slots[CurrentUser] == null)
			_slots[CurrentUser] = new SaveData(CurrentUser);

	}



	public static void SaveToSlot(int slotIndex)
	{
		slotIndex = Mathf.Clamp (slotIndex, 0, SAVE_SLOT_COUNT-1);
		
		// Json.NET serializes a null slot as the text "null". That text passes the empty check and
		// later loads back as null.
		SaveData saveData = _slots[slotIndex];
		
		string saveValue = serializeSaveData (saveData);
		
		if(!String.IsNullOrEmpty(saveValue))
		{
			PlayerPrefs.SetString(SAVE_DATA_KEY + slotIndex.ToString(), saveValue);
			
			SaveToParse();
		}
		else {
			Debug.LogWarning("SaveManager, Save, Serialization Failed!, player: " + slotIndex);
		}

	}

	public static void LoadFromSlot(int slotIndex)
	{
		slotIndex = Mathf.Clamp (slotIndex, 0, SAVE_SLOT_COUNT-1);
		
		// A missing key leaves the slot untouched.
		if(!PlayerPrefs.HasKey(SAVE_DATA_KEY + slotIndex.ToString()))
			return;
			
		string jsonValue = PlayerPrefs.GetString(SAVE_DATA_KEY + slotIndex.ToString());
		
		if(!String.IsNullOrEmpty(jsonValue))
		{
			try{
				// If deserialization throws, the slot keeps its previous value.
				_slots[slotIndex] = JsonConvert.DeserializeObject<SaveData>(jsonValue);
			}catch(Exception e){
				Debug.LogWarning("SaveManager, Load, Deserialization Failed!, player: " + slotIndex + ", Exception: " + e.Message);
			}
		}
	}


	//main root call
	public static void DeleteSlot(int index)
	{
		if (_slots != null)
			_slots [index] = null;

		string slotKeyName = SAVE_DATA_KEY + index.ToString();
		if(PlayerPrefs.HasKey(slotKeyName))
		{
			Debug.Log("[DELETING SLOT: " + slotKeyName + "]");
			PlayerPrefs.DeleteKey(slotKeyName);
		}
	
	}

	//
	public static void DeleteAll()
	{
		// Removes every PlayerPrefs key, not only the ones this class writes.
		PlayerPrefs.DeleteAll ();

		_slots = null;

		_globalSettings = null;

		for(int i = 0; i < SAVE_SLOT_COUNT; i ++)
			DeleteSlot(i);

		// Init rebuilds from nothing: Load creates a default global record and an empty current
		// slot, and a new AutoSave is made only if the old one is gone.
		Init();
	}


	
	public static bool UserExists(int userId)
	{
		// A slot exists once it holds a SaveData, either loaded or created by selecting it.
		return _slots [userId] != null;
	}

	public static float UserGameProgress(int userId)
	{		
		if(_slots[userId] != null && _slots[userId].unlockedLevels != null)
		{
			int completed = 0;
			// Example: 2 levels with 3 and 1 checkpoints give a total of 6. If the first level is
			// completed with 2 checkpoints reached, the result is 3/6 = 0.5. With no levels the
			// total stays 0, and the float division gives NaN.
			int total = 0;
			LevelAsset[] levels = GameAsset.Instance.levels;
			for(int i = 0; i < levels.Length; i++)
			{
				// Each level contributes its checkpoints plus one point for completion.
				total += levels[i].checkpoints.Length + 1;

				var level = GetLevelFromSlot(levels[i].guid, userId);
				if(level != null){
					if (level.completed) {
						completed += 1;
					}
					for (int j = 0; j < levels[i].checkpoints.Length; j++) {
						var checkpointGUID = levels[i].checkpoints[j].guid;

						var checkpoint = level.GetLevelStageData(checkpointGUID);
						if(checkpoint != null)
							completed += 1;
					}
				}
			}
			
			//progress is a 0 to 1 value
	
			return (float)completed / total;
		}
		
		// A missing slot, or one with no unlocked levels, reports 0 progress.
		return 0;
	}







	public static void EnableFacebook(bool value)
	{
		Init ();
		
		data.useFacebook = value;
	}

	public static void UnlockAllLevels()
	{
		Init ();

		if (GameAsset.Instance.levels == null || GameAsset.Instance.levels.Length == 0)
			return;

		// Levels are unlocked by recording each checkpoint through AddLevel, so levels without
		// checkpoints are skipped and never added.
		for (int levelCount = GameAsset.Instance.levels.Length, m = 0; m < levelCount; m++) {
			if (GameAsset.Instance.levels[m] == null)
				continue;
			
			if (GameAsset.Instance.levels[m].checkpoints == null || GameAsset.Instance.levels[m].checkpoints.Length == 0)
				continue;

			for(int checkpointCount = GameAsset.Instance.levels[m].checkpoints.Length, n = 0; n < checkpointCount; n++)
			{
				if(GameAsset.Instance.levels[m].checkpoints[n] == null)
					continue;
				
				AddLevel(GameAsset.Instance.levels[m].guid, GameAsset.Instance.levels[m].checkpoints[n].guid);
			}
		}
	}


	public static bool isPremium()
	{
		return true;
	}






















	//++ special offer (and dates)

	//http://www.holidayinsights.com/moreholidays/months.htm

	public static bool isMartinLutherKing()
	{
		// The date checks read the local clock and compare month and day only, so fixed days match
		// every year.
		DateTime dateTime = System.DateTime.Now;

		return dateTime.Month == 1 && dateTime.Day == 18;
	}

	public static bool isValentine()
	{
		DateTime dateTime = System.DateTime.Now;
		
		return dateTime.Month == 2 && dateTime.Day == 14;
	}

	public static bool isSaintPatrick()
	{
		DateTime dateTime = System.DateTime.Now;
		
		return dateTime.Month == 3 && dateTime.Day == 17;
	}
	
	
	public static bool isEaster()
	{
		DateTime dateTime = System.DateTime.Now;
		
		// These windows are tied to specific years; any year not listed falls through to false.
		if (dateTime.Year == 2016) {
			return dateTime.Month == 3 && (dateTime.Day >= 21 && dateTime.Day <= 28);
		}
		
		if (dateTime.Year == 2017) {
			return dateTime.Month == 4 && (dateTime.Day >= 10 && dateTime.Day <= 17);
		}

		if (dateTime.Year == 2018) {
			// This window crosses a month boundary, so each month is tested separately, and any
			// other month in that year falls through to false.
			if (dateTime.Month == 3)
				return (dateTime.Day >= 26 && dateTime.Day <= 31);

			if (dateTime.Month == 4) {
				
				return (dateTime.Day == 1 || dateTime.Day == 2);
			}
		}
		
		if (dateTime.Year == 2019) {
			return dateTime.Month == 4 && (dateTime.Day >= 15 && dateTime.Day <= 22);
		}
		
		if (dateTime.Year == 2020) {
			return dateTime.Month == 4 && (dateTime.Day >= 6 && dateTime.Day <= 13);
		}

		return false;
	}
	
	public static bool isHalloween()
	{
		DateTime dateTime = System.DateTime.Now;
		return dateTime.Month == 10 && dateTime.Day == 31;
	}

	public static bool isThanksGivings()
	{
		DateTime dateTime = System.DateTime.Now;

		return dateTime.Month == 11 && dateTime.Day == 24;
	}

	public static bool isIndependeceDay()
	{
		DateTime dateTime = System.DateTime.Now;

		return dateTime.Month == 7 && dateTime.Day == 4;
	}

	public static bool isBlackFriday()
	{
		DateTime dateTime = System.DateTime.Now;
		
		// Two separate days are matched per listed year, and the days change from year to year.
		if (dateTime.Year == 2016) {
			return dateTime.Month == 11 && 
					(dateTime.Day == 25 || dateTime.Day == 28);
		}
		
		if (dateTime.Year == 2017) {
			return dateTime.Month == 11 && 
					(dateTime.Day == 24 || dateTime.Day == 27);
		}
		
		if (dateTime.Year == 2018) {
			return dateTime.Month == 11 && 
					(dateTime.Day == 23 || dateTime.Day == 26);
		}
		
		if (dateTime.Year == 2019) {
			if(dateTime.Month == 11)
				return dateTime.Day == 29;
			if(dateTime.Month == 12)
				return dateTime.Day == 2;
		}
		
		if (dateTime.Year == 2020) {
			return dateTime.Month == 11 && 
					(dateTime.Day == 27 || dateTime.Day == 30);
		}

		return false;
	}

	public static bool isChristmas()
	{
		DateTime dateTime = System.DateTime.Now;
		// An inclusive range of four days.
		return dateTime.Month == 12 && (dateTime.Day >= 23 && dateTime.Day <= 26);
	}
	
	public static bool isNewYear()
	{
		DateTime dateTime = System.DateTime.Now;

		// The window spans the change of year, so both months are tested.
		if (dateTime.Month == 1)
			return dateTime.Day == 1;
		
		if (dateTime.Month == 12) 
		{
			return dateTime.Day == 30 || dateTime.Day == 31;
		}
		
		return false;
	}






	public static bool useEveryPlay
	{
		get{ return true; }
	}
}
