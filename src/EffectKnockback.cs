/*
 * Pushes a character that has a CharacterMover, either away from a reference point or all the way
 * to it, where the point comes from the effect's location, target or owner. AwakeRoutine fills
 * per-level radius and amount arrays from the effects table row named by key. EffectRoutine picks
 * the source point and adds an offset given in the owner's local frame. It builds a direction that
 * is flattened to the ground plane unless includeYComponent is set, then passes direction,
 * distance and knockbackSpeed to ApplyKnockback.
 */
using System;
using System.Collections;
using GoogleFu;
using UnityEngine;
using UnityScript.Lang;

[Serializable]
public class EffectKnockback : EffectSearch
{
    /// <summary>
    /// Knockback distance per effect level, used only when pushing away from the source.
    /// </summary>
    public float[] amount;

    public float knockbackSpeed;

    public bool knockbackToDestination;

    /// <summary>
    /// Location uses the effect point; Target falls back to the owner, then the location; any other
    /// value tries the owner, then the target, then the location.
    /// </summary>
    public EffectParamType sourceOrDestination;

    public Vector3 afterSearchOffset;

    /// <summary>
    /// Makes the owner the one pushed, while the source is still picked as described for
    /// sourceOrDestination.
    /// </summary>
    public bool selfCast;

    public bool includeYComponent;

    public EffectKnockback()
    {
        amount = new float[1] { 1f };
        knockbackSpeed = 30f;
        sourceOrDestination = EffectParamType.Owner;
        afterSearchOffset = new Vector3(0f, 0f, 0f);
    }

    public override IEnumerator AwakeRoutine()
    {
        GF_Effects effectsTable = GF_Effects.Instance;
        if (effectsTable != null && UnityScript.Lang.Extensions.get_length(key) > 0)
        {
            GF_EffectsRow row = effectsTable.GetRow(key);
            if (row != null)
            {
                radius = new float[4] { row._RADIUS0, row._RADIUS1, row._RADIUS2, row._RADIUS3 };
                amount = new float[4] { row._AMOUNT0, row._AMOUNT1, row._AMOUNT2, row._AMOUNT3 };
            }
            else
            {
                Debug.Log("couldn't find google fu row for " + base.gameObject.name);
            }
        }
        else if (UnityScript.Lang.Extensions.get_length(amount) <= 0)
        {
            amount = new float[1] { 1f };
        }
        return UnityRuntimeServices.EmptyEnumerator;
    }

    public override IEnumerator EffectRoutine(Vector3 location, GameObject target, GameObject owner, int effectLevel)
    {
        // Clamps into amount, so a level past the last entry reuses the last value.
        int level = Mathf.Clamp(effectLevel, 0, UnityScript.Lang.Extensions.get_length(amount) - 1);
        Vector3 source = default(Vector3);
        Vector3 direction = default(Vector3);
        float distance = 0f;
        bool awayFromSource = false;
        if (sourceOrDestination == EffectParamType.Location)
        {
            source = location;
        }
        else if (sourceOrDestination == EffectParamType.Target)
        {
            if (target)
            {
                source = target.transform.position;
            }
            else if (owner)
            {
                source = owner.transform.position;
            }
            else
            {
                source = location;
            }
        }
        else if (owner)
        {
            source = owner.transform.position;
        }
        else if (target)
        {
            source = target.transform.position;
        }
        else
        {
            source = location;
        }
        if (selfCast)
        {
            target = owner;
        }
        if (!target || !(CharacterMover)target.GetComponent(typeof(CharacterMover)))
        {
            yield break;
        }
        Vector3 offset;
        if (afterSearchOffset != Vector3.zero)
        {
            if (owner)
            {
                // The offset is in the owner's local axes, so a forward offset follows the owner's
                // facing.
                offset = owner.transform.TransformDirection(afterSearchOffset);
            }
            else
            {
                offset = afterSearchOffset;
            }
            Vector3 flatOffset;
            if (includeYComponent)
            {
                flatOffset = offset;
            }
            else
            {
                flatOffset = new Vector3(offset.x, 0f, offset.z);
            }
            // Dividing the flattened offset by the cosine of the dropped angle keeps its full
            // length: offset (3,4,0) flattens to (3,0,0), the angle is about 53.13 degrees with
            // cosine 0.6, giving (5,0,0). With includeYComponent the angle is zero and the offset
            // is unchanged.
            offset = flatOffset / Mathf.Abs(Mathf.Cos(Mathf.Deg2Rad * Vector3.Angle(offset, flatOffset)));
        }
        else
        {
            offset = new Vector3(0f, 0f, 0f);
        }
        if (knockbackToDestination)
        {
            awayFromSource = false;
            // Pulling to a destination covers the whole gap from the target to source plus offset
            // and ignores amount.
            direction = source + offset - target.transform.position;
            distance = direction.magnitude;
            direction = direction.normalized;
        }
        else
        {
            awayFromSource = true;
            // Pushing away heads from source plus offset toward the target and uses the per-level
            // amount as distance.
            direction = (target.transform.position - (source + offset)).normalized;
            distance = amount[level];
        }
        if (!includeYComponent)
        {
            // Dropping y and renormalising keeps unit length on the ground plane, e.g. (0.6,0.8,0)
            // becomes (1,0,0).
            Vector2 flatDirection = new Vector2(direction.x, direction.z);
            flatDirection = flatDirection.normalized;
            direction = new Vector3(flatDirection.x, 0f, flatDirection.y);
        }
        else
        {
            direction = direction.normalized;
        }
        ((CharacterMover)target.GetComponent(typeof(CharacterMover))).ApplyKnockback(direction, distance, knockbackSpeed, awayFromSource);
        yield return null;
    }
}
