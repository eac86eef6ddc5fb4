/*
 * Holds, for one level, the achievement identifiers for completing it and for gathering its
 * collectibles; GameAsset.UpdateAchievements reads the bulbs, bones and collected-all ones.
 */
using UnityEngine;
using UnityEngine.Serialization;
using SVGImporter;

public class LevelAchievementsAsset : GUIDAsset
{
	[SerializeField,FormerlySerializedAs("level")]
	protected LevelAsset _level;
	public LevelAsset level { get { return _level; } }
	
	/// <summary>
	/// Each identifier is a plain string tagged AchievementProperty, which GameAsset hands
	/// unchanged to AchievementManager.ReportAchievement.
	/// </summary>
	[SerializeField, AchievementProperty,FormerlySerializedAs("completedLevel")]
	protected string _completedLevel;
	public string completedLevel { get { return _completedLevel; } }
	
	[SerializeField, AchievementProperty,FormerlySerializedAs("collectedAllBulbs")]
	protected string _collectedAllBulbs;
	public string collectedAllBulbs { get { return _collectedAllBulbs; } }
	
	[SerializeField, AchievementProperty,FormerlySerializedAs("collectedAllBones")]
	protected string _collectedAllBones;
	public string collectedAllBones { get { return _collectedAllBones; } }
	
	[SerializeField, AchievementProperty,FormerlySerializedAs("collectedAll")]
	protected string _collectedAll;
	public string collectedAll { get { return _collectedAll; } }
	
}
