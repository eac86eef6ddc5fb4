/*
 * Describes one level: its scene identifiers and name, a hidden flag, its checkpoints, hints and
 * collectible bones, bulbs and skins, image references and achievement identifiers. The checkpoint
 * and collectible lookups all go through two generic helpers that search an array by guid,
 * returning the element or its index. GameAsset calls GetSkin, GetBulb and GetBone on each level
 * in turn when it searches the whole game.
 */
using UnityEngine;
using UnityEngine.Serialization;
using SVGImporter;
using Mimpi;

public class LevelAsset : GUIDAsset
{
	[SerializeField,FormerlySerializedAs("levelSceneGUID")]
	protected string _levelSceneGUID;
	public string levelSceneGUID { get { return _levelSceneGUID; } }
	
	[SerializeField,FormerlySerializedAs("levelName")]
	protected string _levelName;
	public string levelName { get { return _levelName; } }
	
	[SerializeField,FormerlySerializedAs("levelSceneName")]
	protected string _levelSceneName;
	public string levelSceneName { get { return _levelSceneName; } }
	
	[SerializeField,FormerlySerializedAs("hidden")]
	protected bool _hidden;
	public bool hidden { get { return _hidden; } }
	
	[SerializeField,FormerlySerializedAs("checkpoints")]
	protected CheckpointAsset[] _checkpoints;
	public CheckpointAsset[] checkpoints { get { return _checkpoints; } }
	
	[SerializeField,FormerlySerializedAs("hints")]
	protected HintAsset[] _hints;
	public HintAsset[] hints { get { return _hints; } }
	
	[SerializeField,FormerlySerializedAs("bones")]
	protected BoneAsset[] _bones;
	public BoneAsset[] bones { get { return _bones; } }

	[SerializeField,FormerlySerializedAs("bulbs")]
	protected BulbAsset[] _bulbs;
	public BulbAsset[] bulbs { get { return _bulbs; } }
	
	[SerializeField,FormerlySerializedAs("skins")]
	protected SkinAsset[] _skins;
	public SkinAsset[] skins { get { return _skins; } }
	
	/// <summary>
	/// Icon, background and illustration are stored as strings tagged ResourcesProperty rather than
	/// as asset references, unlike winScreen below.
	/// </summary>
	[SerializeField, ResourcesProperty("t:VrSVGAsset"),FormerlySerializedAs("icon")]
	protected string _icon;
	public string icon { get { return _icon; } }
	
	[SerializeField, ResourcesProperty("t:VrSVGAsset"),FormerlySerializedAs("background")]
	protected string _background;
	public string background { get { return _background; } }
	
	[SerializeField,ResourcesProperty("t:VrSVGAsset"),FormerlySerializedAs("illustration")]
	protected string _illustration;
	public string illustration { get { return _illustration; } }
	
	[SerializeField,FormerlySerializedAs("winScreen")]
	protected VrSVGAsset _winScreen;
	public VrSVGAsset winScreen { get { return _winScreen; } }
	
	[SerializeField,FormerlySerializedAs("achievements")]
	protected LevelAchievementsAsset _achievements; 
	public LevelAchievementsAsset achievements { get { return _achievements; } }
	
	/// <summary>
	/// Also kept as a string tagged ResourcesProperty, with its own type filter.
	/// </summary>
	[ResourcesProperty("t:CheckpointThumbnails"),FormerlySerializedAs("checkpointThumbnails")]
	[SerializeField]
	protected string _checkpointThumbnails;
	public string checkpointThumbnails { get { return _checkpointThumbnails; } }
	
	#region Protected Methods
	
	/// <summary>
	/// Skips null slots and returns the first element whose guid matches; an empty guid, null array
	/// or empty array gives null straight away. Mirrors GameAsset's static helper with the
	/// arguments in reverse order.
	/// </summary>
	protected T GetAsset<T>(string guid, T[] array) where T : GUIDAsset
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
	/// Index form of GetAsset: for a skins array whose second slot holds the guid it returns 1, and
	/// no match gives -1.
	/// </summary>
	protected int GetAssetIndex<T>(string guid, T[] array) where T : GUIDAsset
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
	
	#region Public Methods

	public CheckpointAsset GetCheckpoint(string guid)
	{
		return GetAsset<CheckpointAsset>(guid, _checkpoints);
	}
	
	public int GetCheckpointIndex(string guid)
	{
		return GetAssetIndex<CheckpointAsset>(guid, _checkpoints);
	}
	/// <summary>
	/// The asset overloads look up by the asset's guid, so a different instance with an equal guid
	/// finds the same slot; null gives -1.
	/// </summary>
	public int GetCheckpointIndex(CheckpointAsset asset){
		if(asset == null) return -1;
		return GetCheckpointIndex(asset.guid);
	}
	
	
	public BoneAsset GetBone(string guid)
	{
		return GetAsset<BoneAsset>(guid, _bones);
	}
	
	public int GetBoneIndex(string guid)
	{
		return GetAssetIndex<BoneAsset>(guid, _bones);
	}
	public int GetBoneIndex(BoneAsset asset){
		if(asset == null) return -1;
		return GetBoneIndex(asset.guid);
	}
	
	public BulbAsset GetBulb(string guid)
	{
		return GetAsset<BulbAsset>(guid, _bulbs);
	}
	
	public int GetBulbIndex(string guid)
	{
		return GetAssetIndex<BulbAsset>(guid, _bulbs);
	}
	
	public int GetBulbIndex(BulbAsset asset){
		if(asset == null) return -1;
		return GetBulbIndex(asset.guid);
	}
	
	
	/// <summary>
	/// Searches only this level's skins; GameAsset.GetSkin adds the unique skins on top.
	/// </summary>
	public SkinAsset GetSkin(string guid)
	{
		return GetAsset<SkinAsset>(guid, _skins);
	}
	
	public int GetSkinsIndex(string guid)
	{
		return GetAssetIndex<SkinAsset>(guid, _skins);
	}
	
	public int GetSkinsIndex(SkinAsset asset){
		if(asset == null) return -1;
		return GetSkinsIndex(asset.guid);
	}
	#endregion
}
