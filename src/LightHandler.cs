/*
 * Fades all child Lights between on and off intensity and color, as switched by triggers or
 * presence. SetScenery records the target state, re-enables the lights, opens a one-second fade
 * window and plays an optional sound. During that window Update eases the lights toward the
 * target. Once the window ends, if the state is off and the off intensity is zero or less, Update
 * disables the lights once. SetSwitch and UnitInArea, each gated by its flag, map a positive
 * trigger state to on and any other state to off.
 */
using System;
using UnityScript.Lang;

[Serializable]
public class LightHandler : UnityEngine.MonoBehaviour
{
    public LightHandler()
    {
        activateOnPresence = true;
        activateOnSwitch = true;
        transitionSpeed = 4;
    }

    public virtual void Awake()
    {
        // Both intensities are clamped to 0..8, and an off intensity of zero or less marks the
        // lights for disabling after an off fade.
        onIntensity = UnityEngine.Mathf.Clamp(onIntensity, 0, 8);
        offIntensity = UnityEngine.Mathf.Clamp(offIntensity, 0, 8);

        if (offIntensity <= 0)
            shouldDisable = true;

        // The component starts off, so the lights are enabled and fade toward the off values.
        SetScenery(false);
    }

    public virtual void Update()
    {
        // The Lerp factor transitionSpeed * deltaTime closes a share of the remaining gap each
        // frame. For example, at 4 and 60 fps that share is about 6.7% per frame, which leaves
        // about 2% of the gap when the one-second window ends.
        if (UnityEngine.Time.time < lerpTimer)
        {
            for (int i = 0, lightCount = GetComponentsInChildren(typeof(UnityEngine.Light)).Length; i < lightCount; i++)
            {
                var current = GetComponentsInChildren(typeof(UnityEngine.Light))[i] as UnityEngine.Light;
                if (isOn)
                {
                    current.intensity = UnityEngine.Mathf.Lerp(current.intensity, onIntensity, transitionSpeed * UnityEngine.Time.deltaTime);
                    current.color = UnityEngine.Color.Lerp(current.color, onColor, transitionSpeed * UnityEngine.Time.deltaTime);
                }
                else
                {
                    current.intensity = UnityEngine.Mathf.Lerp(current.intensity, offIntensity, transitionSpeed * UnityEngine.Time.deltaTime);
                    current.color = UnityEngine.Color.Lerp(current.color, offColor, transitionSpeed * UnityEngine.Time.deltaTime);
                }
            }
        }
        else
        {
            // Lights are disabled only after the window, so they dim first. Clearing shouldDisable
            // limits this to one pass until SetScenery re-arms it.
            if (shouldDisable && !isOn)
            {
                for (int i = 0, lightCount = GetComponentsInChildren(typeof(UnityEngine.Light)).Length; i < lightCount; i++)
                {
                    var current = GetComponentsInChildren(typeof(UnityEngine.Light))[i] as UnityEngine.Light;

                    current.enabled = false;
                }
                shouldDisable = false;
            }
        }
    }

    public virtual void SetScenery(bool on)
    {
        isOn = on;
        // This starts a one-second window during which Update fades the lights.
        lerpTimer = UnityEngine.Time.time + 1;

        for (int i = 0, lightCount = GetComponentsInChildren(typeof(UnityEngine.Light)).Length; i < lightCount; i++)
        {
            var current = GetComponentsInChildren(typeof(UnityEngine.Light))[i] as UnityEngine.Light;

            // This re-enables lights that an earlier off state disabled, so they can fade up
            // again.
            current.enabled = true;
        }

        // This re-arms the disabling, and Update acts on it only while the state is off.
        if (offIntensity <= 0)
            shouldDisable = true;

        if (on && Extensions.get_length(soundVariationOn) > 0)
            MasterAudio.PlaySound3DAtVector3("Level_Triggers", transform.position, 1f, default(Nullable<float>), 0f, soundVariationOn);

        if (!on && Extensions.get_length(soundVariationOff) > 0)
            MasterAudio.PlaySound3DAtVector3("Level_Triggers", transform.position, 1f, default(Nullable<float>), 0f, soundVariationOff);
    }

    public virtual void SetSwitch(StateTrigger trig)
    {
        if (!activateOnSwitch)
            return;

        if (trig.state > 0)
            SetScenery(true);
        else
            SetScenery(false);
    }

    public virtual void UnitInArea(StateTrigger trig)
    {
        if (!activateOnPresence)
            return;

        if (trig.state > 0)
            SetScenery(true);
        else
            SetScenery(false);
    }

    public virtual void EnablePresenceTrigger(bool on)
    {
        activateOnPresence = on;
    }

    public float onIntensity;
    public float offIntensity;
    public UnityEngine.Color onColor;
    public UnityEngine.Color offColor;
    public bool activateOnPresence;
    public bool activateOnSwitch;
    public int transitionSpeed;
    public string soundVariationOn;
    public string soundVariationOff;

    bool isOn;
    /// <summary>
    /// Holds the Time.time at which the current fade window ends.
    /// </summary>
    float lerpTimer;
    bool shouldDisable;

    public virtual void Main() {}
}
