using UnityEngine;

/// <summary>
/// One snapshot of the player's progress after a fight, as the cheat build logs it through
/// GameplayData.
/// </summary>
public class SaveDataFormat
{
	public int PlayerLevel;
	public int Gold;
	public int Gems;
	public int ProgressionLevel;
	public string RobotName;
	public float Health;
	public float LightDamage;
	public float HeavyDamage;
	public string Buffs;
	public string FightMode;
	public int FightLevel;
	public string FightResult;
	public int Stars;
	public string Cards;

	public SaveDataFormat(int playerLevel, int gold, int gems, int progressionLevel, string robotName,
		float health, float lightDamage, float heavyDamage, string buffs, string fightMode,
		int fightLevel, string fightResult, int stars, string cards)
	{
		PlayerLevel = playerLevel;
		Gold = gold;
		Gems = gems;
		ProgressionLevel = progressionLevel;
		RobotName = robotName;
		Health = health;
		LightDamage = lightDamage;
		HeavyDamage = heavyDamage;
		Buffs = buffs;
		FightMode = fightMode;
		FightLevel = fightLevel;
		FightResult = fightResult;
		Stars = stars;
		Cards = cards;
	}

	/// <summary>The snapshot as one line of comma-separated values, in constructor order.</summary>
	public override string ToString()
	{
		return string.Join(",", new string[]
		{
			PlayerLevel.ToString(), Gold.ToString(), Gems.ToString(), ProgressionLevel.ToString(), RobotName,
			Health.ToString(), LightDamage.ToString(), HeavyDamage.ToString(), Buffs, FightMode,
			FightLevel.ToString(), FightResult, Stars.ToString(), Cards
		});
	}
}
