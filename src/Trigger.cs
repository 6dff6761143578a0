/// <summary>
/// Runs a scripted trigger on the server or in single-player: events either poll each frame in
/// Update or arrive through SetSwitch, UnitInArea and TimerExpired, all conditions must pass in
/// CheckConditions, and then ExecuteActions runs the action list as a coroutine. Network clients
/// return early from every event entry point, so clients see results only through buffered RPCs
/// (SetActiveRPC, CompletedRPC). When no networkView is attached, those methods are called locally
/// instead. The shared complete flag, together with oneShot, blocks later runs. Objective arrows
/// are switched off at Start and again when the trigger completes.
/// </summary>
[System.Serializable]
public class Trigger : UnityEngine.MonoBehaviour
{
    /// <summary>
    /// When true, a finished run sets complete and blocks further runs, and CompletedRPC disables
    /// the component a few frames later.
    /// </summary>
    public  bool oneShot;
    /// <summary>
    /// Entries may be null and are skipped; an ObjectDestroyed entry is nulled out in this array
    /// after it fires, so it fires only once.
    /// </summary>
    public  TriggerEvent[] events;
    public  TriggerCondition[] conditions;
    /// <summary>
    /// SetActiveRPC addresses entries here by index, so every peer needs the same order of actions.
    /// </summary>
    public  TriggerAction[] actions;
    public  ObjectiveLabel objectiveLabel;
    /// <summary>
    /// Every arrow must be assigned: Start and CompletedRPC call TurnOff on each one without a null
    /// check.
    /// </summary>
    public  ObjectiveArrow[] objectiveArrows;
    /// <summary>
    /// Set by ExecuteActions and again by CompletedRPC on every peer that receives the buffered
    /// RPC.
    /// </summary>
    [UnityEngine.HideInInspector]
    public  bool complete;
    private  float startTime;
    public virtual void Start()
    {
        startTime = UnityEngine.Time.time;
        foreach (ObjectiveArrow arrow in objectiveArrows)
        {
            arrow.TurnOff();
        }
    }
    public virtual void OnEnable()
    {
        startTime = UnityEngine.Time.time;
    }
    public virtual void Update()
    {
        // Only the server or an unconnected game evaluates events; clients just receive the
        // resulting RPCs.
        if (UnityEngine.Network.isClient)
        {
            return;
        }
        // Nothing in Update assigns a triggering unit, so null reaches both CheckConditions and
        // ExecuteActions from here.
        UnityEngine.GameObject unit = null;
        bool check = false;
        TriggerEventType type;
        // This is the same array object as events, not a copy, so the nulling below changes the
        // component's own event list.
        TriggerEvent[] triggerEvents = events;
        for (int i = 0; i < triggerEvents.Length; i++)
        {
            if (triggerEvents[i] == null)
            {
                continue;
            }
            type = triggerEvents[i].type;
            // An Always event passes every frame, so a trigger that is not oneShot starts a new
            // ExecuteActions run each frame while its conditions hold.
            if (type == TriggerEventType.Always)
            {
                check = true;
            }
            else if (type == TriggerEventType.ObjectDestroyed)
            {
                // Unity's overloaded bool treats a destroyed GameObject as false, so this fires
                // once the referenced object is gone.
                if (!triggerEvents[i].argGO)
                {
                    check = true;
                    // The event is marked Never and also removed from the array, so later frames
                    // neither see it nor fire it again.
                    triggerEvents[i].type = TriggerEventType.Never;
                    triggerEvents[i] = null;
                }
            }
            else if (type == TriggerEventType.TimeElapsed)
            {
                // With no delay value the event can never fire.
                if (triggerEvents[i].argFloat.Length > 0)
                {
                    // Measured from the LevelManager's start time, not this component's. For
                    // example, with a level start of 10 and argFloat[0] of 5, this fires on every
                    // frame once Time.time passes 15.
                    if (LevelManager.levelManager.levelStarted && !(UnityEngine.Time.time <= LevelManager.levelManager.startTime + triggerEvents[i].argFloat[0]))
                    {
                        check = true;
                    }
                }
            }
            // The first event that fires ends the scan; the rest are not checked this frame.
            if (check)
            {
                break;
            }
        }
        if (!check)
        {
            return;
        }
        if (!CheckConditions(unit))
        {
            return;
        }
        // ExecuteActions checks the oneShot guard itself, so it is not repeated here.
        StartCoroutine_Auto(ExecuteActions(unit));
    }
    /// <summary>
    /// Combines all conditions with AND: it returns false at the first condition that fails, and
    /// also for any condition type it does not handle. An empty conditions array returns true. The
    /// unit is whatever the caller passes, and it is null when the call comes from Update or
    /// TimerExpired.
    /// </summary>
    public virtual bool CheckConditions(UnityEngine.GameObject unit)
    {
        TriggerConditionType type;
        foreach (TriggerCondition condition in conditions)
        {
            type = condition.type;
            if (type == TriggerConditionType.TriggeringUnitTag)
            {
                if (unit.tag != condition.argString)
                {
                    return false;
                }
            }
            else if (type == TriggerConditionType.TriggeringUnitLayer)
            {
                if (unit.layer != UnityEngine.LayerMask.NameToLayer(condition.argString))
                {
                    return false;
                }
            }
            else if (type == TriggerConditionType.TriggeringUnitItem)
            {
                // A missing required count fails the condition outright rather than defaulting to
                // zero.
                if (condition.argFloat.Length <= 0)
                {
                    return false;
                }
                int count = 0;
                if (unit.GetComponent(typeof(CharacterStatus)))
                {
                    // Counts carried items whose Item component has a tooltipKey equal to
                    // argString.
                    foreach (UnityEngine.GameObject item in ((CharacterStatus)unit.GetComponent(typeof(CharacterStatus))).items)
                    {
                        if (item && item.GetComponent(typeof(Item)) && ((Item)item.GetComponent(typeof(Item))).tooltipKey == condition.argString)
                        {
                            count++;
                        }
                    }
                    // The required count is truncated, so 2.7 requires 2 matching items.
                    int required = (int)condition.argFloat[0];
                    if (count < required)
                    {
                        return false;
                    }
                }
                else
                {
                    return false;
                }
            }
            else if (type == TriggerConditionType.TriggeringUnitStat)
            {
                // This condition type is not evaluated, so it always passes.
                continue;
            }
            else if (type == TriggerConditionType.TriggeringUnitPresence)
            {
                if (condition.argFloat.Length <= 0)
                {
                    return false;
                }
                // The radius is argFloat[0] around this trigger's position; the unit passes only
                // if one of its own colliders lies inside that sphere.
                UnityEngine.Collider[] colliders = UnityEngine.Physics.OverlapSphere(transform.position, condition.argFloat[0]);
                bool found = false;
                foreach (UnityEngine.Collider collider in colliders)
                {
                    if (collider.gameObject == unit)
                    {
                        found = true;
                    }
                }
                if (!found)
                {
                    return false;
                }
            }
            else if (type == TriggerConditionType.Switch)
            {
                // The condition fails when the switch object is missing, destroyed or has no
                // SwitchTrigger component.
                if (condition.argGO == null || condition.argGO.Length <= 0 || !condition.argGO[0] || !condition.argGO[0].GetComponent(typeof(SwitchTrigger)))
                {
                    return false;
                }
                // Passes only when the switch's current state equals argBool.
                if (!Boo.Lang.Runtime.RuntimeServices.EqualityOperator(((SwitchTrigger)condition.argGO[0].GetComponent(typeof(SwitchTrigger))).GetState(), condition.argBool))
                {
                    return false;
                }
            }
            else if (type == TriggerConditionType.VariableGreaterThanFloat)
            {
                if (condition.argGO == null || condition.argGO.Length <= 0 || !condition.argGO[0] || !condition.argGO[0].GetComponent(typeof(Variable)) || condition.argFloat.Length <= 0)
                {
                    return false;
                }
                // Strict comparison: a variable that equals the threshold fails.
                if (!(((Variable)condition.argGO[0].GetComponent(typeof(Variable))).variable > condition.argFloat[0]))
                {
                    return false;
                }
            }
            else if (type == TriggerConditionType.VariableLessThanFloat)
            {
                if (condition.argGO == null || condition.argGO.Length <= 0 || !condition.argGO[0] || !condition.argGO[0].GetComponent(typeof(Variable)) || condition.argFloat.Length <= 0)
                {
                    return false;
                }
                if (!(((Variable)condition.argGO[0].GetComponent(typeof(Variable))).variable < condition.argFloat[0]))
                {
                    return false;
                }
            }
            else if (type == TriggerConditionType.VariableEqualToFloat)
            {
                if (condition.argGO == null || condition.argGO.Length <= 0 || !condition.argGO[0] || !condition.argGO[0].GetComponent(typeof(Variable)) || condition.argFloat.Length <= 0)
                {
                    return false;
                }
                // Both sides are truncated to int before comparing, so a variable of 3.9 matches
                // an expected value of 3.2, because both become 3.
                int current = (int)((Variable)condition.argGO[0].GetComponent(typeof(Variable))).variable;
                int expected = (int)condition.argFloat[0];
                if (current != expected)
                {
                    return false;
                }
            }
            else
            {
                return false;
            }
        }
        return true;
    }
    /// <summary>
    /// Each action runs in array order. A missing or invalid argument skips only that action, and
    /// the run still finishes by setting complete and sending CompletedRPC. Only DestroyObject
    /// yields, so the other actions in one run happen within a single frame.
    /// </summary>
    public virtual System.Collections.IEnumerator ExecuteActions(UnityEngine.GameObject unit)
    {
        // This guard is the only oneShot check on the Update path.
        if (oneShot && complete)
        {
            yield break;
        }
        TriggerAction action;
        TriggerActionType type;
        for (int i = 0; i < actions.Length; i++)
        {
            if (actions[i] == null)
            {
                continue;
            }
            action = actions[i];
            type = action.type;
            if (type == TriggerActionType.EnableObject)
            {
                if (action.argGO.Length <= 0)
                {
                    continue;
                }
                // The action index is sent instead of the objects; each receiver resolves it
                // against its own actions array, and the RPC is buffered so players who join later
                // also apply it.
                if (networkView)
                {
                    networkView.RPC("SetActiveRPC", UnityEngine.RPCMode.AllBuffered, i, action.argBool);
                }
                else
                {
                    SetActiveRPC(i, action.argBool);
                }
            }
            else if (type == TriggerActionType.DestroyObject)
            {
                if (action.argGO.Length <= 0)
                {
                    continue;
                }
                // Destruction is deferred to the end of the current frame, and any later actions
                // in the list wait with it.
                yield return new UnityEngine.WaitForEndOfFrame();
                foreach (UnityEngine.GameObject go in action.argGO)
                {
                    if (go)
                    {
                        // Buffered RPCs of the object's views, and of the views on its children,
                        // are removed before Network.Destroy.
                        if (go.GetComponent(typeof(UnityEngine.NetworkView)))
                        {
                            UnityEngine.Network.RemoveRPCs(((UnityEngine.NetworkView)go.GetComponent(typeof(UnityEngine.NetworkView))).viewID);
                        }
                        foreach (UnityEngine.Component view in go.GetComponentsInChildren(typeof(UnityEngine.NetworkView)))
                        {
                            UnityEngine.Network.RemoveRPCs(((UnityEngine.NetworkView)view).viewID);
                        }
                        UnityEngine.Network.Destroy(go);
                    }
                }
                // When argBool is set, the triggering unit is also destroyed, with its buffered
                // RPCs cleared in the same way.
                if (action.argBool && unit)
                {
                    if (unit.GetComponent(typeof(UnityEngine.NetworkView)))
                    {
                        UnityEngine.Network.RemoveRPCs(((UnityEngine.NetworkView)unit.GetComponent(typeof(UnityEngine.NetworkView))).viewID);
                    }
                    foreach (UnityEngine.Component view in unit.GetComponentsInChildren(typeof(UnityEngine.NetworkView)))
                    {
                        UnityEngine.Network.RemoveRPCs(((UnityEngine.NetworkView)view).viewID);
                    }
                    UnityEngine.Network.Destroy(unit);
                }
            }
            else if (type == TriggerActionType.ActivateEffect)
            {
                if (action.argGO.Length <= 0 || !action.argGO[0] || !action.argGO[0].GetComponent(typeof(EffectClass)))
                {
                    continue;
                }
                // argGO[0] holds the effect, and the length of argGO decides what goes into
                // Activate's second and third arguments.
                EffectClass effect = (EffectClass)action.argGO[0].GetComponent(typeof(EffectClass));
                int count = action.argGO.Length;
                // With argBool set, the second argument is null and the third is the unit (one
                // entry), argGO[1] (two entries) or argGO[2] (three or more entries).
                if (action.argBool)
                {
                    if (count == 1)
                    {
                        StartCoroutine_Auto(effect.Activate(action.argVect, null, unit, 0));
                    }
                    else if (count == 2)
                    {
                        StartCoroutine_Auto(effect.Activate(action.argVect, null, action.argGO[1], 0));
                    }
                    else
                    {
                        StartCoroutine_Auto(effect.Activate(action.argVect, null, action.argGO[2], 0));
                    }
                }
                else
                {
                    // Without argBool, the arguments are the unit for both (one entry), argGO[1]
                    // and the unit (two entries), or argGO[1] and argGO[2] (three or more
                    // entries).
                    if (count == 1)
                    {
                        StartCoroutine_Auto(effect.Activate(action.argVect, unit, unit, 0));
                    }
                    else if (count == 2)
                    {
                        StartCoroutine_Auto(effect.Activate(action.argVect, action.argGO[1], unit, 0));
                    }
                    else
                    {
                        StartCoroutine_Auto(effect.Activate(action.argVect, action.argGO[1], action.argGO[2], 0));
                    }
                }
            }
            else if (type == TriggerActionType.Switch)
            {
                if (action.argGO.Length <= 0 || !action.argGO[0].GetComponent(typeof(SwitchTrigger)))
                {
                    continue;
                }
                // The target state is argFloat[0] truncated to int.
                int state = (int)action.argFloat[0];
                SwitchTrigger switchTrigger = (SwitchTrigger)action.argGO[0].GetComponent(typeof(SwitchTrigger));
                // The switch gets the unit's view ID when the unit has a NetworkView, and
                // NetworkViewID.unassigned otherwise, including when the action runs with no unit.
                if (unit && unit.GetComponent(typeof(UnityEngine.NetworkView)))
                {
                    switchTrigger.SwitchRPC(state, ((UnityEngine.NetworkView)unit.GetComponent(typeof(UnityEngine.NetworkView))).viewID);
                }
                else
                {
                    switchTrigger.SwitchRPC(state, UnityEngine.NetworkViewID.unassigned);
                }
            }
            else if (type == TriggerActionType.RescanGraph)
            {
                UnityEngine.Debug.Log("commented out");
            }
            else if (type == TriggerActionType.UpdateGraph)
            {
                // argFloat[0] is passed straight to the AstarManager's RescanGraph; the action
                // does nothing unless all of its arguments are present.
                if (action.argGO != null && action.argGO.Length > 0 && action.argGO[0] && action.argGO[0].GetComponent(typeof(AstarManager)) && action.argFloat.Length > 0)
                {
                    ((AstarManager)action.argGO[0].GetComponent(typeof(AstarManager))).RescanGraph(action.argFloat[0]);
                }
            }
            else if (type == TriggerActionType.VariableAddFloat)
            {
                if (action.argGO == null || action.argGO.Length <= 0 || !action.argGO[0] || !action.argGO[0].GetComponent(typeof(Variable)) || action.argFloat.Length <= 0)
                {
                    continue;
                }
                ((Variable)action.argGO[0].GetComponent(typeof(Variable))).ModifyAdd(action.argFloat[0]);
            }
            else if (type == TriggerActionType.VariableMultiplyFloat)
            {
                if (action.argGO == null || action.argGO.Length <= 0 || !action.argGO[0] || !action.argGO[0].GetComponent(typeof(Variable)) || action.argFloat.Length <= 0)
                {
                    continue;
                }
                ((Variable)action.argGO[0].GetComponent(typeof(Variable))).ModifyMultiply(action.argFloat[0]);
            }
            else if (type == TriggerActionType.VariableAddVariable)
            {
                // The target is argGO[0], and the two operands are argGO[1] and argGO[2], so at
                // least three valid Variable objects are needed.
                if (action.argGO == null || action.argGO.Length <= 2 || !action.argGO[0] || !action.argGO[0].GetComponent(typeof(Variable)) || !action.argGO[1] || !action.argGO[1].GetComponent(typeof(Variable)) || !action.argGO[2] || !action.argGO[2].GetComponent(typeof(Variable)))
                {
                    continue;
                }
                ((Variable)action.argGO[0].GetComponent(typeof(Variable))).ModifySet(((Variable)action.argGO[1].GetComponent(typeof(Variable))).variable + ((Variable)action.argGO[2].GetComponent(typeof(Variable))).variable);
            }
            else if (type == TriggerActionType.VariableMultiplyVariable)
            {
                if (action.argGO == null || action.argGO.Length <= 2 || !action.argGO[0] || !action.argGO[0].GetComponent(typeof(Variable)) || !action.argGO[1] || !action.argGO[1].GetComponent(typeof(Variable)) || !action.argGO[2] || !action.argGO[2].GetComponent(typeof(Variable)))
                {
                    continue;
                }
                ((Variable)action.argGO[0].GetComponent(typeof(Variable))).ModifySet(((Variable)action.argGO[1].GetComponent(typeof(Variable))).variable * ((Variable)action.argGO[2].GetComponent(typeof(Variable))).variable);
            }
            else if (type == TriggerActionType.VariableSetFloat)
            {
                if (action.argGO == null || action.argGO.Length <= 0 || !action.argGO[0] || !action.argGO[0].GetComponent(typeof(Variable)) || action.argFloat.Length <= 0)
                {
                    continue;
                }
                ((Variable)action.argGO[0].GetComponent(typeof(Variable))).ModifySet(action.argFloat[0]);
            }
            else if (type == TriggerActionType.VariableSetVariable)
            {
                // Copies the value of argGO[1] into argGO[0].
                if (action.argGO == null || action.argGO.Length <= 1 || !action.argGO[0] || !action.argGO[0].GetComponent(typeof(Variable)) || !action.argGO[1] || !action.argGO[1].GetComponent(typeof(Variable)))
                {
                    continue;
                }
                ((Variable)action.argGO[0].GetComponent(typeof(Variable))).ModifySet(((Variable)action.argGO[1].GetComponent(typeof(Variable))).variable);
            }
            else if (type == TriggerActionType.SendMessage)
            {
                // When argBool is set, the triggering unit receives the message first, and it
                // still does so if the argGO check below skips the rest of the action.
                if (action.argBool && unit && !string.IsNullOrEmpty(action.argString))
                {
                    unit.SendMessage(action.argString, UnityEngine.SendMessageOptions.DontRequireReceiver);
                }
                // Every live GameObject has a Transform, so this check in effect only requires
                // argGO[0] to exist; later entries are checked one by one.
                if (action.argGO == null || action.argGO.Length <= 0 || !action.argGO[0] || !action.argGO[0].GetComponent(typeof(UnityEngine.Component)))
                {
                    continue;
                }
                foreach (UnityEngine.GameObject go in action.argGO)
                {
                    if (go)
                    {
                        go.SendMessage(action.argString, UnityEngine.SendMessageOptions.DontRequireReceiver);
                    }
                }
            }
            else if (type == TriggerActionType.StartTimer)
            {
                if (action.argGO == null || action.argGO.Length <= 0 || action.argFloat.Length <= 0)
                {
                    continue;
                }
                // Each live object receives a SetTimer message with argFloat[0]; objects with no
                // such handler are ignored.
                foreach (UnityEngine.GameObject go in action.argGO)
                {
                    if (go)
                    {
                        go.SendMessage("SetTimer", action.argFloat[0], UnityEngine.SendMessageOptions.DontRequireReceiver);
                    }
                }
            }
        }
        // The flag is set locally first, so the oneShot guard holds at once, even before the RPC
        // is processed.
        complete = true;
        if (networkView)
        {
            networkView.RPC("CompletedRPC", UnityEngine.RPCMode.AllBuffered);
        }
        else
        {
            StartCoroutine_Auto(CompletedRPC());
        }
    }
    /// <summary>
    /// Runs on every peer through the buffered RPC, or locally when there is no networkView.
    /// </summary>
    [UnityEngine.RPC]
    public virtual System.Collections.IEnumerator CompletedRPC()
    {
        complete = true;
        foreach (ObjectiveArrow arrow in objectiveArrows)
        {
            arrow.TurnOff();
        }
        if (oneShot)
        {
            // For oneShot triggers the component waits three frames before disabling itself, which
            // stops Update from polling its events.
            yield return null;
            yield return null;
            yield return null;
            enabled = false;
        }
    }
    /// <summary>
    /// Called with a switch's state and object. It fires only if some SwitchActivated event has an
    /// argBool equal to that state, and the switch's object then becomes the unit for both the
    /// conditions and the actions.
    /// </summary>
    public virtual void SetSwitch(StateTrigger trig)
    {
        if (UnityEngine.Network.isClient)
        {
            return;
        }
        if (oneShot && complete)
        {
            return;
        }
        bool eventMatched = false;
        foreach (TriggerEvent triggerEvent in events)
        {
            if (triggerEvent == null)
            {
                continue;
            }
            if (triggerEvent.type == TriggerEventType.SwitchActivated && Boo.Lang.Runtime.RuntimeServices.EqualityOperator(triggerEvent.argBool, trig.state))
            {
                eventMatched = true;
                break;
            }
        }
        if (!eventMatched)
        {
            return;
        }
        if (!CheckConditions(trig.@object))
        {
            return;
        }
        StartCoroutine_Auto(ExecuteActions(trig.@object));
    }
    /// <summary>
    /// Works like SetSwitch, but matches UnitInCollider events against the entering or leaving
    /// state, with the reporting object as the unit.
    /// </summary>
    public virtual void UnitInArea(StateTrigger trig)
    {
        if (UnityEngine.Network.isClient)
        {
            return;
        }
        if (oneShot && complete)
        {
            return;
        }
        bool eventMatched = false;
        foreach (TriggerEvent triggerEvent in events)
        {
            if (triggerEvent == null)
            {
                continue;
            }
            if (triggerEvent.type == TriggerEventType.UnitInCollider && Boo.Lang.Runtime.RuntimeServices.EqualityOperator(triggerEvent.argBool, trig.state))
            {
                eventMatched = true;
                break;
            }
        }
        if (!eventMatched)
        {
            return;
        }
        if (!CheckConditions(trig.@object))
        {
            return;
        }
        StartCoroutine_Auto(ExecuteActions(trig.@object));
    }
    [UnityEngine.RPC]
    public virtual void SetActiveRPC(int actionIndex, bool setting)
    {
        if (actions[actionIndex] == null)
        {
            return;
        }
        TriggerAction action = actions[actionIndex];
        foreach (UnityEngine.GameObject go in action.argGO)
        {
            if (go)
            {
                go.SetActive(setting);
            }
        }
    }
    /// <summary>
    /// Fires if there is any TimerExpired event, whatever its arguments, and runs with no
    /// triggering unit.
    /// </summary>
    public virtual void TimerExpired()
    {
        if (UnityEngine.Network.isClient)
        {
            return;
        }
        if (oneShot && complete)
        {
            return;
        }
        bool eventMatched = false;
        foreach (TriggerEvent triggerEvent in events)
        {
            if (triggerEvent == null)
            {
                continue;
            }
            if (triggerEvent.type == TriggerEventType.TimerExpired)
            {
                eventMatched = true;
                break;
            }
        }
        if (!eventMatched)
        {
            return;
        }
        if (!CheckConditions(null))
        {
            return;
        }
        StartCoroutine_Auto(ExecuteActions(null));
    }
}
