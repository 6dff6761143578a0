/*
 * Scales the sibling CharacterStatus's health, weapon damage, defensive stats and experience
 * reward by the level's difficulty once at Start, and scales its health and damage by the player
 * count. Player scaling is relative: ScalePlayers divides out the factors for previousPlayerCount
 * before applying those for the current count, so previousPlayerCount must match what was last
 * applied. On non-clients, Update polls the player list about every two seconds and broadcasts
 * ScalePlayers when the count has dropped.
 */
using System;
using UnityEngine;

[Serializable]
[RequireComponent(typeof(CharacterStatus))]
public class DifficultyManager : MonoBehaviour
{
	/// <summary>
	/// Each table is indexed by difficulty, or by player count minus one, and the index is clamped
	/// to the table's last entry.
	/// </summary>
	float[] difficultyDamage = new float[] {0.3f, 0.6f, 0.9f, 1f};
	float[] difficultyHealth = new float[] {0.6f, 0.9f, 1.2f, 1.4f};
	float[] difficultyStats = new float[] {0.4f, 0.75f, 1f, 1f};
	float[] difficultyExp = new float[] {4, 3.6f, 3.3f, 3f};
	float[] playersDamage = new float[] {1, 1.15f, 1.3f, 1.45f};
	float[] playersHealth = new float[] {1, 1.5f, 1.9f, 2.2f};
	float adjustTimer;
	float adjustPeriod = 2;
	
	CharacterStatus status;
	int previousPlayerCount;

	public virtual void Awake ()
	{
		adjustTimer = Time.time + adjustPeriod;
	}

	public virtual void Start ()
	{
		status = (CharacterStatus)GetComponent(typeof(CharacterStatus));
		
		ScaleDifficulty();
		ScalePlayers();
		
		previousPlayerCount = LevelManager.levelManager.playerList.length;
	}

	public virtual void Update ()
	{
		if(Network.isClient)
			return;
		
		if(Time.time > adjustTimer)
		{
			// The next check lands between 1.9 and 2.1 seconds from now.
			adjustTimer = Time.time + adjustPeriod + UnityEngine.Random.Range(-0.1f, 0.1f);
			
			int playerCount = LevelManager.levelManager.playerList.length;
			
			if(playerCount < previousPlayerCount)
			{
				if(networkView)
					networkView.RPC("ScalePlayers", RPCMode.All, new object[] {});
			}
		}
	}
	
	public virtual void ScaleDifficulty()
	{
		// Example: difficulty 1 multiplies health by 0.9, damage by 0.6, stats by 0.75 and
		// experience by 3.6.
		int diff = (int)LevelManager.levelManager.difficulty;
		ScaleHealth(difficultyHealth[Mathf.Clamp(diff, 0, difficultyHealth.Length - 1)]);
		ScaleDamage(difficultyDamage[Mathf.Clamp(diff, 0, difficultyDamage.Length - 1)]);
		ScaleStats(difficultyStats[Mathf.Clamp(diff, 0, difficultyStats.Length - 1)]);
		ScaleExp(difficultyExp[Mathf.Clamp(diff, 0, difficultyExp.Length - 1)]);
	}
	
	[RPC]
	public virtual void ScalePlayers()
	{
		int playerCount = LevelManager.levelManager.playerList.length;
		// Example: going from 3 to 2 players divides max health by 1.9 and damage by 1.3, then
		// multiplies them by 1.5 and 1.15. On the call from Start, previousPlayerCount is still 0,
		// which clamps to index 0 whose factors are 1, so nothing is undone.
		ScaleHealth(1f/playersHealth[Mathf.Clamp(previousPlayerCount - 1, 0, playersHealth.Length - 1)]);
		ScaleDamage(1f/playersDamage[Mathf.Clamp(previousPlayerCount - 1, 0, playersDamage.Length - 1)]);
		ScaleHealth(playersHealth[Mathf.Clamp(playerCount - 1, 0, playersHealth.Length - 1)]);
		ScaleDamage(playersDamage[Mathf.Clamp(playerCount - 1, 0, playersDamage.Length - 1)]);
		
		previousPlayerCount = LevelManager.levelManager.playerList.length;
	}
	
	public virtual void ScaleHealth(float multiplier)
	{
		// Keeps the health fraction: 50 of 100 scaled by 1.5 becomes 75 of 150.
		float percentHealth = status.health/status.maxHealth;
		status.maxHealth *= multiplier;
		status.health = status.maxHealth*percentHealth;
	}
	
	public virtual void ScaleDamage(float multiplier)
	{
		Weapon weapon = status.GetWeapon();
		if(weapon)
			weapon.damage *= multiplier;
	}
	
	public virtual void ScaleStats(float multiplier)
	{
		status.dodge *= multiplier;
		// Armor is truncated to an int: 5 at 0.75 becomes 3.
		status.healthArmor = (int)(status.healthArmor * multiplier);
		if(status.healthRegen > 0)
			status.healthRegen *= multiplier;
	}
	
	public virtual void ScaleExp(float multiplier)
	{
		status.experienceGiven = (int)(status.experienceGiven * multiplier);
	}
}
