/*
 * Central game data asset holding the main menu level, the level list, the default and unique
 * skins and a challenge background, with guid lookups over them. Skin, bulb and bone searches ask
 * each LevelAsset in array order, so the first level holding a guid wins. SaveAddCollectible
 * records a collectible through SaveManager, rechecks achievements for the loaded scene's level,
 * then writes the save. Instance loads one copy from Resources on first use and caches it.
 */
using UnityEngine;
using UnityEngine.Serialization;
using Mimpi;
using Melderel;

public class GameAsset : ScriptableObject 
{	
	/// <summary>
	/// FormerlySerializedAs lets data saved under the old unprefixed names load into these
	/// underscored fields.
	/// </summary>
	[SerializeField,FormerlySerializedAs("mainMenu")]
	protected LevelAsset _mainMenu;
	public LevelAsset mainMenu { get { return _mainMenu; } }
	
	[SerializeField, FormerlySerializedAs("levels")]
	protected LevelAsset[] _levels;
	public LevelAsset[] levels { get { return _levels; } }
	
	[FormerlySerializedAs("challengeBackground")]
	[SerializeField]
	protected SVGImporter.VrSVGAsset _challengeBackground;
	public SVGImporter.VrSVGAsset challengeBackground { 
		get { return _challengeBackground; } 
	}
	
	[FormerlySerializedAs("defaultSkin")]
	[SerializeField]
	protected SkinAsset _defaultSkin;
	public SkinAsset defaultSkin { get { return _defaultSkin; } }
	
	[SerializeField, FormerlySerializedAs("uniqueSkins")]
	protected SkinAsset[] _uniqueSkins;
	public SkinAsset[] uniqueSkins { get { return _uniqueSkins; } }
	
	#region Public Methods
	
	public LevelAsset GetLevel(string guid)
	{
		return GetAsset<LevelAsset>(_levels, guid);
	}
	
	/// <summary>
	/// Returns -1 for an empty guid, a missing or empty level array, or no match.
	/// </summary>
	public int getLevelIndex(string guid)
	{
		return GetAssetIndex<LevelAsset>(levels, guid);
	}
	
	public SkinAsset GetUniqueSkin(string guid)
	{
		return GetAsset<SkinAsset>(_uniqueSkins, guid);
	}
	
	/// <summary>
	/// Searches non-null levels first, then the unique skins, so a guid present in both resolves to
	/// the level's skin. With no levels only the unique skins are checked; null means no match
	/// anywhere.
	/// </summary>
	public SkinAsset GetSkin(string guid)
	{
		if(string.IsNullOrEmpty(guid))
			return null;
		
		SkinAsset asset = null;
		//Search into our Levels
		if(_levels == null || _levels.Length == 0)
			return GetUniqueSkin(guid);
		
		for (int i=0; i<_levels.Length; i++) {
			if(_levels[i] == null)
				continue;
			asset = _levels[i].GetSkin(guid);
			if(asset == null)
				continue;
			return asset;
		}
		
		//Search in unique
		if(_uniqueSkins != null){
			for (int i=0; i<_uniqueSkins.Length; i++) {
				if(_uniqueSkins[i] == null || _uniqueSkins[i].guid != guid)
					continue;
				return _uniqueSkins[i];
			}
		}
		
		return asset;
	}
	
	/// <summary>
	/// There is no fallback list here: with no levels, or no level holding the guid, the result is
	/// null. GetBone below works the same way over each level's bones.
	/// </summary>
	public BulbAsset GetBulb(string guid)
	{
		if(string.IsNullOrEmpty(guid))
			return null;
		
		BulbAsset asset = null;
		//Search into our Levels
		if(_levels == null || _levels.Length == 0)
			return null;
		
		for (int i=0; i<_levels.Length; i++) {
			if(_levels[i] == null)
				continue;
			asset = _levels[i].GetBulb(guid);
			if(asset == null)
				continue;
			return asset;
		}
		return asset;
	}
	
	public BoneAsset GetBone(string guid)
	{
		if(string.IsNullOrEmpty(guid))
			return null;
		
		BoneAsset asset = null;
		//Search into our Levels
		if(_levels == null || _levels.Length == 0)
			return null;
		
		for (int i=0; i<_levels.Length; i++) {
			if(_levels[i] == null)
				continue;
			asset = _levels[i].GetBone(guid);
			if(asset == null)
				continue;
			return asset;
		}
		return asset;
	}
	
	/// <summary>
	/// The type-specific save comes before UpdateAchievements so the counts it reads already
	/// include this collectible. Other GUIDAsset types are not recorded, but achievements are still
	/// checked and the save is still written; the same asset is returned.
	/// </summary>
	public GUIDAsset SaveAddCollectible(GUIDAsset asset){
		//Return if no asset
		if(asset == null)
			return asset;
		
		//Save ths guid
		if(asset is BoneAsset){
			BoneAsset bone = asset as BoneAsset;
			SaveManager.SaveBone(bone);
		}
		else if(asset is BulbAsset){
			BulbAsset bulb = asset as BulbAsset;
			SaveManager.SaveBulb(bulb);
		}
		else if(asset is SkinAsset){
			SkinAsset skin = asset as SkinAsset;
			SaveManager.SaveSkin(skin);
		}
		
		//Update Achievements
		UpdateAchievements();

		//Save to file
		SaveManager.Save();
		
		return asset;
	}
	
	/// <summary>
	/// Per-level checks compare the saved count for the loaded scene's level with that level's
	/// array lengths: 3 bones saved for a level with 3 bones reports collectedAllBones. The
	/// collected-all achievement needs bones, bulbs and skins all complete; the last two checks are
	/// game-wide and use fixed identifiers.
	/// </summary>
	protected void UpdateAchievements()
	{
		LevelAsset level = SceneManager.loadedScene.level;

		bool hasAllbones = SaveManager.GetBonesInLevel(level) == level.bones.Length;
		bool hasAllBulbs = SaveManager.GetBulbsInLevel(level) == level.bulbs.Length;
		bool hasAllSkins = SaveManager.GetSkinsInLevel(level) == level.skins.Length;

		if(hasAllbones){
			AchievementManager.ReportAchievement(level.achievements.collectedAllBones);
		}

		if(hasAllBulbs){
			AchievementManager.ReportAchievement(level.achievements.collectedAllBulbs);
		}

		if(hasAllbones && hasAllBulbs && hasAllSkins){
			AchievementManager.ReportAchievement(level.achievements.collectedAll);
		}
		
		if(SaveManager.CollectedAllSkins()){
			AchievementManager.ReportAchievement("com.brarelia.mimpi2.fashionguru");
		}
		
		if(SaveManager.ClearedFirstLevelPack()){
			AchievementManager.ReportAchievement("com.brarelia.mimpi2.firstfivecleared");
		}
	}
	
	/// <summary>
	/// Null and types other than bone, bulb or skin give false.
	/// </summary>
	public bool SaveHasCollectible(GUIDAsset asset){
		
		//Return if no asset
		if(asset == null)
			return false;
		
		if(asset is BoneAsset){
			BoneAsset bone = asset as BoneAsset;
			return SaveManager.HasBone(bone);
		}
		else if(asset is BulbAsset){
			BulbAsset bulb = asset as BulbAsset;
			return SaveManager.HasBulb(bulb);
		}
		else if(asset is SkinAsset){
			SkinAsset skin = asset as SkinAsset;
			return SaveManager.HasSkin(skin);
		}
		return false;
	}
	#endregion
	
	#region Protected Methods
	/// <summary>
	/// Skips null slots and returns the first element with an equal guid, or null.
	/// </summary>
	protected static T GetAsset<T>(T[] array, string guid) where T : GUIDAsset
	{
		if(string.IsNullOrEmpty(guid) || array == null || array.Length == 0)
			return null;
		
		for (int i=0; i<array.Length; i++) {
			if(array[i] == null || array[i].guid != guid)
				continue;
			return array[i];		
		}
		
		return null;
	}
	
	/// <summary>
	/// Returns the position of that same first match, or -1.
	/// </summary>
	protected static int GetAssetIndex<T>(T[] array, string guid) where T : GUIDAsset
	{
		if(string.IsNullOrEmpty(guid) || array == null || array.Length == 0)
			return -1;
		
		for (int i=0; i<array.Length; i++) {
			if(array[i] == null || array[i].guid != guid)
				continue;
			return i;		
		}
		
		return -1;
	}
	#endregion
	
	#region Singleton
	protected static GameAsset _Instance;
	public static GameAsset Instance {
		get {
			// Loads the GameAsset named GameData from Resources once; on failure it logs and
			// returns null without caching, so the next access tries to load again.
			if(_Instance == null){
				GameAsset go = Resources.Load("GameData", typeof(GameAsset)) as GameAsset;
				
				if(go == null){
					Debug.LogError("There is no Game Asset in Resource Folder!");
					return null;
				}
				
				_Instance = go;
			}
			return _Instance;
				
		}
	
	}
	#endregion
}
