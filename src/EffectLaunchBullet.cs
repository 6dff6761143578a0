using System;
using System.Collections;
using UnityEngine;
using UnityScript.Lang;
using Array = System.Array;

[Serializable]
public class EffectLaunchBullet : EffectSearch
{
    public bool resetFireChain;

    public GameObject bulletObject;

    public GameObject launchRef;

    public bool searchForLaunchRef;

    public AttachRef launchRefSearch;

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
        if ((bool)launchRef && (bool)bulletObject && (bool)(Bullet)bulletObject.GetComponent(typeof(Bullet)))
        {
            ((Bullet)bulletObject.GetComponent(typeof(Bullet))).SetParent(launchRef.transform);
        }
    }

    public override IEnumerator EffectRoutine(Vector3 location, GameObject target, GameObject owner, int effectLevel)
    {
        if ((bool)bulletObject && (bool)(Bullet)bulletObject.GetComponent(typeof(Bullet)))
        {
            Bullet bullet = (Bullet)bulletObject.GetComponent(typeof(Bullet));
            if (!launchRef)
            {
                DetermineLaunchRef(owner);
            }
            effectLevel += levelBoost;
            CharacterStatus characterStatus = null;
            if (resetFireChain)
            {
                if ((bool)target)
                {
                    characterStatus = (CharacterStatus)target.GetComponent(typeof(CharacterStatus));
                    if ((bool)characterStatus && (bool)characterStatus.hitRef)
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
            else if ((bool)target)
            {
                characterStatus = (CharacterStatus)target.GetComponent(typeof(CharacterStatus));
                if ((bool)characterStatus && (bool)characterStatus.hitRef)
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
        if ((bool)bulletObject)
        {
            NetworkView networkView = bulletObject.networkView;
            object[] array = new object[0];
            RPCMode mode = RPCMode.All;
            networkView.RPC("Reset", mode, array);
        }
        return UnityRuntimeServices.EmptyEnumerator;
    }

    public override void DetermineLaunchRef(GameObject owner)
    {
        if (searchForLaunchRef)
        {
            if ((bool)owner)
            {
                CharacterStatus characterStatus = (CharacterStatus)owner.GetComponent(typeof(CharacterStatus));
                if ((bool)characterStatus && (int)launchRefSearch < UnityScript.Lang.Extensions.get_length((Array)characterStatus.bodyAttachRef) && (bool)characterStatus.bodyAttachRef[(int)launchRefSearch])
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
            if ((bool)bulletObject && (bool)(Bullet)bulletObject.GetComponent(typeof(Bullet)))
            {
                ((Bullet)bulletObject.GetComponent(typeof(Bullet))).SetParent(launchRef.transform);
            }
        }
        else
        {
            launchRef = bulletObject;
        }
    }
}
