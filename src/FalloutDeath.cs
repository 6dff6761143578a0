/*
 * Kills whatever enters this trigger: characters run their FalloutDeath coroutine, otherwise a
 * rigidbody's whole object or a CharacterController's object is destroyed.
 */
using System;
using UnityEngine;

[Serializable]
[AddComponentMenu("Third Person Props/Fallout Death")]
public class FalloutDeath : MonoBehaviour
{
	public virtual void OnTriggerEnter (Collider other)
	{
		if((CharacterStatus)other.GetComponent(typeof(CharacterStatus)))
			StartCoroutine(((CharacterStatus)other.GetComponent(typeof(CharacterStatus))).FalloutDeath());
		else if(other.attachedRigidbody)
			Destroy(other.attachedRigidbody.gameObject);
		else if(other.GetType() == typeof(CharacterController))
			Destroy(other.gameObject);
	}
	
	public virtual void Reset ()
	{
		// On editor reset, makes sure a collider exists and turns it into a trigger.
		if(collider == null)
			gameObject.AddComponent(typeof(BoxCollider));
		collider.isTrigger = true;
	}
}
