/*
 * Keeps named float variables for the scene in a Hashtable reachable through the static variables
 * field. Start seeds them from initialVars. The Modify methods go through buffered RPCs when a
 * NetworkView is attached, so every peer, including later joiners, replays each change; without
 * one they apply locally. Each RPC only changes keys that already exist, then logs old and new
 * values as a VariableChange console message and refreshes the mission text.
 */
using System.Collections;
using UnityEngine;

[System.Serializable]
public class Variables : MonoBehaviour {

    [System.NonSerialized]
    [HideInInspector]
    public static Variables variables;

    public VariableInitializer[] initialVars;

    [HideInInspector]
    public Hashtable vars = new Hashtable();

    ////////////////////////////////////////////////////////////////////////////////////////////////////
    public void Awake() {
        // The last Variables to wake becomes the shared instance.
        variables = this;
    }

    ////////////////////////////////////////////////////////////////////////////////////////////////////
    public void Start() {
        // Seeding happens in Start, so changes made before then find no keys and are dropped.
        foreach (VariableInitializer vari in initialVars) {
            if (vari == null) {
                continue;
            }
            // Hashtable.Add throws on a duplicate name; null entries are skipped.
            vars.Add(vari.name, vari.initialValue);
        }
    }

    ////////////////////////////////////////////////////////////////////////////////////////////////////
    public void Modify(string key, float value, VariableOperation operation) {
        // An operation other than Set, Add or Multiply does nothing.
        switch (operation) {
            case VariableOperation.Set:
                if (networkView) {
                    // AllBuffered stores the call so peers joining later replay it in order.
                    networkView.RPC("ModifySetRPC", RPCMode.AllBuffered, key, value);
                }
                else ModifySetRPC(key, value);
                break;
            case VariableOperation.Add:
                if (networkView) {
                    networkView.RPC("ModifyAddRPC", RPCMode.AllBuffered, key, value);
                }
                else ModifyAddRPC(key, value);
                break;
            case VariableOperation.Multiply:
                if (networkView) {
                    networkView.RPC("ModifyMultiplyRPC", RPCMode.AllBuffered, key, value);
                }
                else ModifyMultiplyRPC(key, value);
                break;
        }
    }

    ////////////////////////////////////////////////////////////////////////////////////////////////////
    public void ModifyAdd(string key, float value) {
        if (networkView) {
            networkView.RPC("ModifyAddRPC", RPCMode.AllBuffered, key, value);
        }
        else ModifyAddRPC(key, value);
    }

    [RPC]
    ////////////////////////////////////////////////////////////////////////////////////////////////////
    public void ModifyAddRPC(string key, float value) {
        // Unknown keys are ignored with no message.
        if (vars.ContainsKey(key)) {
            // The unboxing cast requires the stored value to be a float.
            float oldValue = (float)(vars[key]);
            // For example, 3 with value 2 becomes 5, logged as key, Add, 3, 5.
            vars[key] = oldValue + value;

            ConsoleMessage message = new ConsoleMessage(ConsoleMessageType.VariableChange);
            message.messageInfo.Add(key);
            message.messageInfo.Add(VariableOperation.Add);
            message.messageInfo.Add(oldValue);
            message.messageInfo.Add(vars[key]);

            LevelManager.levelManager.AddMessage(message);
            StartCoroutine(LevelManager.levelManager.UpdateMissionGUIText());
        }
    }

    ////////////////////////////////////////////////////////////////////////////////////////////////////
    public void ModifyMultiply(string key, float value) {
        if (networkView) {
            networkView.RPC("ModifyMultiplyRPC", RPCMode.AllBuffered, key, value);
        }
        else ModifyMultiplyRPC(key, value);
    }

    [RPC]
    ////////////////////////////////////////////////////////////////////////////////////////////////////
    public void ModifyMultiplyRPC(string key, float value) {
        if (vars.ContainsKey(key)) {
            float oldValue = (float)(vars[key]);
            // For example, 4 with value 0.5 becomes 2.
            vars[key] = oldValue * value;

            ConsoleMessage message = new ConsoleMessage(ConsoleMessageType.VariableChange);
            message.messageInfo.Add(key);
            message.messageInfo.Add(VariableOperation.Multiply);
            message.messageInfo.Add(oldValue);
            message.messageInfo.Add(vars[key]);

            LevelManager.levelManager.AddMessage(message);
            StartCoroutine(LevelManager.levelManager.UpdateMissionGUIText());
        }

    }

    //// SET
    ////////////////////////////////////////////////////////////////////////////////////////////////////
    public void ModifySet(string key, float value) {
        if (networkView) {
            networkView.RPC("ModifySetRPC", RPCMode.AllBuffered, key, value);
        }
        else ModifySetRPC(key, value);
    }

    [RPC]
    ////////////////////////////////////////////////////////////////////////////////////////////////////
    public void ModifySetRPC(string key, float value) {
        if (vars.ContainsKey(key)) {
            float oldValue = (float)(vars[key]);
            // The old value is still read first so the message can show both.
            vars[key] = value;

            ConsoleMessage message = new ConsoleMessage(ConsoleMessageType.VariableChange);
            message.messageInfo.Add(key);
            message.messageInfo.Add(VariableOperation.Set);
            message.messageInfo.Add(oldValue);
            message.messageInfo.Add(vars[key]);

            LevelManager.levelManager.AddMessage(message);
            StartCoroutine(LevelManager.levelManager.UpdateMissionGUIText());
        }
    }

}
