/*
 * Reacts to each matching message by skipping any argument check and passing its key, value and
 * operation to Variables.variables.Modify.
 */
using System;

using UnityScript.Lang;

[Serializable]
public class ActionVariableListener : GenericListener
{
    public string variableKey;
    public float value;
    public VariableOperation operation;

    public override void CheckArgsRoutine(UnityScript.Lang.Array info)
    {
        ActionRoutine(info);
    }

    public override void ActionRoutine(UnityScript.Lang.Array info)
    {
        Variables.variables.Modify(variableKey, value, operation);
    }
}
