using UnityEngine;

/// <summary>
/// One named achievement for AchievementTracker: the name the game increments or unlocks, and its
/// parts, each with its own id, steps and reward.
/// </summary>
[System.Serializable]
public class AchievementDetails
{
	public string name;
	public AchievementStructure[] structures;
}
