// Drives a server-side enemy that searches on a jittered timer, picks targets by mode, uses skills
// unlocked by low health, and slowly levels up. Update runs SearchRoutine and DecisionRoutine when
// searchTimer expires, then runs UpdateRoutine every frame. DecisionRoutine branches on
// enemyAIMode and hands enemy lists to EnemyAcquisitionRoutine, which subclasses override. Awake
// must set status and the layer masks before AwakeRoutine runs, because every later step reads
// them. globalAgroTarget is static and shared by all instances, and it overrides the
// nearest-avatar fallback.
[System.Serializable]
#pragma warning disable 168, 219
[UnityEngine.RequireComponent(typeof(CharacterStatus))]
public class EnemyAI : UnityEngine.MonoBehaviour
{
    public float searchPeriod = 2;
    public float levelUpPeriod = 100000;
    public virtual void  Awake()
    {
        status = (CharacterStatus) this.GetComponent(typeof(CharacterStatus));
        if (this.gameObject.layer == UnityEngine.LayerMask.NameToLayer("Zombies"))
        {
            // Zombies treat players and human NPCs as enemies, and every other layer treats
            // zombies as enemies. The & 31 keeps each shift amount within 0–31.
            enemyMask = 1 << (UnityEngine.LayerMask.NameToLayer("PlayersTeam1") & 31) | 1 << (UnityEngine.LayerMask.NameToLayer("NPCHuman") & 31);
            friendMask = 1 << (UnityEngine.LayerMask.NameToLayer("Zombies") & 31);
        }
        else
        {
            enemyMask = 1 << (UnityEngine.LayerMask.NameToLayer("Zombies") & 31);
            friendMask = 1 << (UnityEngine.LayerMask.NameToLayer("PlayersTeam1") & 31) | 1 << (UnityEngine.LayerMask.NameToLayer("NPCHuman") & 31);
        }
        // With the default period of 100000, the first level-up is far off, and later intervals
        // shrink with difficulty.
        levelTimer = UnityEngine.Time.time + levelUpPeriod;
        movingBackToBase = false;
        foreach (EffectClass e in this.skillObjects)
        {
            if (e)
            {
                e.levelBoost = (int) LevelManager.levelManager.difficulty;
            }
        }
        // AwakeRoutine starts last, so subclass overrides can rely on status and the masks.
        StartCoroutine_Auto(this.AwakeRoutine());
    }
    public EnemyAIMode enemyAIMode = EnemyAIMode.SearchAndDestroy;
    public EffectClass[] skillObjects;
    public AISkillUnlock[] skillUnlock;
    protected CharacterStatus status;
    protected UnityEngine.LayerMask enemyMask;
    protected UnityEngine.LayerMask friendMask;
    /// <summary>
    /// A timer of 0 makes the first Update search at once.
    /// </summary>
    protected float searchTimer = 0.0f;
    protected float levelTimer = 0.0f;
    public virtual void  Start()
    {
        if (enemyAIMode == EnemyAIMode.Guard)
        {
            StartGuardMode(this.transform.position);
        }
        StartCoroutine_Auto(this.StartRoutine());
    }
    public virtual void  StartGuardMode(UnityEngine.Vector3 location)
    {
        enemyAIMode = EnemyAIMode.Guard;
        SetGuardLoc(location);
        // The sign of guardArmor records whether the bonus is currently applied. When it is
        // negative the bonus is on, and adding the value removes it. When it is positive the bonus
        // is off, and adding it applies it. Each toggle flips the sign. Here the default of 100 is
        // added to healthArmor, and the field is stored as -100.
        guardArmor = UnityEngine.Mathf.Abs(guardArmor);
        status.healthArmor += guardArmor;
        guardArmor = -1 * guardArmor;
    }
    protected UnityEngine.Vector3 guardLoc = default(UnityEngine.Vector3);
    protected bool movingBackToBase = false;
    protected int guardArmor = 100;
    public virtual void  SetGuardLoc(UnityEngine.Vector3 loc)
    {
        guardLoc = loc;
    }
    protected float stalkDistance = 11f;
    protected float stalkMinDistance = 8f;
    [UnityEngine.HideInInspector]
    public int stalkBuddies = 15;
    [System.NonSerialized]
    [UnityEngine.HideInInspector]
    public static UnityEngine.GameObject globalAgroTarget;
    public virtual System.Collections.IEnumerator AwakeRoutine()
    {
        yield break;
    }
    public virtual System.Collections.IEnumerator StartRoutine()
    {
        yield break;
    }
    public virtual void  Update()
    {
        // Clients skip all decisions, so the AI runs only on a server or when there is no network
        // session.
        if (UnityEngine.Network.isClient)
        {
            return;
        }
        if (UnityEngine.Time.time > searchTimer)
        {
            UnityScript.Lang.Array enemies = SearchRoutine();
            DecisionRoutine(enemies);
        }
        UpdateRoutine();
    }
    public virtual UnityScript.Lang.Array SearchRoutine()
    {
        // The random offset of up to 0.2 s either way varies each agent's next search time. With
        // searchPeriod 2, the next search falls between 1.8 and 2.2 s later.
        searchTimer = UnityEngine.Time.time + searchPeriod + UnityEngine.Random.Range(-0.2f, 0.2f);
        UnityEngine.Collider[] enemyColliders = UnityEngine.Physics.OverlapSphere(this.transform.position, status.attackAcquireRange, enemyMask.value);
        UnityScript.Lang.Array enemies = new UnityScript.Lang.Array();
        foreach (UnityEngine.Collider c in enemyColliders)
        {
            // Only trigger colliders the character may attack are kept.
            if (c.isTrigger && status.AllowedToAttackTarget(c.gameObject))
            {
                enemies.Add(c.gameObject);
            }
        }
        return enemies;
    }
    public virtual void  DecisionRoutine(UnityScript.Lang.Array enemies)
    {
        switch (enemyAIMode)
        {
        case EnemyAIMode.Stalk:
            UnityEngine.GameObject player = null;
            // With nothing in range, a stalker falls back to the shared agro target, and then to
            // the closest attackable avatar.
            if (enemies.length == 0)
            {
                if (globalAgroTarget)
                {
                    player = globalAgroTarget;
                }
                else
                {
                    player = LevelManager.levelManager.FindClosestAttackableAvatar(this.gameObject);
                }
            }
            else
            {
                player = FindClosestEnemy(enemies);
            }
            if (player)
            {
                float add_distance = stalkDistance + 2;
                float dist = (player.transform.position - this.transform.position).sqrMagnitude;
                // Squared distances are compared against squared radii. Closer than 8 units, the
                // stalker switches to SearchAndDestroy and attacks the player at once. Closer than
                // 13 units, it first counts the pack. Farther away, it simply follows at 11 units.
                if (dist < stalkMinDistance * stalkMinDistance)
                {
                    enemyAIMode = EnemyAIMode.SearchAndDestroy;
                    enemies.Clear();
                    enemies.Add(player);
                    StartCoroutine_Auto(this.EnemyAcquisitionRoutine(enemies));
                    return;
                }
                else if (dist < add_distance * add_distance)
                {
                    int followers = 0;
                    UnityEngine.Collider[] cols = UnityEngine.Physics.OverlapSphere(player.transform.position, stalkDistance + 2, friendMask.value);
                    foreach (UnityEngine.Collider c in cols)
                    {
                        // Only non-trigger colliders that carry a CharacterStatus count as
                        // followers.
                        if (c.isTrigger || !c.GetComponent(typeof(CharacterStatus)))
                            continue;
                        if (((CharacterStatus)c.GetComponent(typeof(CharacterStatus))).followTarget == player || ((CharacterStatus)c.GetComponent(typeof(CharacterStatus))).attackTarget == player)
                            ++followers;
                    }
                    // Once the pack exceeds stalkBuddies, every stalker in the sphere is switched
                    // to SearchAndDestroy, and the change takes effect at each one's next
                    // decision.
                    if (followers > stalkBuddies)
                    {
                        foreach (UnityEngine.Collider c in cols)
                        {
                            if (c.GetComponent(typeof(EnemyAI)) && ((EnemyAI)c.GetComponent(typeof(EnemyAI))).enemyAIMode == EnemyAIMode.Stalk)
                            {
                                ((EnemyAI)c.GetComponent(typeof(EnemyAI))).enemyAIMode = EnemyAIMode.SearchAndDestroy;
                            }
                        }
                    }
                    else
                    {
                        status.CommandFollowAtADistance(player, stalkDistance);
                    }
                }
                else
                {
                    status.CommandFollowAtADistance(player, stalkDistance);
                }
            }
            else
            {
                status.CommandHoldPosition();
            }
            break;
        case EnemyAIMode.SearchAndDestroy:
            // A BasicZombie ignores the enemies found nearby and always goes for the shared agro
            // target or the closest avatar. That target is appended to the list, and acquisition
            // then chooses from the whole list.
            if (enemies.length > 0 && this.gameObject.tag != "BasicZombie")
            {
                StartCoroutine_Auto(this.EnemyAcquisitionRoutine(enemies));
                return;
            }
            else
            {
                UnityEngine.GameObject target = null;
                if (globalAgroTarget)
                {
                    target = globalAgroTarget;
                }
                else
                {
                    target = LevelManager.levelManager.FindClosestAttackableAvatar(this.gameObject);
                }
                if (target)
                {
                    enemies.Add(target);
                    StartCoroutine_Auto(this.EnemyAcquisitionRoutine(enemies));
                    return;
                }
                else
                {
                    // With no target at all, no command is issued, so the previous order stands.
                    return;
                }
            }
        case EnemyAIMode.Guard:
            if (!movingBackToBase)
            {
                if (enemies.length > 0)
                {
                    // Entering combat removes the guard bonus if it is applied.
                    if (guardArmor < 0)
                    {
                        status.healthArmor += guardArmor;
                        guardArmor = -1 * guardArmor;
                    }
                    StartCoroutine_Auto(this.EnemyAcquisitionRoutine(enemies));
                }
                // A squared distance over 700 means about 26.5 units from the guard spot. The
                // bonus is reapplied and the character heads back.
                if ((this.transform.position - guardLoc).sqrMagnitude > 700)
                {
                    if (guardArmor > 0)
                    {
                        status.healthArmor += guardArmor;
                        guardArmor = -1 * guardArmor;
                    }
                    status.CommandMoveTarget(guardLoc);
                    movingBackToBase = true;
                }
            }
            else
            {
                if (guardArmor > 0)
                {
                    status.healthArmor += guardArmor;
                    guardArmor = -1 * guardArmor;
                }
                // Inside 5 units (squared 25) the character is home. It stops returning and holds
                // position, and until then the move order is reissued each decision.
                if ((this.transform.position - guardLoc).sqrMagnitude < 25)
                {
                    movingBackToBase = false;
                    status.CommandHoldPosition();
                }
                else
                {
                    status.CommandMoveTarget(guardLoc);
                }
            }
            break;
        case EnemyAIMode.None:
        default:
            if (enemies.length > 0)
            {
                StartCoroutine_Auto(this.EnemyAcquisitionRoutine(enemies));
            }
            else
            {
                status.CommandHoldPosition();
            }
            break;
        }
    }
    public virtual void  UpdateRoutine()
    {
        LevelUpRoutine();
    }
    public virtual void  LevelUpRoutine()
    {
        // Example: at difficulty 5 with the default period, each later level-up comes 100000 / 10
        // = 10000 seconds after the previous one.
        if (UnityEngine.Time.time > levelTimer && status.level < status.maxLevel)
        {
            status.QuickLevelUp(1);
            int difficulty = (int) LevelManager.levelManager.difficulty;
            levelTimer = UnityEngine.Time.time + levelUpPeriod / (difficulty + 5);
        }
    }
    public virtual System.Collections.IEnumerator EnemyAcquisitionRoutine(UnityScript.Lang.Array enemies)
    {
        UnityEngine.GameObject target = FindClosestEnemyPrioritizePlayer(enemies);
        // Skills are aimed at the chosen target, or at this character when there is none. The body
        // has no yield before its end, so it completes within the StartCoroutine call.
        AttemptLockedSkills(target ? target.transform.position : this.transform.position, target);
        if (target)
            StartCoroutine_Auto(status.CommandAttackTarget(target));
        else
            status.CommandHoldPosition();
        yield break;
    }
    public virtual void  AttemptLockedSkill(SkillSet skill, UnityEngine.Vector3 location, UnityEngine.GameObject target)
    {
        CharacterSkill skills = (CharacterSkill) this.GetComponent(typeof(CharacterSkill));
        // Only the first unlock entry for this skill whose health threshold passes fires. Example:
        // fractionalHealth 0.5 with maxHealth 200 unlocks the skill below 100 health.
        if (skills.ActiveSkillAvailable((int) skill))
        {
            foreach (AISkillUnlock su in skillUnlock)
            {
                if (su.skill == skill && status.health < su.fractionalHealth * status.maxHealth)
                    {
                        skills.AIExecuteSkill(skill, location, target);
                        break;
                    }
            }
        }
    }
    public virtual void  AttemptLockedSkills(UnityEngine.Vector3 location, UnityEngine.GameObject enemy)
    {
        CharacterSkill skills = (CharacterSkill) this.GetComponent(typeof(CharacterSkill));
        // Characters without a CharacterSkill never cast.
        if (skills == null)
            return;
        // Every entry below its health threshold and off cooldown fires in the same call, so
        // several skills can go off at once.
        foreach (AISkillUnlock su in skillUnlock)
        {
            if (status.health < su.fractionalHealth * status.maxHealth && !skills.SkillOnCooldown(su.skill))
            {
                UnityEngine.Vector3 skillLocation = this.transform.position;
                UnityEngine.GameObject skillTarget = null;
                switch (su.preferredLocation)
                {
                case TargetingLocation.Self:
                    skillLocation = this.transform.position;
                    break;
                case TargetingLocation.Effect:
                    skillLocation = location;
                    break;
                case TargetingLocation.Other:
                default:
                    // If there is no enemy, the skill falls back to this character's position.
                    if (enemy)
                        skillLocation = enemy.transform.position;
                    else
                        skillLocation = this.transform.position;
                    break;
                }
                switch (su.preferredTarget)
                {
                case TargetingTarget.Self:
                    skillTarget = this.gameObject;
                    break;
                case TargetingTarget.Other:
                    skillTarget = enemy;
                    break;
                case TargetingTarget.Null:
                default:
                    skillTarget = null;
                    break;
                }
                skills.AIExecuteSkill(su.skill, skillLocation, skillTarget);
            }
        }
    }
    public virtual UnityEngine.GameObject FindClosestEnemy(UnityScript.Lang.Array enemies)
    {
        // Distance is measured in the XZ plane and squared. Enemies 1000 or more units away
        // horizontally are never picked, and the method returns null when none qualify.
        float shortestDist = 1000000;
        UnityEngine.GameObject target = null;
        foreach (object _enemy in enemies)
        {
            UnityEngine.GameObject enemy = (UnityEngine.GameObject) _enemy;
            if (!status.AllowedToAttackTarget(enemy))
                continue;
            float dist = (new UnityEngine.Vector2(enemy.transform.position.x, enemy.transform.position.z) - new UnityEngine.Vector2(this.transform.position.x, this.transform.position.z)).sqrMagnitude;
            if (dist < shortestDist)
            {
                shortestDist = dist;
                target = enemy;
            }
        }
        return target;
    }
    public virtual UnityEngine.GameObject FindClosestEnemyPlayer(UnityScript.Lang.Array enemies)
    {
        float shortestDist = 1000000;
        UnityEngine.GameObject target = null;
        foreach (object _enemy in enemies)
        {
            UnityEngine.GameObject enemy = (UnityEngine.GameObject) _enemy;
            // Only avatars qualify here.
            if (!status.AllowedToAttackTarget(enemy) || !((CharacterStatus)enemy.GetComponent(typeof(CharacterStatus))).isAvatar)
                continue;
            float dist = (new UnityEngine.Vector2(enemy.transform.position.x, enemy.transform.position.z) - new UnityEngine.Vector2(this.transform.position.x, this.transform.position.z)).sqrMagnitude;
            if (dist < shortestDist)
            {
                shortestDist = dist;
                target = enemy;
            }
        }
        return target;
    }
    public virtual UnityEngine.GameObject FindClosestEnemyPrioritizePlayer(UnityScript.Lang.Array enemies)
    {
        float shortestDist = 1000000;
        float playerDist = 1000000;
        UnityEngine.GameObject playerTarget = null;
        UnityEngine.GameObject normalTarget = null;
        foreach (object _enemy in enemies)
        {
            UnityEngine.GameObject enemy = (UnityEngine.GameObject) _enemy;
            if (!status.AllowedToAttackTarget(enemy))
                continue;
            float dist = (new UnityEngine.Vector2(enemy.transform.position.x, enemy.transform.position.z) - new UnityEngine.Vector2(this.transform.position.x, this.transform.position.z)).sqrMagnitude;
            if (((CharacterStatus)enemy.GetComponent(typeof(CharacterStatus))).isAvatar)
            {
                if (dist < playerDist)
                {
                    playerDist = dist;
                    playerTarget = enemy;
                }
            }
            else if (dist < shortestDist)
            {
                shortestDist = dist;
                normalTarget = enemy;
            }
        }
        // The closest avatar wins unless a non-avatar exists and the avatar is farther than 16
        // units (squared 256). Example: an avatar at 20 units and a non-avatar at 30 gives the
        // non-avatar. An avatar at 10 units gives the avatar.
        return playerTarget == null ? normalTarget : (normalTarget != null) && playerDist > 16 * 16 ? normalTarget : playerTarget;
    }
    public virtual void  AIUnderAttack(UnityEngine.GameObject attacker)
    {
        // Only stalkers react to an attack. Non-trigger friends within 13 units of the attacker
        // that are stalking switch to SearchAndDestroy.
        switch (enemyAIMode)
        {
        case EnemyAIMode.Stalk:
        UnityEngine.Collider[] cols = UnityEngine.Physics.OverlapSphere(attacker.transform.position, stalkDistance + 2, friendMask.value);
        foreach (UnityEngine.Collider c in cols)
        {
            if (c.isTrigger)
                continue;
            if (c.GetComponent(typeof(EnemyAI)) && ((EnemyAI)c.GetComponent(typeof(EnemyAI))).enemyAIMode == EnemyAIMode.Stalk)
            {
                ((EnemyAI)c.GetComponent(typeof(EnemyAI))).enemyAIMode = EnemyAIMode.SearchAndDestroy;
            }
        }
        break;
        }
    }
    public virtual bool  ShouldMove()
    {
        // The character should move whenever its status reports it cannot hit its target.
        return !status.CanHitTarget();
    }
    public virtual UnityEngine.Vector3 MovePosition()
    {
        // Reads attackTarget directly, so callers need a current attack target.
        return status.attackTarget.transform.position;
    }
    public virtual void Main()
	{
	}
}
