/*
 * Runs a turret tower from one power-grid node. The server registers the node as a sink, keeps the
 * turret downed while the node is off, and restores the turret and starts the tower's animation
 * and particles when the node turns on. The node's view ID reaches clients through the buffered
 * SetNodes call. ActivateTurret is sent unbuffered, so OnPlayerConnected resends the current state
 * to everyone.
 */
using UnityEngine;
using System.Collections;

[RequireComponent (typeof (NetworkView))]
public class LinkTower : MonoBehaviour
{
	public int nodeRow; public int nodeCol;
	public PowerNode poweringNode;
	
	public CharacterStatus turretCharStat;
	public Animation towerAnimation;
	
	bool isOn;
	
	public virtual void Awake ()
	{
		StartCoroutine(AwakeRoutine());
	}
	
	public virtual IEnumerator AwakeRoutine ()
	{
		while(!LevelManager.levelManager || !LevelManager.levelManager.levelStarted)
			yield return null;
		
		while(!PowerGridManager.powerGridManager.gridReady)
			yield return null;
		
		// Every peer starts with the tower effects off; from here on only the server owns the
		// on/off state.
		isOn = false;
		ActivateTurret(false);
		
		if(Network.isServer)
		{
			turretCharStat.CommandDowned();
			
			PowerGridManager.powerGridManager.SetSink(nodeRow, nodeCol);
			poweringNode = PowerGridManager.powerGridManager.GetNode(nodeRow, nodeCol);
			
			networkView.RPC("SetNodes", RPCMode.AllBuffered, poweringNode.networkView.viewID);
		} 
	}
	
	[RPC]
	public virtual void SetNodes (NetworkViewID nvid)
	{
		if(nvid == NetworkViewID.unassigned)
			return;
		
		GameObject nodeObject = NetworkView.Find(nvid).gameObject;
		
		if(nodeObject.GetComponent(typeof(PowerNode)))
			poweringNode = (PowerNode)nodeObject.GetComponent(typeof(PowerNode));
	}
	
	[RPC]
	public virtual void ActivateTurret (bool turnOn)
	{
		if(towerAnimation)
		{
			if(turnOn)
				towerAnimation.Play();
			else
				towerAnimation.Stop();
		}
		
		foreach(ParticleEmitter pe in GetComponentsInChildren(typeof(ParticleEmitter)))
			pe.emit = turnOn;
	}
	
	public virtual void Update ()
	{
		// Only the server tracks power changes, and only once the node has been assigned.
		if(Network.isClient || !poweringNode)
			return;
		
		if(isOn)
		{
			if(!poweringNode.isOn)
			{
				isOn = false;
				turretCharStat.CommandDowned();
				networkView.RPC("ActivateTurret", RPCMode.All, false);
			}
		}
		else if(poweringNode.isOn)
		{
			isOn = true;
			
			StartCoroutine(turretCharStat.ChangeVital(5, 10000, gameObject, 1, transform.position, transform.position, 0));
			
			networkView.RPC("ActivateTurret", RPCMode.All, true);
		}
	}
	
	public virtual void OnPlayerConnected (NetworkPlayer _player)
	{
		networkView.RPC("ActivateTurret", RPCMode.All, isOn);
	}
}
