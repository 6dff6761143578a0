/*
 * Spawns networked items while its grid node is powered. Once the grid is ready, the server marks
 * grid node (2, 0) as a sink and shares it in a buffered RPC. Every peer shows the countdown. When
 * it runs out, the server resets the timer everywhere and spawns at most one item at the first
 * free spawn point. The remaining time is sent as a relative value to players who join.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
[RequireComponent(typeof(NetworkView))]
public class SupplyDepot : MonoBehaviour {

    public PowerNode poweringNode;

    public GameObject itemPrefab;

    public float itemSpawnPeriod;
    public Transform[] itemSpawnLocations;

    public TextMesh timerText;

    private float itemSpawnTimer = 0f;

    ////////////////////////////////////////////////////////////////////////////////////////////////////
    public IEnumerator Start() {
        // GetNode needs the grid built, so Start polls each frame until it is ready.
        while (!PowerGridManager.powerGridManager || !PowerGridManager.powerGridManager.gridReady) {
            yield return null;
        }


        if (timerText) {
            Quaternion textRotation = timerText.transform.rotation;
            Vector3 textAngles = textRotation.eulerAngles;
            textAngles.y = 0;
            textRotation.eulerAngles = textAngles;
            timerText.transform.rotation = textRotation;
        }

        if (Network.isServer) {
            PowerGridManager.powerGridManager.SetSink(2, 0);

            poweringNode = PowerGridManager.powerGridManager.GetNode(2, 0);

            // Buffered so late-joining clients also learn the powering node.
            networkView.RPC("SetNodes", RPCMode.AllBuffered, poweringNode.networkView.viewID);
        }
    }

    [RPC]
    ////////////////////////////////////////////////////////////////////////////////////////////////////
    public void SetNodes(NetworkViewID nvid) {
        if (nvid == NetworkViewID.unassigned) {
            return;
        }

        GameObject nodeObject = NetworkView.Find(nvid).gameObject;
        if (nodeObject.GetComponent(typeof(PowerNode))) {
            poweringNode = (PowerNode)nodeObject.GetComponent(typeof(PowerNode));
        }

    }

    ////////////////////////////////////////////////////////////////////////////////////////////////////
    public void Update() {
        if (!LevelManager.levelManager || !LevelManager.levelManager.levelStarted) {
            return;
        }

        if (poweringNode && poweringNode.isOn) {

            if (Time.time > itemSpawnTimer) {
                // Clients wait for the server's ResetTimer RPC rather than spawning themselves.
                if (Network.isClient) {
                    return;
                }

                // All includes the server, so its own timer restarts before the spawn below.
                networkView.RPC("ResetTimer", RPCMode.All);

                foreach (Transform loc in itemSpawnLocations) {

                    // The mask 1 << layer limits the check to the Items layer within 2 units.
                    Collider[] colliders = Physics.OverlapSphere(loc.position, 2, 1 << (LayerMask.NameToLayer("Items")));
                    if (colliders.Length >= 1) {
                        continue;
                    }
                    Network.Instantiate(itemPrefab, loc.position, loc.rotation, 0);
                    // Stops after one spawn; if every point is occupied, nothing spawns but the
                    // timer was still reset.
                    break;
                }
            }
            else {
                int timeLeft = (int)(itemSpawnTimer - Time.time);

                if (timerText) {
                    timerText.text = timeLeft + string.Empty;
                }
            }
        }
        else {
            // Unpowered, the timer is held a full period ahead and the text cleared.
            itemSpawnTimer = Time.time + itemSpawnPeriod;

            if (timerText) {
                timerText.text = string.Empty;
            }
        }


    }

    [RPC]
    ////////////////////////////////////////////////////////////////////////////////////////////////////
    public void ResetTimer() {
        itemSpawnTimer = Time.time + itemSpawnPeriod;
    }

    [RPC]
    ////////////////////////////////////////////////////////////////////////////////////////////////////
    public void SyncTimer(float timeLeft) {
        itemSpawnTimer = timeLeft + Time.time;
    }

    ////////////////////////////////////////////////////////////////////////////////////////////////////
    public void OnPlayerConnected(NetworkPlayer _player) {
        // Sent as seconds remaining because each peer's Time.time differs.
        networkView.RPC("SyncTimer", RPCMode.All, itemSpawnTimer - Time.time);
    }

}
