/*
 * Runs a spinning effect that is driven by the server. On the server, Activate records the target
 * and unparents the object. It then starts every activateEffects coroutine at that effect's own
 * position and broadcasts ExpandOrbit to all peers, including itself. Update then runs only on the
 * server: it follows the target's x and z, spins, and sends the transform to the other peers every
 * frame through UpdateTransformRPC.
 */
using UnityEngine;
using System.Collections;

[System.Serializable]
[RequireComponent(typeof(TimedSelfDestruct))]
[RequireComponent(typeof(NetworkView))]
public class SickleOrbit : EffectClass
{
	public float speed;
	public Vector3 spinAxis=new Vector3(0,1,0);
	public GameObject orbitTarget;
	public EffectClass[] activateEffects;
	public string startSoundEffect;
	private bool isActive=false;
	
	public override IEnumerator StartRoutine (){
		if(GetComponent(typeof(UITweener)))
			(GetComponent(typeof(UITweener)) as UITweener).PlayReverse();
		yield break;
	}
	
	public override IEnumerator Activate (Vector3 location, GameObject target, GameObject owner, int effectLevel)
    {	
		// Clients only receive RPCs, so activation is left to the server.
		if(Network.isClient){
			yield break;
		}
		
		orbitTarget = target;
		transform.parent = null;
		
		for(int i=0; i<activateEffects.Length; i++){
			StartCoroutine(activateEffects[i].Activate(activateEffects[i].transform.position, target, owner, effectLevel));
		}
		
		isActive=true;
		networkView.RPC("ExpandOrbit", RPCMode.All);
		
		yield break;
	}
	
	[RPC]
	public override void ExpandOrbit ()
	{	
		transform.parent=null;
		if(GetComponent(typeof(UITweener)))
			(GetComponent(typeof(UITweener)) as UITweener).Play();
		// Each MinigunSpin child is told to spin at 5000.
		foreach (Component o in GetComponentsInChildren(typeof(MinigunSpin))) (o.GetComponent(typeof(MinigunSpin)) as MinigunSpin).SpinMinigun(5000f);
		
		MasterAudio.PlaySound3DAtVector3("Effect", transform.position, 1, null, 0, startSoundEffect);
    }

	public override void Update ()
	{
		// Movement runs only on the server after Activate.
		if(Network.isClient || !isActive){
			return;
		}
		
		if (orbitTarget){
			// The x and z values are copied from the target, and the height stays as it was.
			Vector3 tempPos = transform.position;
			tempPos.x = orbitTarget.transform.position.x;
			transform.position = tempPos;
			Vector3 tempPos2 = transform.position;
			tempPos2.z = orbitTarget.transform.position.z;
			transform.position = tempPos2;
		}
		else{
			(GetComponent(typeof(TimedSelfDestruct)) as TimedSelfDestruct).DestroyObject();
		}
		// The speed is in degrees per second about spinAxis; for example, 90 gives a quarter turn
		// each second.
		transform.Rotate(spinAxis*speed*Time.deltaTime);
		networkView.RPC("UpdateTransformRPC", RPCMode.Others, transform.position, transform.rotation);
	}
	[RPC]
	public override void UpdateTransformRPC (Vector3 position, Quaternion rotation)
	{
		transform.position = position;
		transform.rotation = rotation;	
	}
}
