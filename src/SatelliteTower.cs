/*
 * Lets a player call an ion strike while the tower's grid node is powered. Once the grid is ready,
 * the server marks grid node (0, 4) as a sink, takes it as the powering node and shares it in a
 * buffered RPC. UpdateRoutine counts down while that node is on and marks the tower ready when the
 * time runs out. A use-item message with the matching tooltip key, made within 30 units of the
 * user, then shows an indicator, spawns the strike prefab 5 seconds later and applies the effect
 * after 6. Remaining time is resent as a relative value when a player joins.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityScript.Lang;

[System.Serializable]
[RequireComponent(typeof(NetworkView))]
public class SatelliteTower : GenericListener {

    public PowerNode poweringNode;

    public float ionStrikePeriod;
    public EffectChangeVital ionStrikeEffect;

    public string itemTooltipKey = "ITEM_SATELLITEREMOTE";

    public TextMesh timerText;

    public GameObject ionStrikePrefab;
    public GameObject ionStrikeIndicatorPrefab;

    private float ionStrikeTimer = 0f;
    private bool ionStrikeReady = false;

    ////////////////////////////////////////////////////////////////////////////////////////////////////
    public IEnumerator Start() {
        // Grid nodes must exist before GetNode can be called, so Start waits frame by frame.
        while (!PowerGridManager.powerGridManager || !PowerGridManager.powerGridManager.gridReady) {
            yield return null;
        }

        // Zeroes the yaw of the timer text while keeping its pitch and roll.
        if (timerText) {
            Quaternion textRotation = timerText.transform.rotation;
            Vector3 textAngles = textRotation.eulerAngles;
            textAngles.y = 0;
            textRotation.eulerAngles = textAngles;
            timerText.transform.rotation = textRotation;
        }

        if (Network.isServer) {
            PowerGridManager.powerGridManager.SetSink(0, 4);

            poweringNode = PowerGridManager.powerGridManager.GetNode(0, 4);

            // Buffered so clients that connect later still receive the node.
            networkView.RPC("SetNodes", RPCMode.AllBuffered, poweringNode.networkView.viewID);
        }
    }


    [RPC]
    ////////////////////////////////////////////////////////////////////////////////////////////////////
    public void SetNodes(NetworkViewID nvid) {
        // An unassigned id means no node and is ignored.
        if (nvid == NetworkViewID.unassigned) {
            return;
        }

        GameObject nodeObject = NetworkView.Find(nvid).gameObject;
        if (nodeObject.GetComponent(typeof(PowerNode))) {
            poweringNode = (PowerNode)nodeObject.GetComponent(typeof(PowerNode));
        }

    }
    ////////////////////////////////////////////////////////////////////////////////////////////////////
    public override void CheckArgsRoutine(Array info) {
        // Expects info as [user GameObject, Item, Vector3 location]; fewer than three entries, no
        // effect or a tower that is not ready ends it silently.
        if (info.length < 3 || !ionStrikeEffect || !ionStrikeReady) {
            return;
        }

        if (!(info[1] is Item) || !(info[2] is Vector3) || !(info[0] is GameObject)) {
            print("incorrect arguments for use item message");
            return;
        }

        Item item = (Item)info[1];
        Vector3 itemLocation = (Vector3)info[2];
        GameObject user = (GameObject)info[0];


        // Only the item with this tooltip key counts, and the target must lie under 30 units from
        // the user.
        if (item.tooltipKey != itemTooltipKey || Vector3.Distance(itemLocation, user.transform.position) >= 30) {
            return;
        }

        // Cleared at once so a second use before the RPC lands is rejected.
        ionStrikeReady = false;

        StartCoroutine(IonStrikeRoutine(itemLocation));

    }

    ////////////////////////////////////////////////////////////////////////////////////////////////////
    public IEnumerator IonStrikeRoutine(Vector3 loc) {
        // Every peer shows the indicator and restarts its countdown; the effect itself runs only
        // where this routine was started.
        networkView.RPC("CreateIonStrike", RPCMode.All, loc);
        yield return new WaitForSeconds(6);
        // Six seconds after the call, one second after the strike prefab appears at the 5-second
        // mark.
        StartCoroutine(ionStrikeEffect.Activate(loc, null, gameObject, 0));
    }

    [RPC]
    ////////////////////////////////////////////////////////////////////////////////////////////////////
    public IEnumerator CreateIonStrike(Vector3 loc) {
        ionStrikeReady = false;
        // The next strike becomes available one full period from now.
        ionStrikeTimer = Time.time + ionStrikePeriod;

        Instantiate(ionStrikeIndicatorPrefab, loc, Quaternion.identity);

        yield return new WaitForSeconds(5);

        Instantiate(ionStrikePrefab, loc, Quaternion.identity);
    }

    ////////////////////////////////////////////////////////////////////////////////////////////////////
    public override void UpdateRoutine() {
        if (!LevelManager.levelManager || !LevelManager.levelManager.levelStarted) {
            return;
        }

        if (poweringNode && poweringNode.isOn) {

            // Counting down: for example, 12.7 seconds left displays "12".
            if (!ionStrikeReady) {
                if (Time.time > ionStrikeTimer) {
                    ionStrikeReady = true;
                    MasterAudio.PlaySound3DAtVector3AndForget("Level_Triggers", transform.position, 1f, null, 0, "Switch_City_LandingPad");
                }
                else {
                    int timeLeft = (int)(ionStrikeTimer - Time.time);
                    if (timerText) {
                        timerText.text = timeLeft + string.Empty;
                    }
                }
            }
            else {
                // While ready, the timer keeps being pushed forward, so a full period is always
                // waiting once a strike is used.
                ionStrikeTimer = Time.time + ionStrikePeriod;

                if (timerText) {
                    timerText.text = "Ready!";
                }
            }
        }
        else {
            // Without power the countdown is held at a full period and the text is cleared, so it
            // restarts from the top when power returns.
            ionStrikeTimer = Time.time + ionStrikePeriod;

            if (timerText) {
                timerText.text = string.Empty;
            }
        }
    }

    [RPC]
    ////////////////////////////////////////////////////////////////////////////////////////////////////
    public void SyncTimer(float timeLeft) {
        // Turns remaining seconds into this peer's clock, since Time.time differs between
        // machines.
        ionStrikeTimer = timeLeft + Time.time;
    }

    ////////////////////////////////////////////////////////////////////////////////////////////////////
    public void OnPlayerConnected(NetworkPlayer _player) {
        networkView.RPC("SyncTimer", RPCMode.All, ionStrikeTimer - Time.time);
    }
}
