/*
 * Debug panel for practice play. It fills three tier popup lists with prefab names from the
 * LevelManager singleton, and remembers which tier and list entry the player picked. It then
 * spawns that prefab, or batches of basic zombies, at playerWalkToLocation through
 * Network.Instantiate. Other buttons level up and fully restore every player avatar. The panel
 * destroys its own GameObject when a level loads or the client disconnects from the server.
 */
using UnityEngine;
using System.Collections;

[System.Serializable]
//Provides all the funcitons for the buttons and listboxes
public class GUIPracticeButtons : MonoBehaviour 
{
	public UIPopupList tier1;
	public UIPopupList tier2;
	public UIPopupList tier3;

	public UILabel specialZombieOutput;
	
	[HideInInspector]
	public int zombieTier; //1 = tier 1, etc
	[HideInInspector]
	public int zombieIndex; //zombieTier[index]
	
	public virtual void Start()
	{
		StartCoroutine( Initialize() );
	}

	public virtual void OnEnable()
	{
		StartCoroutine( Initialize() );
	}

	//populate the list boxes
	public virtual IEnumerator Initialize()
	{
		LevelManager levelManager;
		// Polls once per frame until LevelManager.levelManager exists, then rebuilds the lists and
		// ends. It runs from both Start and OnEnable, so re-enabling the panel refreshes the
		// lists.
		for(;;)
		{
			levelManager	= LevelManager.levelManager;
			if (levelManager)
			{
				// Clearing first stops repeated runs, such as the ones from OnEnable and Start on
				// first activation, from duplicating entries.
				tier1.items.Clear();
				foreach( var prefab in levelManager.tier1Prefabs )
				{
					tier1.items.Add( prefab.name );
				}
				tier2.items.Clear();
				foreach( var prefab in levelManager.tier2Prefabs )
				{
					tier2.items.Add( prefab.name );
				}
				tier3.items.Clear();
				foreach( var prefab in levelManager.tier3Prefabs )
				{
					tier3.items.Add( prefab.name );
				}
				yield break;
			}
			yield return null;
		}
		
	}

	
	public virtual void LevelUp()
	{
		// Gives each player avatar that has a CharacterStatus one quick level.
		foreach ( PlayerInfo playerInfo in LevelManager.levelManager.playerList )
		{
			if (playerInfo.avatar && playerInfo.avatar.GetComponent(typeof(CharacterStatus)))
			{
				(playerInfo.avatar.GetComponent(typeof(CharacterStatus)) as CharacterStatus).QuickLevelUp(1);
			}
		}
	}
	
	public virtual void Restore()
	{
		// The first pass starts a ChangeVital coroutine on each avatar's status. The second pass
		// sets health, energy and shields to their maximums and refreshes all skill cooldowns.
		foreach ( PlayerInfo playerInfo in LevelManager.levelManager.playerList )
		{
			if (playerInfo.avatar && playerInfo.avatar.GetComponent(typeof(CharacterStatus)))
			{
				StartCoroutine( (playerInfo.avatar.GetComponent(typeof(CharacterStatus)) as CharacterStatus).ChangeVital( 5, 1000f, null, 0f, Vector3.zero, Vector3.zero, 2 ) );
			}
		}
		
		foreach ( PlayerInfo playerInfo in LevelManager.levelManager.playerList )
		{
			if (playerInfo.avatar && playerInfo.avatar.GetComponent(typeof(CharacterStatus)))
			{
				var status 	= playerInfo.avatar.GetComponent(typeof(CharacterStatus)) as CharacterStatus;
				status.health	= status.maxHealth;
				status.energy	= status.maxEnergy;
				status.shields	= status.maxShields;
				(status.GetComponent(typeof(CharacterSkill)) as CharacterSkill).RefreshAllCooldowns();
			}
		}
	}

	public virtual void Spawn10()
	{
		for ( var i=0; i<10; i++)
		{
			// The tag count is redone before each spawn, so a spawned object tagged BasicZombie
			// counts toward the 200 limit within the same call.
			var zombies = GameObject.FindGameObjectsWithTag("BasicZombie");
			if (zombies != null && zombies.Length < 200)
			{
				Network.Instantiate( LevelManager.levelManager.basicZombiePrefab, LevelManager.levelManager.playerWalkToLocation.transform.position, Quaternion.identity, 0 );
			}
		}
	}
	
	public  virtual void SpawnSpecial()
	{
		// Tiers 1 to 3 only spawn when zombieIndex is inside that tier's prefab array; any other
		// tier value spawns nothing.
		switch ( zombieTier )
		{
			case 0:
				if (LevelManager.levelManager.basicZombiePrefab)
				{
					Network.Instantiate( LevelManager.levelManager.basicZombiePrefab, LevelManager.levelManager.playerWalkToLocation.transform.position, Quaternion.identity, 0 );
				}
				break;
			case 1:
				if ( LevelManager.levelManager.tier1Prefabs.Length > zombieIndex )
				{
					Network.Instantiate( LevelManager.levelManager.tier1Prefabs[zombieIndex], LevelManager.levelManager.playerWalkToLocation.transform.position, Quaternion.identity, 0 );
				}
				break;
			case 2:
				if ( LevelManager.levelManager.tier2Prefabs.Length > zombieIndex )
				{
					Network.Instantiate( LevelManager.levelManager.tier2Prefabs[zombieIndex], LevelManager.levelManager.playerWalkToLocation.transform.position, Quaternion.identity, 0 );
				}
				break;
			case 3:
				if ( LevelManager.levelManager.tier3Prefabs.Length > zombieIndex )
				{
					Network.Instantiate( LevelManager.levelManager.tier3Prefabs[zombieIndex], LevelManager.levelManager.playerWalkToLocation.transform.position, Quaternion.identity, 0 );
				}
				break;
			default:
				break;
		}
	}
	
	public virtual void SetMonster1()
	{
		zombieTier	= 1;
		SetMonster( tier1 );
	}
	
	public virtual void SetMonster2()
	{
		zombieTier	= 2;
		SetMonster( tier2 );
	}
	
	public virtual void SetMonster3()
	{
		zombieTier	= 3;
		SetMonster( tier3 );
	}
	
	public virtual void SetMonster( UIPopupList tierUI )
	{
		// Takes the first item equal to the popup's current value. For items {A, B, C} with value
		// B, zombieIndex becomes 1. If nothing matches, the previous index is kept.
		for ( var i=0; i<tierUI.items.Count; i++)
		{
			if ( tierUI.value == tierUI.items[i] )
			{
				zombieIndex	= i;
				break;
			}
		}
	}
	
	public virtual void OnLevelWasLoaded()
	{
		Destroy(this.gameObject);
	}
	
	public virtual void OnDisconnectedFromServer()
	{
		Destroy(this.gameObject);
	}
}
