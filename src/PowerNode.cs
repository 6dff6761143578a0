/*
 * Models one node of a power grid that points at one of its left, front or right neighbours and is
 * lit when a lit neighbour points back at it. The server picks a random starting direction,
 * recomputes power every frame from the left, back and right neighbours, and pushes changes to
 * every peer through RPCs. Every peer eases the rotating part toward the chosen neighbour and
 * keeps lights, beam and minimap icons in step with the synced state. Sinks never rotate, have
 * their switch locked, and never pass power on, because neighbours skip any node that is a sink.
 */
using UnityEngine;

[System.Serializable]
[RequireComponent(typeof(NetworkView))]
[RequireComponent(typeof(SwitchTrigger))]

public class PowerNode : MonoBehaviour {

    /// <summary>
    /// Authoritative on the server; clients only receive it through TurnOnRPC or SyncParams.
    /// </summary>
    public bool isOn = false;

    /// <summary>
    /// Forced on by the server in Start, and Update never recomputes a source's power, so it stays
    /// on.
    /// </summary>
    public bool isSource = false;
    /// <summary>
    /// A sink still receives power but feeds nobody: neighbours ignore it, it shows no beam and it
    /// skips the pointing logic.
    /// </summary>
    public bool isSink = false;

    // Turned on-->direction points at another powernode
    public int direction;

    /// <summary>
    /// Eased each frame toward the chosen neighbour; SetSink deactivates it.
    /// </summary>
    public Transform rotatingComponent;

    public LightHandler lightHandler;

    public Transform beamStart;

    /// <summary>
    /// Indexed by direction: 0 left, 1 top, 2 right.
    /// </summary>
    private Texture[] onIcons;

    private Texture offIcon;

    /// <summary>
    /// Filled in the inspector or by AssignNode; front is only pointed at, back only feeds power
    /// in.
    /// </summary>
    public PowerNode leftNode;
    public PowerNode rightNode;
    public PowerNode backNode;
    public PowerNode frontNode;

    private float rotateTimer = 0f;

    private int friendLayer;

    private SwitchTrigger switchTrigger;

    ////////////////////////////////////////////////////////////////////////////////////////////////////
    public void Awake() {
        friendLayer = LayerMask.NameToLayer("PlayersTeam1");

        // Cached because Start, Update and SetSink all drive the switch trigger.
        switchTrigger = (SwitchTrigger)GetComponent(typeof(SwitchTrigger));

        offIcon = (Texture)Resources.Load("MinimapIcons/PowerNode/PN_Off");


        // Three entries only, so direction must be 0, 1 or 2 whenever an on icon is looked up.
        onIcons = new Texture[3];
        onIcons[0] = (Texture)Resources.Load("MinimapIcons/PowerNode/PN_On_Left");
        onIcons[1] = (Texture)Resources.Load("MinimapIcons/PowerNode/PN_On_Top");
        onIcons[2] = (Texture)Resources.Load("MinimapIcons/PowerNode/PN_On_Right");
    }

    ////////////////////////////////////////////////////////////////////////////////////////////////////
    public void Start() {
        // Only the server decides the initial state; clients learn it from SyncParams.
        if (Network.isServer) {
            if (isSource) {
                isOn = true;
            }

            // The integer overload excludes the upper bound, so this yields 0, 1 or 2.
            direction = Random.Range(0, 3);

            switchTrigger.SetState(direction);

            // RPCMode.All also runs on the server, which applies lights and icons there too.
            networkView.RPC("SyncParams", RPCMode.All,
                direction, isOn);
        }
    }

    ////////////////////////////////////////////////////////////////////////////////////////////////////
    public void Update() {
        Quaternion newRotation = new Quaternion();

        // Sinks skip pointing entirely and never call SwitchingSequence.
        if (!isSink) {

            // Each case turns toward the neighbour on that side; 0 is left, 1 front, 2 right.
            switch (direction) {
                case 0:
                    // With no neighbour on this side, the switch trigger's SwitchingSequence is
                    // called on every frame the side stays empty.
                    if (leftNode) {
                        newRotation = Quaternion.FromToRotation(Vector3.forward, leftNode.transform.position - transform.position);
                        // Lerp with 2 × deltaTime eases rather than snaps: at 60 fps t is about
                        // 0.033, covering roughly 3% of the remaining angle per frame.
                        rotatingComponent.rotation = Quaternion.Lerp(rotatingComponent.rotation, newRotation, 2f * Time.deltaTime);


                        // The minimap line is only redrawn while the node is on, running from this
                        // node to the target.
                        MinimapLineIcon lineIcon = (MinimapLineIcon)GetComponent(typeof(MinimapLineIcon));
                        if (isOn && lineIcon) {
                            lineIcon.SetLineParams(transform.position, leftNode.transform.position);
                        }
                    }
                    else switchTrigger.SwitchingSequence(gameObject, NetworkViewID.unassigned);
                    break;
                case 1:
                // Any direction outside 0..2 falls through to the front neighbour.
                default:
                    if (frontNode) {
                        newRotation = Quaternion.FromToRotation(Vector3.forward, frontNode.transform.position - transform.position);
                        rotatingComponent.rotation = Quaternion.Lerp(rotatingComponent.rotation, newRotation, 2f * Time.deltaTime);


                        MinimapLineIcon lineIcon = (MinimapLineIcon)GetComponent(typeof(MinimapLineIcon));
                        if (isOn && lineIcon) {
                            lineIcon.SetLineParams(transform.position, frontNode.transform.position);
                        }
                    }
                    else switchTrigger.SwitchingSequence(gameObject, NetworkViewID.unassigned);
                    break;
                case 2:
                    if (rightNode) {
                        newRotation = Quaternion.FromToRotation(Vector3.forward, rightNode.transform.position - transform.position);
                        rotatingComponent.rotation = Quaternion.Lerp(rotatingComponent.rotation, newRotation, 2f * Time.deltaTime);


                        MinimapLineIcon lineIcon = (MinimapLineIcon)GetComponent(typeof(MinimapLineIcon));
                        if (isOn && lineIcon) {
                            lineIcon.SetLineParams(transform.position, rightNode.transform.position);
                        }
                    }
                    else switchTrigger.SwitchingSequence(gameObject, NetworkViewID.unassigned);
                    break;
            }
        }

        // Clients only animate; power is decided on the server.
        if (Network.isClient) {
            return;
        }


        // Update node power (server)
        if (!isSource) {
            // Lit if any non-sink lit neighbour points at this node: left with direction 2, back
            // with direction 1, or right with direction 0. A front neighbour never feeds power.
            bool shouldBeOn = false;

            if (leftNode && leftNode.isOn && !leftNode.isSink && leftNode.direction == 2) {
                shouldBeOn = true;
            }
            else if (backNode && backNode.isOn && !backNode.isSink && backNode.direction == 1) {
                shouldBeOn = true;
            }
            else if (rightNode && rightNode.isOn && !rightNode.isSink && rightNode.direction == 0) {
                shouldBeOn = true;
            }

            // Called every frame; TurnOn drops calls that change nothing.
            TurnOn(shouldBeOn);
        }
    }

    ////////////////////////////////////////////////////////////////////////////////////////////////////
    public void TurnOn(bool shouldBeOn) {
        // Only real changes go out, so the per-frame check does not flood the network.
        if (shouldBeOn == isOn) {
            return;
        }
        isOn = shouldBeOn;

        networkView.RPC("TurnOnRPC", RPCMode.All, isOn);
    }

    [RPC]
    ////////////////////////////////////////////////////////////////////////////////////////////////////
    public void TurnOnRPC(bool shouldBeOn) {
        isOn = shouldBeOn;
        lightHandler.SetScenery(shouldBeOn);

        // Beam emits at rate 5 only while on and not a sink; otherwise emission is stopped.
        if (beamStart && beamStart.GetComponent(typeof(ParticleSystem))) {
            if (isOn && !isSink) {
                ((ParticleSystem)beamStart.GetComponent(typeof(ParticleSystem))).emissionRate = 5;
            }
            else ((ParticleSystem)beamStart.GetComponent(typeof(ParticleSystem))).emissionRate = 0;
        }


        UpdateMMI();
    }

    ////////////////////////////////////////////////////////////////////////////////////////////////////
    public void UpdateMMI() {
        MinimapIcon minimapIcon = (MinimapIcon)GetComponent(typeof(MinimapIcon));

        if (minimapIcon) {
            if (isOn) {
                // An out-of-range direction would fail here, since onIcons holds three entries.
                minimapIcon.UpdateIcon(onIcons[direction]);
            }
            else {
                minimapIcon.UpdateIcon(offIcon);
            }
        }
    }

    ////////////////////////////////////////////////////////////////////////////////////////////////////
    public void SetSwitch(StateTrigger trig) {
        // Switches only act on the server, and a sink's direction never changes.
        if (Network.isClient) {
            return;
        }

        if (isSink) {
            return;
        }

        direction = trig.state;

        // Rebroadcasts the unchanged on state with the new direction so icons match on every peer.
        networkView.RPC("SyncParams", RPCMode.All, direction, isOn);
    }

    [RPC]
    ////////////////////////////////////////////////////////////////////////////////////////////////////
    public void SyncParams(int dir, bool on) {
        // Direction is stored before TurnOnRPC so UpdateMMI picks the icon for the new direction.
        direction = dir;
        SetDirectionRPC(dir);

        isOn = on;
        TurnOnRPC(on);
    }

    [RPC]
    ////////////////////////////////////////////////////////////////////////////////////////////////////
    public void SetDirectionRPC(int dir) {
        rotateTimer = Time.time;
    }

    [RPC]
    ////////////////////////////////////////////////////////////////////////////////////////////////////
    public void AssignNode(int dir, NetworkViewID nvid) {

        // Resolves a network id to a node; dir 0 is left, 1 front, 2 right, 3 back. Unknown ids,
        // non-node objects or other dir values are ignored.
        NetworkView nView = NetworkView.Find(nvid);

        if (nView) {

            if (nView.GetComponent(typeof(PowerNode))) {
                switch (dir) {
                    case 0:
                        leftNode = (PowerNode)nView.GetComponent(typeof(PowerNode));
                        break;
                    case 1:
                        frontNode = (PowerNode)nView.GetComponent(typeof(PowerNode));
                        break;
                    case 2:
                        rightNode = (PowerNode)nView.GetComponent(typeof(PowerNode));
                        break;
                    case 3:
                        backNode = (PowerNode)nView.GetComponent(typeof(PowerNode));
                        break;
                }

            }
        }
    }


    [RPC]
    ////////////////////////////////////////////////////////////////////////////////////////////////////
    public void SetSink() {
        // Runs on every peer: hides the rotating part, locks the switch and swaps every icon for
        // sink icons before refreshing the minimap.
        isSink = true;

        if (rotatingComponent) {
            rotatingComponent.gameObject.active = false;
        }

        switchTrigger.switchLocked = true;


        offIcon = (Texture)Resources.Load("MinimapIcons/PowerNode/PN_Off_Sink");
        onIcons[0] = (Texture)Resources.Load("MinimapIcons/PowerNode/PN_On_Sink");
        onIcons[1] = (Texture)Resources.Load("MinimapIcons/PowerNode/PN_On_Sink");
        onIcons[2] = (Texture)Resources.Load("MinimapIcons/PowerNode/PN_On_Sink");


        UpdateMMI();
    }

    ////////////////////////////////////////////////////////////////////////////////////////////////////
    public void OnPlayerConnected(NetworkPlayer _player) {
        // Unity calls this on the server when a player joins; resending to all gives the newcomer
        // the current direction and power state.
        networkView.RPC("SyncParams", RPCMode.All, direction, isOn);
    }
}
