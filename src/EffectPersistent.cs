/*
 * Starts a reusable persistent object at the effect location, only when not running as a network
 * client; by default that object is this effect's own. Activate applies the location offset and
 * levelBoost. If the object's PersistentManager allows it, Activate moves the object, passes it
 * target, owner and level, and resets it. For channeling effects it also puts the owner into a
 * channeling command bound to that manager.
 */
using System;
using System.Collections;
using UnityEngine;

[Serializable]
public class EffectPersistent : EffectClass
{
    public GameObject persistentObject;

    public bool channeling;

    public bool moveToEffectLocation;

    public EffectPersistent()
    {
        moveToEffectLocation = true;
    }

    public override IEnumerator Activate(Vector3 _location, GameObject target, GameObject owner, int effectLevel)
    {
        if (!Network.isClient)
        {
            Vector3 effectLocation = OffsetLocation(_location, owner);
            effectLevel += levelBoost;
            if (!persistentObject)
            {
                persistentObject = base.gameObject;
            }
            PersistentManager persistentManager = (PersistentManager)persistentObject.GetComponent(typeof(PersistentManager));
            if (persistentManager)
            {
                if (persistentManager.CanActivate())
                {
                    if (moveToEffectLocation)
                    {
                        persistentObject.transform.position = effectLocation;
                    }
                    persistentManager.SetParameters(target, owner, effectLevel);
                    persistentManager.Reset();
                    if (channeling && owner && (CharacterStatus)owner.GetComponent(typeof(CharacterStatus)))
                    {
                        ((CharacterStatus)owner.GetComponent(typeof(CharacterStatus))).blockCommand = false;
                        ((CharacterStatus)owner.GetComponent(typeof(CharacterStatus))).CommandChanneling(persistentManager);
                    }
                }
                // The display prefab plays whenever a manager exists, even if CanActivate refused.
                EffectDisplayPrefabRoutine(effectLocation, target, owner, effectLevel);
                yield return null;
            }
        }
    }

    public override void Activate()
    {
        // Starts at this object's position with no target or owner at level 0.
        StartCoroutine_Auto(Activate(base.transform.position, null, null, 0));
    }
}
