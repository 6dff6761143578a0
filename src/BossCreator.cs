using UnityEngine;
using System.Collections;
using UnityScript.Lang;

/// <summary>
/// Spawns numberToCreate bosses through EffectCreate on the server when the difficulty is high
/// enough, then counts each destroyed one into an objective variable.
/// </summary>
[System.Serializable]
[RequireComponent(typeof(NetworkView))]
[RequireComponent(typeof(EffectCreate))]
public class BossCreator : MonoBehaviour {
	public int numberToCreate = 1;
	public Difficulty requiredDifficulty;
	public string objectiveVariableKey = "BossesKilled";
	public EnemyAIMode enemyAIMode = EnemyAIMode.Guard;
	/// <summary>
	/// Filled in Awake from the direct children only. Grandchildren are not spawn points.
	/// </summary>
	private Array spawnLocArray = new Array();	// the transform at this object's location, or pick randomly from the children
	private EffectCreate creationEffect;
	private int numberCreated = 0;
	// Use this for initialization
	public void Awake () {
		creationEffect = (EffectCreate)GetComponent(typeof(EffectCreate));
		//Gather creation spawn locations
		foreach (Transform t in transform)
			spawnLocArray.Add(t);
	}

	public IEnumerator Start () {
		// Give server and clients time to set up and sync
		while ( !LevelManager.levelManager || !LevelManager.levelManager.levelStarted )
			yield return null;
		
		StartCoroutine(BossCreateRoutine());
	}

	// Update is called once per frame
	public void Update () {
		for (int i = 0; i < creationEffect.createdArray.length; i++) {
			// Destroyed objects compare equal to null only through Equals, because the array holds
			// them as object. Either check counts the boss once and drops it.
			if (creationEffect.createdArray[i] == null || creationEffect.createdArray[i].Equals(null)) {
				Variables.variables.ModifyAdd(objectiveVariableKey, 1);
				creationEffect.createdArray.RemoveAt(i);
			}
		}
	}
	
	public IEnumerator BossCreateRoutine () {
		int spawnIndex = 0;
		if (Network.isServer) {
			// Below the required difficulty, nothing is created and nothing is ever counted.
			if ( LevelManager.levelManager.difficulty < requiredDifficulty)
				yield break;
			
			// Create the required number of attackers
			for (int n = 0; n < numberToCreate; n++) {
				Transform spawnPoint;
				// Each child spawn point is used at most once, because it is removed below. Once
				// they run out, further bosses spawn at this object's own position.
				if (spawnLocArray.length > 0) {
					// The int Range excludes the maximum, so the index always lies within the
					// array.
					spawnIndex = Random.Range(0, spawnLocArray.length);
					spawnPoint = spawnLocArray[spawnIndex] as Transform;
				}
				else
					spawnPoint = transform;
			
				StartCoroutine(creationEffect.Activate(spawnPoint.position, null, null, 0));
				if (spawnLocArray.length > 0)
					spawnLocArray.RemoveAt(spawnIndex);
			}
			
			// Wait to have all the attackers created
			while (creationEffect.createdArray.length < numberToCreate)
				yield return null;
			
			// Assumes every created entry is a GameObject. Guard mode centres on the creation
			// effect's position, not on the spawn point.
			foreach(object boss in creationEffect.createdArray) {
				GameObject go = boss as GameObject;
				EnemyAI ai = (EnemyAI)go.GetComponent(typeof(EnemyAI));
				if (ai) {
					if (enemyAIMode == EnemyAIMode.Guard)
						ai.StartGuardMode(creationEffect.transform.position);
					else
						ai.enemyAIMode = enemyAIMode;
				}
			}
		}
	}
}
