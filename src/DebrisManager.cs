/*
 * Clears a debris blockage once enough plastic-explosive items are used near it. CheckArgsRoutine
 * receives a use-item argument array of object, item and position, consumes a matching item within
 * range, and sends AddExplosive to show one more pack. When the count reaches the requirement for
 * the current difficulty, it also rescans the open graph, sends the buffered Explode and raises
 * the objective counter. Explode hides the cars and packs behind explosions, and until then
 * UpdateRoutine shows the progress text.
 */
using UnityEngine;
using System.Collections;
using UnityScript.Lang;

[RequireComponent (typeof (NetworkView))]
public class DebrisManager : GenericListener
{
	public GameObject[] cars;
	public GameObject[] explosivePacks;
	
	public GameObject explosionPrefab;
	
	public AstarManager graphUpdaterOpen;
	public AstarManager graphUpdaterClose;
	
	public string itemTooltipKey = "ITEM_PLASTICEXPLOSIVE";
	
	public int[] requiredExplosiveCount = new int[] {1, 3, 4, 5};
	
	public TextMesh explosivesText;
	
	int numberOfExplosives;
	bool hasExploded;
	
	public string objectiveVariableKey = "DebrisCleared";
	
	public override void Awake ()
	{
		StartCoroutine(AwakeRoutine());
	}
	
	public override IEnumerator AwakeRoutine ()
	{
		while(!LevelManager.levelManager || !LevelManager.levelManager.levelLoaded)
			yield return null;
		
		// An empty table is replaced so that indexing by difficulty always has at least one entry.
		if(requiredExplosiveCount.Length < 1)
			requiredExplosiveCount = new int[] {1};
		
		if(graphUpdaterClose && Network.isServer)
			graphUpdaterClose.RescanGraph(2);
	 	
		foreach(GameObject go in cars)
			go.active = true;
	}
	
	public override void CheckArgsRoutine (Array info)
	{
		if(hasExploded || info.length < 3)
			return;
		
		if(!(info[1] is Item) || !(info[2] is Vector3) || !(info[0] is GameObject))
			Debug.Log("incorrect arguments for use item message");
		else
		{
			Item useditem = (Item)info[1];
			Vector3 useloc = (Vector3)info[2];
			GameObject usedobj = (GameObject)info[0];
			
			if(useditem.tooltipKey == itemTooltipKey)
			{
				// Squared distance avoids a square root: an object 10 units away gives 100, below
				// 121, so the use is accepted.
				if((transform.position - usedobj.transform.position).sqrMagnitude >= 11 * 11)
					return;
				
				Network.Destroy(useditem.gameObject);
				
				// Example with the default table: difficulty 2 gives index 2, so 4 packs are
				// needed; with 3 already placed, 3 + 1 >= 4 triggers the explosion. Difficulties
				// beyond the table use its last entry.
				int difficultyIndex = Mathf.Clamp((int)LevelManager.levelManager.difficulty, 0, requiredExplosiveCount.Length - 1);
				if(requiredExplosiveCount.Length > 0
				   && numberOfExplosives + 1 >= requiredExplosiveCount[difficultyIndex])
				{
					// Unbuffered for this last pack: late joiners get the buffered Explode, and
					// once hasExploded is set the counter text is blanked.
					networkView.RPC("AddExplosive", RPCMode.All);
					
					if(graphUpdaterOpen)
						graphUpdaterOpen.RescanGraph(2);
					
					networkView.RPC("Explode", RPCMode.AllBuffered);
					
					Variables.variables.ModifyAdd(objectiveVariableKey, 1);
				}
				else
				{
					networkView.RPC("AddExplosive", RPCMode.AllBuffered);
				}
			}
		}
	}
	
	[RPC]
	public virtual void AddExplosive ()
	{
		// Each call reveals the next hidden pack in array order; extra calls past the pack count
		// only raise the counter.
		numberOfExplosives++;
		
		foreach(GameObject go in explosivePacks)
		{
			if(!go.active)
			{
				go.active = true;
				break;
			}
		}
	}
	
	[RPC]
	public virtual IEnumerator Explode ()
	{	
		hasExploded = true;
		foreach(GameObject go in cars)
		{
			go.active = false;
			
			GameObject.Instantiate(explosionPrefab, go.transform.position, explosionPrefab.transform.rotation);
		}
		
		yield return new WaitForSeconds(1);
		
		foreach(GameObject go in explosivePacks)
		{
			go.active = false;
			
			GameObject.Instantiate(explosionPrefab, go.transform.position, explosionPrefab.transform.rotation);
		}
	}
	
	public override void UpdateRoutine ()
	{
		int difficultyIndex = Mathf.Clamp((int)LevelManager.levelManager.difficulty, 0, requiredExplosiveCount.Length - 1);
		
		if(explosivesText && requiredExplosiveCount.Length > 0)
		{
			if(hasExploded)
				explosivesText.text = string.Empty;
			else
				explosivesText.text = numberOfExplosives + "/" + requiredExplosiveCount[difficultyIndex];
		}
	}
}
