/*
 * Pulses a set of lasers on a fixed period, with a sun particle shrinking after each pulse and
 * swelling between pulses. This continues until the server finds a broken laser, explodes it on
 * every peer and disables the reactor, setting isBroken, which HangerManager reads. Separately,
 * every two seconds the server applies a kill effect to standing avatars inside the radiation
 * colliders who lack the radiation shield buff.
 */
using UnityEngine;
using System.Collections;

[RequireComponent(typeof(NetworkView))]
public class ICFManager : MonoBehaviour
{
	public float pulsePeriod;
	
	
	public GameObject laserPrefab;
	public Transform[] laserRefArray;
	
	public ParticleSystem sun;
	public float maxSunSize = 20;
	public float sunContractSpeed = 10;
	public float sunExpandSpeed = 1;
	public GameObject engineToKill;
	
	public Collider[] radKillColliders;
	public EffectApplyBuff radKillEffect;
	public Transform[] ambientSoundLocations;
	public AudioClip ambientAudioClip;
	
	[HideInInspector]
	public bool isBroken;
	
	private LaserPulser[] laserArray;

	private float pulseTimer;
	private float playerCheckTimer;
	
	public void Awake()
	{
		// Lasers are local instances built on each peer from the same reference transforms, so the
		// index sent with ExplodeLaser refers to the matching laser on every peer.
		laserArray = new LaserPulser[laserRefArray.Length];
		for(int i = 0; i < laserRefArray.Length; i++)
		{
			GameObject newLaser = Instantiate(laserPrefab,laserRefArray[i].position,laserRefArray[i].rotation) as GameObject;
			laserArray[i] = newLaser.GetComponent(typeof(LaserPulser)) as LaserPulser;
		}
	}
	
	public IEnumerator Start ()
	{
		while(!LevelManager.levelManager || !LevelManager.levelManager.levelLoaded)
			yield return null;
		
		StartCoroutine(LevelManager.levelManager.CreateAmbientSounds(ambientSoundLocations,ambientAudioClip,"Fortress_ICFAmbience",false,AudioRolloffMode.Linear,50f,100f,1.0f));
	}
	
	public void Update ()
	{
		//Show a sign
		if(!isBroken)
		{
			// Fraction of the period since the last pulse. With period 4 and a pulse at 10,
			// pulseTimer is 14, and at 10.2 t = (4 - 3.8)/4 = 0.05. So the sun contracts toward
			// size 1 for the first tenth of the period, then grows toward maxSunSize.
			var t = ( pulsePeriod - (pulseTimer - Time.time )) / pulsePeriod;
			
			if(t < 0.1f)
				sun.startSize = Mathf.Lerp(sun.startSize, 1.0f, sunContractSpeed * Time.deltaTime);
			else
				sun.startSize = Mathf.Lerp(sun.startSize,maxSunSize,sunExpandSpeed * Time.deltaTime);
			
			
			//Check for damaged lasers
			if(Network.isServer)
			{
				for(int i = 0; i < laserArray.Length; i++)
				{
					if(laserArray[i].isBroken)
					{
						networkView.RPC("ExplodeLaser",RPCMode.All,i);
						// Buffered, so peers that join later also disable the reactor; once
						// isBroken is set, this block stops running.
						networkView.RPC("DisableReactor",RPCMode.AllBuffered);
						break;
					}
				}
				
				// The server decides when to pulse; StartPulse then resets pulseTimer on every
				// peer.
				if(Time.time > pulseTimer)
					networkView.RPC("StartPulse",RPCMode.All);
			}
		}
		
		// The radiation check below runs whether or not the reactor is broken.
		if(Network.isClient)
			return;
		
		if(Time.time > playerCheckTimer)
		{
			playerCheckTimer = Time.time + 2.0f;
			
			UnityScript.Lang.Array avatars = LevelManager.levelManager.GetAllAvatars();
			
			foreach(var avatar in avatars)
			{
				GameObject avatarObj = avatar as GameObject;
				
				if(!avatarObj)
					continue;
				
				CharacterStatus status = (CharacterStatus)avatarObj.GetComponent(typeof(CharacterStatus));
				
				if(status.isDowned())
					continue;
				
				bool playerInArea = false;
				foreach(var col in radKillColliders)
				{
					// The ray starts 50 units above the avatar and reaches 100 units down, so a
					// collider up to 50 units above or below the avatar counts.
					Ray downRay = new Ray(avatarObj.transform.position + Vector3.up * 50.0f,Vector3.down);
					RaycastHit hit = new RaycastHit();
					if(col.Raycast(downRay,out hit,100.0f))
					{
						playerInArea = true;
						break;
					}
				}
					
				if(playerInArea && !status.HasBuff(BuffID.HardwareRadiationShield))
					StartCoroutine(radKillEffect.Activate(avatarObj.transform.position,avatarObj,null,0));
			}
		}
	}
	
	[RPC]
	public void StartPulse()
	{
		MasterAudio.PlaySound3DAtVector3("Effect_Prefabs",transform.position,0.5f,null,0,"BodySlamElectricity");
		for(int i = 0; i < laserArray.Length;i++)
		{
			laserArray[i].PulseLaser(0.5f);
		}
		
		pulseTimer = Time.time + pulsePeriod;
	}
	
	[RPC]
	public IEnumerator DisableReactor()
	{
		
		MasterAudio.PlaySound3DAtVector3("Effect_Prefabs",transform.position,1f,null,0,"AmaterasuHellfireStrike");
		MasterAudio.PlaySound3DAtVector3("Effect_Prefabs",transform.position,1f,null,0,"IncendiaryExplosion");
		//Disable Everything
		isBroken = true;
		
		for(int i = 0; i < laserArray.Length;i++)
		{
			StartCoroutine(laserArray[i].DisableLaser());
		}
		
		// The sun and engine disappear one second after the sounds and laser shutdown begin.
		yield return new WaitForSeconds(1.0f);
		sun.active = false;
		engineToKill.active = false;
		
		if(Network.isServer)
			Variables.variables.ModifyAdd("ICFReactorDestroyed",1.0f);
	}
	
	[RPC]
	public void ExplodeLaser(int index)
	{
		laserArray[index].ExplodeLaser();
	}
}
