/*
 * Fires a single pre-placed bullet object at a target or a point, after an optional delay, from a
 * launch reference point on the caster. StartRoutine2 sets maxCount to one and parents the bullet
 * under launchRef when that is already assigned. Otherwise EffectRoutine resolves launchRef from
 * the owner's body attach points the first time it fires. Each activation adds levelBoost and
 * fires either fresh or as part of a chain, while NoHitsRoutine broadcasts a Reset to the bullet
 * on all peers.
 */
using System;
using System.Collections;
using UnityEngine;
using UnityScript.Lang;

[Serializable]
public class EffectLaunchBullet : EffectSearch
{
    /// <summary>
    /// True fires through Fire, false through FireChained.
    /// </summary>
    public bool resetFireChain;

    public GameObject bulletObject;

    public GameObject launchRef;

    /// <summary>
    /// When false, the bullet object itself becomes launchRef and is not reparented.
    /// </summary>
    public bool searchForLaunchRef;

    public AttachRef launchRefSearch;

    /// <summary>
    /// Seconds waited before firing; both fire routines yield this first.
    /// </summary>
    public float launchDelay;

    public EffectLaunchBullet()
    {
        resetFireChain = true;
        searchForLaunchRef = true;
        launchRefSearch = AttachRef.Below;
    }

    public override void StartRoutine2()
    {
        maxCount = 1;
        if (launchRef && bulletObject && (Bullet)bulletObject.GetComponent(typeof(Bullet)))
        {
            ((Bullet)bulletObject.GetComponent(typeof(Bullet))).SetParent(launchRef.transform);
        }
    }

    public override IEnumerator EffectRoutine(Vector3 location, GameObject target, GameObject owner, int effectLevel)
    {
        if (bulletObject && (Bullet)bulletObject.GetComponent(typeof(Bullet)))
        {
            Bullet bullet = (Bullet)bulletObject.GetComponent(typeof(Bullet));
            // launchRef is resolved on first fire and kept in the field, so later activations
            // reuse that first result even for another owner.
            if (!launchRef)
            {
                DetermineLaunchRef(owner);
            }
            effectLevel += levelBoost;
            CharacterStatus characterStatus = null;
            if (resetFireChain)
            {
                if (target)
                {
                    characterStatus = (CharacterStatus)target.GetComponent(typeof(CharacterStatus));
                    // Aims at the target's hitRef when it has one, else at its transform position;
                    // with no target, the bullet is fired at location with a null target.
                    if (characterStatus && characterStatus.hitRef)
                    {
                        StartCoroutine_Auto(FireBulletRoutine(bullet, target, characterStatus.hitRef.transform.position, owner, effectLevel));
                    }
                    else
                    {
                        StartCoroutine_Auto(FireBulletRoutine(bullet, target, target.transform.position, owner, effectLevel));
                    }
                }
                else
                {
                    StartCoroutine_Auto(FireBulletRoutine(bullet, null, location, owner, effectLevel));
                }
            }
            else if (target)
            {
                characterStatus = (CharacterStatus)target.GetComponent(typeof(CharacterStatus));
                if (characterStatus && characterStatus.hitRef)
                {
                    StartCoroutine_Auto(FireBulletChainedRoutine(bullet, target, characterStatus.hitRef.transform.position, owner, effectLevel));
                }
                else
                {
                    StartCoroutine_Auto(FireBulletChainedRoutine(bullet, target, target.transform.position, owner, effectLevel));
                }
            }
            else
            {
                StartCoroutine_Auto(FireBulletChainedRoutine(bullet, null, location, owner, effectLevel));
            }
        }
        else
        {
            Debug.Log("No Bullet Prefab");
        }
        yield return null;
    }

    public override IEnumerator EffectRoutine(Vector3 location, GameObject owner, int effectLevel)
    {
        // The target-less overload delegates with a null target, so the bullet heads for location.
        StartCoroutine_Auto(EffectRoutine(location, null, owner, effectLevel));
        return UnityRuntimeServices.EmptyEnumerator;
    }

    public override IEnumerator FireBulletRoutine(Bullet bullet, GameObject target, Vector3 location, GameObject owner, int level)
    {
        yield return new WaitForSeconds(launchDelay);
        bullet.Fire(target, location, owner, level);
    }

    public override IEnumerator FireBulletChainedRoutine(Bullet bullet, GameObject target, Vector3 location, GameObject owner, int level)
    {
        yield return new WaitForSeconds(launchDelay);
        bullet.FireChained(target, location, owner, level);
    }

    public override IEnumerator NoHitsRoutine(Vector3 location, GameObject owner, int effectLevel)
    {
        if (bulletObject)
        {
            // Reset is sent to every peer through the bullet's networkView.
            bulletObject.networkView.RPC("Reset", RPCMode.All, new object[0]);
        }
        return UnityRuntimeServices.EmptyEnumerator;
    }

    public override void DetermineLaunchRef(GameObject owner)
    {
        if (searchForLaunchRef)
        {
            if (owner)
            {
                CharacterStatus characterStatus = (CharacterStatus)owner.GetComponent(typeof(CharacterStatus));
                // launchRefSearch is used as an index into bodyAttachRef; it is bounds-checked
                // first, and an out-of-range index or a null entry falls back to this effect's own
                // object.
                if (characterStatus && (int)launchRefSearch < UnityScript.Lang.Extensions.get_length(characterStatus.bodyAttachRef) && characterStatus.bodyAttachRef[(int)launchRefSearch])
                {
                    launchRef = characterStatus.bodyAttachRef[(int)launchRefSearch];
                }
                else
                {
                    launchRef = base.gameObject;
                }
            }
            else
            {
                launchRef = base.gameObject;
            }
            if (bulletObject && (Bullet)bulletObject.GetComponent(typeof(Bullet)))
            {
                ((Bullet)bulletObject.GetComponent(typeof(Bullet))).SetParent(launchRef.transform);
            }
        }
        else
        {
            // Without searching, launchRef is the bullet itself, so EffectRoutine skips the lookup
            // as long as bulletObject is set.
            launchRef = bulletObject;
        }
    }
}
