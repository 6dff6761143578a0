/*
 * Forces a character to carry out one command as an effect, then optionally adds a timed buff.
 * AwakeRoutine loads per-level radius and duration arrays from the effects table row named by key
 * before any effect runs. EffectRoutine chooses the owner or the target as the character to
 * command and waits while that character's blockCommand is set. It then issues the command and
 * adds a buff whose length is the duration at the clamped level.
 */
using System;
using System.Collections;
using GoogleFu;
using UnityEngine;
using UnityScript.Lang;

[Serializable]
public class EffectIssueOrders : EffectSearch
{
    /// <summary>
    /// Selects the order to issue; the switch handles five values and issues nothing for any other,
    /// but the buff is still added afterwards.
    /// </summary>
    public CharacterCommand command;

    /// <summary>
    /// When true the owner obeys, aimed at the effect location or target; when false the target
    /// obeys, aimed back at the owner.
    /// </summary>
    public bool applyToOwner;

    /// <summary>
    /// Buff length in seconds per effect level; zero or less adds no buff.
    /// </summary>
    public float[] duration;

    public BuffID buffID;

    public EffectIssueOrders()
    {
        command = CharacterCommand.AttackTarget;
        duration = new float[1];
    }

    public override IEnumerator AwakeRoutine()
    {
        GF_Effects effectsTable = GF_Effects.Instance;
        // A table row overrides the inspector arrays with four levels each; with no key or no
        // table, an empty duration array is replaced by one zero entry so indexing at level 0
        // works.
        if (effectsTable != null && UnityScript.Lang.Extensions.get_length(key) > 0)
        {
            GF_EffectsRow row = effectsTable.GetRow(key);
            if (row != null)
            {
                radius = new float[4] { row._RADIUS0, row._RADIUS1, row._RADIUS2, row._RADIUS3 };
                duration = new float[4] { row._DURATION0, row._DURATION1, row._DURATION2, row._DURATION3 };
            }
            else
            {
                Debug.Log("couldn't find google fu row for " + base.gameObject.name);
            }
        }
        else if (UnityScript.Lang.Extensions.get_length(duration) <= 0)
        {
            duration = new float[1];
        }
        return UnityRuntimeServices.EmptyEnumerator;
    }

    public override IEnumerator EffectRoutine(Vector3 location, GameObject target, GameObject owner, int effectLevel)
    {
        // Clamps into the duration array, so effectLevel 5 with four durations reads index 3.
        int level = Mathf.Clamp(effectLevel, 0, UnityScript.Lang.Extensions.get_length(duration) - 1);
        CharacterStatus targetStatus = (CharacterStatus)target.GetComponent(typeof(CharacterStatus));
        CharacterStatus ownerStatus = (CharacterStatus)owner.GetComponent(typeof(CharacterStatus));
        if (applyToOwner)
        {
            if (!ownerStatus)
            {
                yield break;
            }
            // Polls once per frame until the character accepts commands; a character that stays
            // blocked keeps this coroutine running.
            while (ownerStatus.blockCommand)
            {
                yield return null;
            }
        }
        else
        {
            if (!targetStatus)
            {
                yield break;
            }
            while (targetStatus.blockCommand)
            {
                yield return null;
            }
        }
        switch (command)
        {
            case CharacterCommand.MoveTarget:
                if (applyToOwner)
                {
                    ownerStatus.CommandMoveTarget(location);
                }
                else
                {
                    // The target is sent toward the owner's current position, not toward the
                    // effect location.
                    targetStatus.CommandMoveTarget(owner.transform.position);
                }
                break;
            case CharacterCommand.AttackGround:
                if (applyToOwner)
                {
                    ownerStatus.CommandAttackGround(location);
                }
                else
                {
                    targetStatus.CommandAttackGround(owner.transform.position);
                }
                break;
            case CharacterCommand.AttackTarget:
                if (applyToOwner)
                {
                    // Attack-target is itself a coroutine, so it is started rather than called.
                    StartCoroutine_Auto(ownerStatus.CommandAttackTarget(target));
                }
                else
                {
                    StartCoroutine_Auto(targetStatus.CommandAttackTarget(owner));
                }
                break;
            case CharacterCommand.Follow:
                if (applyToOwner)
                {
                    ownerStatus.CommandFollow(target);
                }
                else
                {
                    targetStatus.CommandFollow(owner);
                }
                break;
            case CharacterCommand.HoldPosition:
                if (applyToOwner)
                {
                    ownerStatus.CommandHoldPosition();
                }
                else
                {
                    targetStatus.CommandHoldPosition();
                }
                break;
        }
        if (duration[level] > 0f)
        {
            Buff buff = new Buff();
            buff.buffID = buffID;
            buff.endTime = Time.time + duration[level];
            // Stores the unclamped effectLevel, while endTime is taken from the clamped index.
            buff.level = effectLevel;
            if (applyToOwner)
            {
                ownerStatus.AddBuff(buff);
            }
            else
            {
                targetStatus.AddBuff(buff);
            }
        }
        yield return null;
    }
}
