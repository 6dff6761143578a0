using System;
using System.Collections;
using UnityEngine;

/// <summary>
/// This component is placed on the ZombieRagdoll, and it is in charge of all the different visual scenarios
/// that pertain to killing off the zombie in a specific way, including body part severing, and freeze and
/// explode death.
/// </summary>
[Serializable]
public class RagdollController : MonoBehaviour
{
    public bool playDeathAnim = false;
    public AnimationClip deathAnimation;
    public float deathAnimationSpeed = 1f;

    public bool alwaysSpecificDeath = false;
    public DamageType alwaysType = DamageType.Melee;
    public bool alwaysAllEffects;

    public Transform[] limbs;
    public GameObject[] growths;
    public string[] deathSoundGroup = new[] { "Death_Zombie_Humanoid_Quick", "Death_Zombie_Humanoid_Slow", "Death_Zombie_Humanoid_Explode" };
    UnityScript.Lang.Array growthData = new UnityScript.Lang.Array();
    public Transform chestAttachment;
    public GameObject deathPrefab;

    public void Awake()
    {
        if (chestAttachment == null) chestAttachment = transform;
        // Sound groups are indexed 0 quick, 1 slow and 2 explode. An array with fewer than 3
        // entries is replaced so indexing never goes out of range.
        if (deathSoundGroup == null || deathSoundGroup.Length < 3) deathSoundGroup = new[] {string.Empty, string.Empty, string.Empty};
    }

    /// <summary>
    /// This main method when instantiated will gather the data of the previous zombie, and copy the animation and skeleton
    /// to this ragdoll. It will then play the relevant death based on the damage type it received. 
    /// </summary>
    public virtual IEnumerator DeathData(string animName, float animTime, int damageType, Vector3 sourceLocation)
    {
        //Obtain the animation and set it to the established normalized time
        Animation anim = (Animation)GetComponentInChildren(typeof(Animation));
        // The clip is set to the dead zombie's time and played for one frame so the skeleton takes
        // that pose. It is then frozen with speed 0.
        if (anim != null && anim[animName] != null)
        {
            anim[animName].time = animTime;
            anim.Play(animName, PlayMode.StopAll);
            yield return null;

            //Once it is established, we will play the check to see if we want to play it
            //Or freeze the ragdoll on that spot. If we want to play the death animation on this ragdoll, we will
            //play the passed in clip and make sure it is set to not sleep at the end, thus preserving the animation.
            anim[animName].speed = 0;
            if(playDeathAnim && deathAnimation != null && anim[deathAnimation.name] != null)
            {
                anim[deathAnimation.name].speed = deathAnimationSpeed;
                // ClampForever holds the last frame instead of ending the clip.
                anim[deathAnimation.name].wrapMode = WrapMode.ClampForever;
                anim.CrossFade(deathAnimation.name);
            }
            else
            {
                // With no usable death clip, the frozen clip's weight is set to 0 so it stops
                // contributing to the pose.
                anim[animName].weight = 0;
            }
        }
        
        //Send the death to this ragdoll if set
        if (alwaysSpecificDeath) damageType = (int)alwaysType;

        //Depending on the damage type, we may have specific effects based on that damage type
        switch((DamageType)damageType)
        {
            case DamageType.Bullet:
                Rigidbody rigidbody = (Rigidbody)GetComponentInChildren(typeof(Rigidbody));
                // Integer Random.Range excludes the maximum, so this is 100..199. The direction is
                // away from the source plus 0.3 up and is not renormalized, so the impulse is
                // somewhat larger than force.
                int force = UnityEngine.Random.Range(100, 200);
                if(rigidbody != null) rigidbody.AddForce((force)*(((transform.position-sourceLocation).normalized+0.3f*Vector3.up)),ForceMode.Impulse);
                // A 30% chance, unless alwaysAllEffects is set.
                if(UnityEngine.Random.value > 0.7f || alwaysAllEffects)
                {
                    GameObject splatter = (GameObject)Resources.Load("DeathPrefabs/BloodSplatterLong");
                    if(splatter != null){
                        GameObject spInst = (GameObject)Instantiate(splatter, chestAttachment.position, Quaternion.FromToRotation(Vector3.forward, chestAttachment.position-sourceLocation));
                        spInst.transform.parent = chestAttachment;
                    }
                    MasterAudio.PlaySound3DAtVector3AndForget(deathSoundGroup[1], transform.position);
                }
                else
                {
                    MasterAudio.PlaySound3DAtVector3AndForget(deathSoundGroup[0], transform.position);
                }
                break;

            case DamageType.Shotgun:
                // 400..599, with a 40% chance to sever. Severing needs deathPrefab.
                force = UnityEngine.Random.Range(400, 600);
                rigidbody = (Rigidbody)GetComponentInChildren(typeof(Rigidbody));
                if(rigidbody != null) rigidbody.AddForce((force)*(((transform.position-sourceLocation).normalized+0.7f*Vector3.up)),ForceMode.Impulse);
                if(deathPrefab != null && UnityEngine.Random.value > 0.6f)
                {
                    SeverRoutine(animName, animTime, sourceLocation);
                    MasterAudio.PlaySound3DAtVector3AndForget(deathSoundGroup[2], transform.position);
                }
                else
                {
                    MasterAudio.PlaySound3DAtVector3AndForget(deathSoundGroup[0], transform.position);
                }
                break;

            case DamageType.Melee:
                rigidbody = (Rigidbody)GetComponentInChildren(typeof(Rigidbody));
                force = UnityEngine.Random.Range(200, 300);
                if(rigidbody != null) rigidbody.AddForce((force)*(((transform.position-sourceLocation).normalized-0.1f*Vector3.up)),ForceMode.Impulse);
                // A 20% chance to sever, then control falls through to Bite for the puddle and
                // sound. The melee push angles slightly downward.
                if((deathPrefab != null && UnityEngine.Random.value > 0.8f) || alwaysAllEffects)
                {
                    SeverRoutine(animName, animTime, sourceLocation);
                } goto case DamageType.Bite;

            case DamageType.Bite:
                if(UnityEngine.Random.value > 0.7f || alwaysAllEffects)
                {
                    GameObject puddle = (GameObject)Resources.Load("DeathPrefabs/BloodPool");
                    if(puddle != null){
                        GameObject puInstance = (GameObject)Instantiate(puddle, chestAttachment.position, Quaternion.identity);
                        float baseVert = 0.05f;
                        // The puddle is put at a fixed world height of 0.05, not at the chest
                        // height.
                        puInstance.transform.position = new Vector3(puInstance.transform.position.x, (baseVert), puInstance.transform.position.z);
                        if(puInstance.GetComponent(typeof(BloodPoolPositioner)) != null)
                        {
                            ((BloodPoolPositioner)puInstance.GetComponent(typeof(BloodPoolPositioner))).followTarget = chestAttachment;
                        }
                    }
                    MasterAudio.PlaySound3DAtVector3AndForget(deathSoundGroup[1], transform.position);
                }
                else
                {
                    MasterAudio.PlaySound3DAtVector3AndForget(deathSoundGroup[0], transform.position);
                }
                break;

            case DamageType.Crush:
                rigidbody = (Rigidbody)GetComponentInChildren(typeof(Rigidbody));
                if(UnityEngine.Random.value > 0.6f || alwaysAllEffects)
                {
                    // limbs[0] must exist here; it is hidden by scaling it to zero.
                    limbs[0].localScale = new Vector3(0f,0f,0f);
                    GameObject crushSplatter = (GameObject)Resources.Load("DeathPrefabs/BloodSplatterLong");
                    Quaternion faceRotation = limbs[0].rotation;
                    // The splatter takes the limb's rotation with its x angle forced to -90.
                    int xAxis = -90;
                    Vector3 eu = faceRotation.eulerAngles;
                    eu.x = xAxis;
                    faceRotation.eulerAngles = eu;
                    if(crushSplatter != null){
                        GameObject crushInst = (GameObject)Instantiate(crushSplatter, limbs[0].position, faceRotation);
                        crushInst.transform.parent = limbs[0];
                    }
                    MasterAudio.PlaySound3DAtVector3AndForget(deathSoundGroup[2], transform.position);
                }
                else
                {
                    MasterAudio.PlaySound3DAtVector3AndForget(deathSoundGroup[0], transform.position);
                }
                break;

            case DamageType.Shock:
                rigidbody = (Rigidbody)GetComponentInChildren(typeof(Rigidbody));
                // A large downward impulse plus drag 100 pins the body in place.
                force = 10000;
                if(rigidbody != null)
                {
                    rigidbody.AddForce((force)*(-1*Vector3.up),ForceMode.Impulse);
                    rigidbody.drag = 100;
                }
                GameObject shock = (GameObject)Resources.Load("DeathPrefabs/ShockDeath");
                if(shock != null)
                {
                    GameObject shockInst = (GameObject)Instantiate(shock, chestAttachment.position, Quaternion.identity);
                    shockInst.transform.parent = chestAttachment;
                    // The sound only plays if the prefab loaded.
                    MasterAudio.PlaySound3DAtVector3AndForget(deathSoundGroup[1], transform.position);
                }
                break;

            case DamageType.Freeze:
                // Each CharacterJoint is replaced by a FixedJoint to the same body, freezing the
                // pose. Each joint waits two physics steps, so a body with many joints takes a
                // while to finish.
                Component[] joints = GetComponentsInChildren(typeof(CharacterJoint));
                for(int j=0; j<joints.Length; j++)
                {
                    Joint joint = (Joint)joints[j];
                    Vector3 pos = joints[j].transform.localPosition;
                    Quaternion rot = joints[j].transform.localRotation;

                    Rigidbody connected = joint.connectedBody;
                    FixedJoint fixedJoint = (FixedJoint)joints[j].gameObject.AddComponent(typeof(FixedJoint));
                    fixedJoint.connectedBody = connected;
                    // Destroy takes effect later, which is why the pose is restored only after the
                    // waits.
                    Destroy(joints[j]);
                    yield return new WaitForFixedUpdate(); yield return new WaitForFixedUpdate(); // Need to wait 2 fixed updates
                    fixedJoint.gameObject.transform.localPosition = pos;
                    fixedJoint.gameObject.transform.localRotation = rot;
                    GameObject freeze = (GameObject)Resources.Load("DeathPrefabs/FreezeDeath");
                    // The freeze effect is spawned only once, on the first joint.
                    if(freeze != null && j == 0)
                    {
                        GameObject freezeInst = (GameObject)Instantiate(freeze, chestAttachment.position, Quaternion.identity);
                        freezeInst.transform.parent = chestAttachment;
                    }
                }
                break;

            case DamageType.Fire:
                rigidbody = (Rigidbody)GetComponentInChildren(typeof(Rigidbody));
                GameObject fireObj = (GameObject)Resources.Load("DeathPrefabs/FireDeath");
                if(fireObj != null)
                {
                    GameObject fire = (GameObject)Instantiate(fireObj, chestAttachment.position, Quaternion.identity);
                    fire.transform.parent = chestAttachment;
                    MasterAudio.PlaySound3DAtVector3AndForget(deathSoundGroup[1], transform.position);
                }
                break;

            case DamageType.Explosive:
                force = UnityEngine.Random.Range(400, 600);
                rigidbody = (Rigidbody)GetComponentInChildren(typeof(Rigidbody));
                if(rigidbody != null) rigidbody.AddForce((force)*(((transform.position-sourceLocation).normalized+0.7f*Vector3.up)),ForceMode.Impulse);
                // One clone per non-null limb severs that limb. The body itself is then hidden by
                // scaling it to zero.
                if(deathPrefab != null)
                {
                    for(int i=0; i < limbs.Length; i++)
                    {
                        if(limbs[i] != null)
                        {
                            GameObject sever = (GameObject)Instantiate(deathPrefab, transform.position, transform.rotation);
                            RagdollController c = (RagdollController)sever.GetComponent(typeof(RagdollController));
                            if(c != null) StartCoroutine(c.SeverData(animName, animTime, sourceLocation, i));    
                        }
                    }
                    transform.localScale = Vector3.zero;
                }
                // This plays even when no clone is made.
                MasterAudio.PlaySound3DAtVector3AndForget(deathSoundGroup[2], transform.position);
                break;
        }
    }

    /// <summary>
    /// This method allows us to engage a cloned ragdoll death for small sections of the body,
    /// severing/amputating them with a blood effect and sending the limb and attachments we
    /// specified.
    /// 
    /// Please have the same amount of growths and limbs!
    /// </summary>
    public virtual void SeverRoutine(string animName, float animTime, Vector3 sourceLocation)
    {
        GameObject sever = (GameObject)Instantiate(deathPrefab, transform.position, transform.rotation);
        RagdollController c = (RagdollController)sever.GetComponent(typeof(RagdollController));

        // The growth list is passed to the clone before SeverData runs, so the clone shows the
        // same growths.
        if(c != null) c.GrowthData(growthData);

        // This gives 0..3. An index with no limb still spawns the clone, which destroys itself in
        // SeverData.
        int index = UnityEngine.Random.Range(0,4);
        if(c != null) StartCoroutine(c.SeverData(animName, animTime, sourceLocation, index));
        if(index < limbs.Length && limbs[index] != null) limbs[index].localScale = new Vector3(0,0,0);
        GameObject severSplatter = (GameObject)Resources.Load("DeathPrefabs/SeverBlood");
        if(severSplatter != null && index < limbs.Length && limbs[index] != null){
            GameObject severInst = (GameObject)Instantiate(severSplatter, limbs[index].position, Quaternion.identity);
            severInst.transform.parent = limbs[index];
        }
    }

    /// <summary>
    /// This method will be invoked on the object that is created above, and it will engage the proper roles
    /// of removing the specified body part.
    /// </summary>
    public virtual IEnumerator SeverData(string animName, float animTime, Vector3 sourceLocation, int limbIndex)
    {
        //Check for limb accuracy, because we are sending in dynamically specific target limbs
        //hence if one dies in the same spot at the same time there may be a bad reference
        if(limbIndex >= limbs.Length || limbs[limbIndex] == null)
        {
            Destroy(gameObject);
            yield break;
        }

        //Obtain the animation and set it to the established normalized time
        Animation anim = (Animation)GetComponent(typeof(Animation));
        if (anim != null && anim[animName] != null)
        {
            anim[animName].time = animTime;
            anim.Play(animName, PlayMode.StopAll);
            yield return null;

            //Once it is established, we will play the check to see if we want to play it
            //Or freeze the ragdoll on that spot. If we want to play the death animation on this ragdoll, we will
            //play the passed in clip and make sure it is set to not sleep at the end, thus preserving the animation.
            anim[animName].speed = 0;
            if(playDeathAnim && deathAnimation != null && anim[deathAnimation.name] != null)
            {
                anim[deathAnimation.name].speed = deathAnimationSpeed;
                anim[deathAnimation.name].wrapMode = WrapMode.ClampForever;
                anim.CrossFade(deathAnimation.name);
            }
            else
            {
                anim[animName].weight = 0;
            }
        }

        //After the data is obtained, we need to sever the limb
        Transform limb = limbs[limbIndex];
        Rigidbody rigidbody = (Rigidbody)limb.GetComponentInChildren(typeof(Rigidbody));
        if(rigidbody != null) rigidbody.angularDrag = 1.0f;
        // The limb is detached before the searches below, so its own joints, rigidbody and
        // colliders are not among the components destroyed or disabled.
        limb.transform.parent = null;

        //Blow it to pieces with the damage location
        int force = UnityEngine.Random.Range(20,40);
        if(rigidbody != null) rigidbody.AddForce((force)*(((transform.position-sourceLocation).normalized+1f*Vector3.up)),ForceMode.Impulse);
        
        //Destroy the joints, rigidbodies, and colliders
        Component[] joints = GetComponentsInChildren(typeof(Joint));
        for(int i = 0; i < joints.Length; i++)
        {
            Destroy((Joint)joints[i]);
        }
        Component[] rigids = GetComponentsInChildren(typeof(Rigidbody));
        for(int i = 0; i < rigids.Length; i++)
        {
            Destroy((Rigidbody)rigids[i]);
        }
        Component[] colliders = GetComponentsInChildren(typeof(Collider));
        for(int i = 0; i < colliders.Length; i++)
        {
            ((Collider)colliders[i]).enabled = false;
        }
        // The rest of the clone is hidden, leaving only the severed limb visible.
        transform.localScale = Vector3.zero;

        //Parent ourselves to the severed limb and restore our values
        //This is the most secure way of attachments, as the growths get attached to the limb
        transform.parent = limb.transform;
        transform.localPosition = Vector3.zero;
    }

    /// <summary>
    /// This method will destroy the growths whose indices are listed, enable the remaining
    /// growths, and keep the list for any later severing of this ragdoll.
    /// </summary>
    public virtual void GrowthData(UnityScript.Lang.Array _growthData)
    {
        // Each entry must be an int index. Out-of-range or already missing growths are skipped,
        // the remaining ones are enabled, and the list is kept for any later severing.
        foreach(int ind in _growthData)
        {
            if(ind < growths.Length && growths[ind] != null) Destroy(growths[ind]);
        }
        foreach(GameObject g in growths)
        {
            if(g != null) g.active = true;
        }
        growthData = _growthData;
    }

}
