/*
 * Drives one animation clip forward or backward in response to switch and presence triggers.
 * SetSwitch and UnitInArea are each gated by their own flag, and they map a positive trigger state
 * to OnPlay and any other state to OnPlayReverse. Each play calls FixTime to put the clip's time
 * in range, then PlayWithSpeed applies speed to the clip and negates it. That leaves speed
 * pointing opposite the last direction played, which OnSignal uses as a toggle. Optional sound
 * variations play at the object's position.
 */
using System;
using UnityScript.Lang;

[Serializable]
public class DoorHandler : UnityEngine.MonoBehaviour
{
    public DoorHandler()
    {
        speed = 1f;
        activateOnPresence = true;
        activateOnSwitch = true;
    }

    public virtual void Awake()
    {
        // Awake starts the clip running backward, and plays soundVariationOff if it is set.
        OnPlayReverse();
    }

    public virtual void SetScenery(bool on)
    {
        if (on)
            OnPlay();
        else
            OnPlayReverse();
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

    public virtual void OnSignal()
    {
        FixTime();

        // OnSignal uses speed as PlayWithSpeed left it, so each signal reverses the previous
        // direction; e.g. after OnPlay with speed 1, speed is -1 and the signal plays backward.
        PlayWithSpeed();
    }

    public virtual void OnPlay()
    {
        FixTime();

        speed = UnityEngine.Mathf.Abs(speed);

        PlayWithSpeed();

        // An empty variation name skips the sound.
        if (Extensions.get_length(soundVariationOn) > 0)
            MasterAudio.PlaySound3DAtVector3("Level_Triggers", transform.position, 1f, default(Nullable<float>), 0f, soundVariationOn);
    }

    public virtual void OnPlayReverse()
    {
        FixTime();

        speed = UnityEngine.Mathf.Abs(speed) * -1;

        PlayWithSpeed();

        if (Extensions.get_length(soundVariationOff) > 0)
            MasterAudio.PlaySound3DAtVector3("Level_Triggers", transform.position, 1f, default(Nullable<float>), 0f, soundVariationOff);
    }

    void PlayWithSpeed()
    {
        animation[clip.name].speed = speed;
        animation[clip.name].weight = 1;
        animation[clip.name].enabled = true;

        // Negating after applying is what makes OnSignal toggle, while OnPlay and OnPlayReverse
        // set the sign themselves.
        speed = -speed;
    }

    /// <summary>
    /// Here speed still holds the sign left by the previous play, not the direction the caller is
    /// about to set.
    /// </summary>
    void FixTime()
    {
        // Reversing from time 0 jumps to the clip end so there is something to play back.
        // Otherwise the time is clamped to 0..1 so a clip that ran past an end restarts from that
        // end.
        if (speed < 0 && animation[clip.name].time == 0)
            animation[clip.name].normalizedTime = 1;
        else
            animation[clip.name].normalizedTime = UnityEngine.Mathf.Clamp01(animation[clip.name].normalizedTime);
    }

    public UnityEngine.AnimationClip clip;
    public float speed;
    public bool activateOnPresence;
    public bool activateOnSwitch;
    public string soundVariationOn;
    public string soundVariationOff;

    public virtual void Main() {}
}
