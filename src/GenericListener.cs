/*
 * Base for components that react to console messages. On the server only, each frame scans
 * LevelManager.levelManager.activeMessages. The info of each message whose type equals messageType
 * goes to CheckArgsRoutine, which by default forwards to ActionRoutine, and subclasses override
 * these hooks. UpdateRoutine then runs every frame on every peer.
 */
using System;
using UnityScript.Lang;

[Serializable]
public class GenericListener : UnityEngine.MonoBehaviour
{
    public virtual void Awake() { StartCoroutine(AwakeRoutine()); }

    public virtual System.Collections.IEnumerator AwakeRoutine() { yield break; }

    public virtual System.Collections.IEnumerator Start() { yield break; }

    public virtual void Update()
    {
        if (UnityEngine.Network.isServer)
        {
            var enumerator = UnityRuntimeServices.GetEnumerator(LevelManager.levelManager.activeMessages);
            while (enumerator.MoveNext())
            {
                var message = enumerator.Current as ConsoleMessage;

                UnityRuntimeServices.Update(enumerator, enumerator.Current);

                if (message.messageType == messageType)
                    CheckArgsRoutine(message.messageInfo);
            }
        }

        UpdateRoutine();
    }

    public virtual void CheckArgsRoutine(UnityScript.Lang.Array info)
    {
        ActionRoutine(info);
    }

    public virtual void ActionRoutine(UnityScript.Lang.Array info) {}

    public virtual void UpdateRoutine() {}

    public virtual void SetSwitch(StateTrigger trig) {}

    public ConsoleMessageType messageType;

    public virtual void Main() {}
}
