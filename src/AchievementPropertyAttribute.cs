using UnityEngine;

/// <summary>
/// Marks a string field that holds an achievement id; only the editor reads it.
/// </summary>
public class AchievementPropertyAttribute : PropertyAttribute
{
}
