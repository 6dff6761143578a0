/*
 * Runs a scripted item tutorial as one coroutine. It plays a fixed sequence of transmissions and
 * network-spawns a battery, then a purple helmet, then a blue helmet at spawnLocation. Between
 * messages it polls each frame until the player picks up, uses, equips or drops those items, and
 * points a GUI arrow at the matching HUD slot. Every spawned object is recorded in targetObjects
 * so CleanUpRoutine can strip its buffered RPCs and network-destroy whatever is still alive. The
 * run ends by calling the base-class ReadTutorialVar and starting CleanUp.
 */
using UnityEngine;
using System.Collections;

[System.Serializable]
public class ItemsTutorial : Tutorial
{
    public GameObject batteryPrefab;
    public GameObject purpleHelmetPrefab;
    public GameObject blueHelmetPrefab;
    public Transform spawnLocation;
    /// <summary>
    /// Gets every object spawned here, including the battery and purple helmet that are destroyed
    /// mid-tutorial; CleanUpRoutine skips entries that no longer resolve to a live Unity object.
    /// </summary>
    public UnityScript.Lang.Array targetObjects = new UnityScript.Lang.Array();
    
    /// <summary>
    /// Passed as the sender of every transmission; the speaker is told apart only by the portrait
    /// argument.
    /// </summary>
    string senderName = string.Empty;
    string playerName = string.Empty;
    string senderPortrait = "GUI/Portraits/" + "CyborgPortrait";
    string playerPortrait = "GUI/Portraits/" + "MarinePortrait";
    
    public override IEnumerator StartTutorial()
    {
        // Makes a second StartTutorial call a no-op while the flag stays set.
        if (tutorialInProgress)
            yield break; // We've already run this.
        
        tutorialInProgress = true;

        KeyCode[] keyBindings = NetworkLevelLoad.networkLevelLoad.GetKeyBindings();
        
        yield return StartCoroutine(TransmitAndWait(senderName, "TUTORIAL_ITEMS1", playerPortrait, transmissionType));
        yield return StartCoroutine(TransmitAndWait(senderName, "TUTORIAL_ITEMS2", senderPortrait, transmissionType));
        yield return StartCoroutine(TransmitAndWait(senderName, "TUTORIAL_ITEMS3", playerPortrait, transmissionType));
        yield return StartCoroutine(TransmitAndWait(senderName, "TUTORIAL_ITEMS4", senderPortrait, transmissionType));
        yield return StartCoroutine(TransmitAndWait(senderName, "TUTORIAL_ITEMS5", senderPortrait, transmissionType));
        yield return StartCoroutine(TransmitAndWait(senderName, "TUTORIAL_ITEMS6", playerPortrait, transmissionType));
        yield return StartCoroutine(TransmitAndWait(senderName, "TUTORIAL_ITEMS7", senderPortrait, transmissionType));

        yield return StartCoroutine(SendTransmissionKey(senderName, "TUTORIAL_ITEMS8", senderPortrait, TransmissionType.ClassicNoClick));

        GameObject[] newObj = new GameObject[3];
        Item[] newItem = new Item[3];
        newObj[0] = (GameObject)Network.Instantiate(batteryPrefab, spawnLocation.position, spawnLocation.rotation, 0);
        targetObjects.Add(newObj[0]);
        newItem[0] = (Item)newObj[0].GetComponent(typeof(Item));
        // Snapshot used by the later wait: if the battery spawns with 3 charges, that loop ends
        // once consNumberCharges reads 2 or fewer, i.e. after at least one charge is consumed.
        int charges = newItem[0].consNumberCharges;
        
        // Polls once per frame with no timeout, so the tutorial stalls here until the item reports
        // it is carried.
        while(!newItem[0].beingCarried)
            yield return null;
        
        // MasterGUI may be absent, so the HUD is expanded only when its singleton exists.
        if (MasterGUI.masterGUI)
            MasterGUI.masterGUI.hud.ExpandHUD(true);
            
        // Started without yield, so the arrow coroutine runs alongside the following transmissions
        // rather than blocking them.
        StartCoroutine(GUITutorialArrow.guiTutorialArrow.SetTutorialArrow(TutorialArrowLocation.Item0));
        
        yield return StartCoroutine(TransmitAndWait(senderName, "TUTORIAL_ITEMS9", senderPortrait, transmissionType));
        yield return StartCoroutine(TransmitAndWait(senderName, "TUTORIAL_ITEMS10", playerPortrait, transmissionType));
        
        yield return StartCoroutine(SendTransmissionKey(senderName, "TUTORIAL_ITEMS11", senderPortrait, TransmissionType.ClassicNoClick));
        
        while(newItem[0].consNumberCharges >= charges)
            yield return null;

        StartCoroutine(GUITutorialArrow.guiTutorialArrow.SetTutorialArrow(TutorialArrowLocation.Off));
            
        yield return StartCoroutine(TransmitAndWait(senderName, "TUTORIAL_ITEMS12", senderPortrait, transmissionType));
        
        // Buffered RPCs are removed for the root NetworkView and each child NetworkView before
        // Network.Destroy, so they are not replayed for this object afterwards.
        if (newObj[0].GetComponent(typeof(NetworkView)))
            Network.RemoveRPCs(((NetworkView)newObj[0].GetComponent(typeof(NetworkView))).viewID);
        // The child count c is taken once, but GetComponentsInChildren is called again on every
        // iteration to fetch element i.
        for(int i = 0, c = newObj[0].GetComponentsInChildren(typeof(NetworkView)).Length; i < c; i++)
            Network.RemoveRPCs(((NetworkView)newObj[0].GetComponentsInChildren(typeof(NetworkView))[i]).viewID);
        Network.Destroy(newObj[0]);
        
        yield return StartCoroutine(TransmitAndWait(senderName, "TUTORIAL_ITEMS13", senderPortrait, transmissionType));
        yield return StartCoroutine(TransmitAndWait(senderName, "TUTORIAL_ITEMS14", playerPortrait, transmissionType));

        yield return StartCoroutine(SendTransmissionKey(senderName, "TUTORIAL_ITEMS15", senderPortrait, TransmissionType.ClassicNoClick));
        
        // The purple helmet only has to be picked up; it is destroyed after two messages with no
        // further player action.
        newObj[1] = (GameObject)Network.Instantiate(purpleHelmetPrefab, spawnLocation.position, spawnLocation.rotation, 0);
        targetObjects.Add(newObj[1]);
        newItem[1] = (Item)newObj[1].GetComponent(typeof(Item));

        while(!newItem[1].beingCarried)
            yield return null;
        
        if (MasterGUI.masterGUI)
            MasterGUI.masterGUI.hud.ExpandHUD(true);
            
        StartCoroutine(GUITutorialArrow.guiTutorialArrow.SetTutorialArrow(TutorialArrowLocation.Item3));
        
        yield return StartCoroutine(TransmitAndWait(senderName, "TUTORIAL_ITEMS16", senderPortrait, transmissionType));
        yield return StartCoroutine(TransmitAndWait(senderName, "TUTORIAL_ITEMS17", playerPortrait, transmissionType));
        
        StartCoroutine(GUITutorialArrow.guiTutorialArrow.SetTutorialArrow(TutorialArrowLocation.Off));
        
        if (newObj[1].GetComponent(typeof(NetworkView)))
            Network.RemoveRPCs(((NetworkView)newObj[1].GetComponent(typeof(NetworkView))).viewID);
        for(int i = 0, c = newObj[1].GetComponentsInChildren(typeof(NetworkView)).Length; i < c; i++)
            Network.RemoveRPCs(((NetworkView)newObj[1].GetComponentsInChildren(typeof(NetworkView))[i]).viewID);
        Network.Destroy(newObj[1]);
        
        yield return StartCoroutine(SendTransmissionKey(senderName, "TUTORIAL_ITEMS18", senderPortrait, TransmissionType.ClassicNoClick));
        
        // Unlike the first two items, the blue helmet is not destroyed in this method; it stays in
        // targetObjects for CleanUpRoutine.
        newObj[2] = (GameObject)Network.Instantiate(blueHelmetPrefab, spawnLocation.position, spawnLocation.rotation, 0);
        targetObjects.Add(newObj[2]);
        newItem[2] = (Item)newObj[2].GetComponent(typeof(Item));
        
        while(!newItem[2].beingCarried)
            yield return null;
        
        if (MasterGUI.masterGUI)
            MasterGUI.masterGUI.hud.ExpandHUD(true);
            
        StartCoroutine(GUITutorialArrow.guiTutorialArrow.SetTutorialArrow(TutorialArrowLocation.Item0));
        
        yield return StartCoroutine(TransmitAndWait(senderName, "TUTORIAL_ITEMS19", senderPortrait, transmissionType));
        yield return StartCoroutine(TransmitAndWait(senderName, "TUTORIAL_ITEMS20", playerPortrait, transmissionType));
        
        playerStatus.level = 3;
        
        yield return StartCoroutine(SendTransmissionKey(senderName, "TUTORIAL_ITEMS21", senderPortrait, TransmissionType.ClassicNoClick));
        
        // Waits until slot index 3 of playerStatus.items is filled, the slot the Item3 arrow later
        // points at.
        while(playerStatus.items[3] == null)
            yield return null;
            
        StartCoroutine(GUITutorialArrow.guiTutorialArrow.SetTutorialArrow(TutorialArrowLocation.Off));
        
        yield return StartCoroutine(TransmitAndWait(senderName, "TUTORIAL_ITEMS22", playerPortrait, transmissionType));
        
        if (MasterGUI.masterGUI)
            MasterGUI.masterGUI.hud.ExpandHUD(true);
            
        StartCoroutine(GUITutorialArrow.guiTutorialArrow.SetTutorialArrow(TutorialArrowLocation.Item3));
        
        yield return StartCoroutine(SendTransmissionKey(senderName, "TUTORIAL_ITEMS23", senderPortrait, TransmissionType.ClassicNoClick));
        
        // Waits until the blue helmet is no longer carried, which completes the final step.
        while(newItem[2].beingCarried)
            yield return null;
            
        StartCoroutine(GUITutorialArrow.guiTutorialArrow.SetTutorialArrow(TutorialArrowLocation.Off));
        
        yield return StartCoroutine(TransmitAndWait(senderName, "TUTORIAL_ITEMS24", senderPortrait, transmissionType));
        yield return StartCoroutine(TransmitAndWait(senderName, "TUTORIAL_ITEMS25", senderPortrait, transmissionType));
        
        ReadTutorialVar();
        // CleanUp is started, not awaited, so this coroutine finishes immediately after launching
        // it.
        StartCoroutine(CleanUp());
    }
    
    /// <summary>
    /// Tears down every recorded object and then empties the list, so a repeated call finds nothing
    /// to destroy.
    /// </summary>
    public override void CleanUpRoutine()
    {
        foreach(object entry in targetObjects)
        {
            // Destroyed Unity objects convert to false, so entries already removed, such as the
            // battery, are skipped here instead of being destroyed twice.
            if (!(entry as UnityEngine.Object))
                continue;
                
            GameObject targetObject = (GameObject)entry;
            
            if (targetObject.GetComponent(typeof(NetworkView)))
                Network.RemoveRPCs(((NetworkView)targetObject.GetComponent(typeof(NetworkView))).viewID);
            for(int i = 0, c = targetObject.GetComponentsInChildren(typeof(NetworkView)).Length; i < c; i++)
                Network.RemoveRPCs(((NetworkView)targetObject.GetComponentsInChildren(typeof(NetworkView))[i]).viewID);
            Network.Destroy(targetObject);
        }
        
        targetObjects.Clear();
    }
}
