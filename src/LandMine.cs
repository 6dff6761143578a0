/*
 * Runs a player-owned mine that its owner arms, sets off or reveals with mouse and key input.
 * Update reads the owner's clicks and V combinations, and SendInput finds the networked object
 * under the cursor and forwards everything to the server. On the server, SendUserInput then arms
 * the mine, drops its health to -10, or uncloaks it and broadcasts ArmedAnimation. ArmedAnimation
 * makes the child light pulse and plays an alert sound on every peer.
 */
using System;
using MasterAudio = DarkTonic.MasterAudio.MasterAudio;
using UnityEngine;

[Serializable]
[RequireComponent(typeof(CharacterStatus))]
public class LandMine : MonoBehaviour
{
    /// <summary>
    /// When false, the mine shows as armed from Awake, and Update handles no input.
    /// </summary>
    public bool controlExplosion = true;
    bool armed;
    Light _light;
    int lightIntensity = 1;
    int lightFrequency = 1;
    InputKey lastButtonUp;
    [HideInInspector]
    public NetworkPlayer player;
    CharacterStatus status;
    CharacterSkill skills;
    int groundLayer;
    int clickableMask;
    new public void Awake()
    {
        status = (CharacterStatus)GetComponent(typeof(CharacterStatus));
        skills = (CharacterSkill)GetComponent(typeof(CharacterSkill));
        status.humanControlled = true;
        status.charInput = this;
        groundLayer = LayerMask.NameToLayer("Ground");
        // SendInput can only pick objects on the PlayersTeam1 layer.
        clickableMask = 1 << LayerMask.NameToLayer("PlayersTeam1");
        _light = (Light)GetComponentInChildren(typeof(Light));
        // Zero intensity keeps the light dark until ArmedAnimation raises it.
        lightIntensity = 0;
        if (!controlExplosion)
        {
            status.cloaked = false;
            networkView.RPC("ArmedAnimation", RPCMode.All, new object[0]);
        }
    }

    new public void Start()
    {
        skills.ApplyPassiveSkill(5);
    }

    new public void Update()
    {
        // Intensity is L + 2L·sin(f·t). At L=0 the light stays dark; after ArmedAnimation (L=4,
        // f=3) it swings between -4 and 12 at 3 radians per second.
        _light.intensity = lightIntensity + (2 * lightIntensity) * Mathf.Sin(lightFrequency * Time.time);
        if (!controlExplosion)
            return;
        // The player field is set here from status and is what SendInput forwards.
        player = status.networkPlayer;
        if (Network.player != player)
            return;
        KeyCode[] keyBindings = NetworkLevelLoad.networkLevelLoad.GetKeyBindings();
        Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);
        RaycastHit raycastHit = new RaycastHit();
        Vector3 groundPoint = new Vector3();
        // Casts only onto the Ground layer and takes the hit point as the input point.
        Physics.Raycast(ray, out raycastHit, float.PositiveInfinity, 1 << (groundLayer & 31));
        groundPoint = raycastHit.point;
        int key = 0;
        // A left-button release takes priority; A or S count only while V is held.
        if (Input.GetKeyUp(KeyCode.Mouse0))
        {
            key = (int)InputKey.LeftButton;
            SendInput(key, groundPoint);
            lastButtonUp = InputKey.None;
        }
        else if (Input.GetKey(keyBindings[(int)InputKey.V]))
            if (Input.GetKeyDown(keyBindings[(int)InputKey.A]))
            {
                key = (int)InputKey.A;
                lastButtonUp = InputKey.A;
                SendInput(key, groundPoint);
            }
            else if (Input.GetKeyDown(keyBindings[(int)InputKey.S]))
            {
                key = (int)InputKey.S;
                lastButtonUp = InputKey.S;
                SendInput(key, groundPoint);
            }
    }

    public void SendInput(int inputKey, Vector3 inputPoint)
    {
        GameObject go = null;
        RaycastHit raycastHit = new RaycastHit();
        Vector3 position = Camera.main.transform.position;
        Vector3 direction = inputPoint - position;
        // A thin ray is tried first, then a 0.5-radius capsule with both ends at the camera, each
        // out to 50 units, to catch clicks just beside a target.
        if (Physics.Raycast(position, direction, out raycastHit, 50, clickableMask))
            go = raycastHit.collider.gameObject;
        else if (Physics.CapsuleCast(position, position, 0.5f, direction, out raycastHit, 50, clickableMask))
            go = raycastHit.collider.gameObject;
        NetworkViewID viewID;
        if (go && (NetworkView)go.GetComponent(typeof(NetworkView)))
            viewID = ((NetworkView)go.GetComponent(typeof(NetworkView))).viewID;
        else
            viewID = NetworkViewID.unassigned;
        // The server handles its own input directly; a client sends the same arguments to the
        // server by RPC.
        if (Network.isServer)
            SendUserInput(inputKey, inputPoint, position, player, viewID);
        else
            networkView.RPC("SendUserInput", RPCMode.Server, new object[]{inputKey, inputPoint, position, player, viewID});
    }

    // only the owner's input is taken; a direct call on the server has the server as its sender
    [RPC()]
    public void SendUserInput(int inputKey, Vector3 mousePoint, Vector3 cameraPoint, NetworkPlayer networkPlayer, NetworkViewID selectedObjectNVID, NetworkMessageInfo info = new NetworkMessageInfo())
    {
        // The networkPlayer argument plays no part in this check; only the sender in info counts.
        if (Network.isClient || info.sender != status.networkPlayer)
            return;
        GameObject selectedObject = null;
        if (selectedObjectNVID != NetworkViewID.unassigned && NetworkView.Find(selectedObjectNVID))
            selectedObject = NetworkView.Find(selectedObjectNVID).gameObject;
        // A left-button release on the mine itself arms it, a second such release sets health to
        // -10, and a release anywhere else disarms it.
        if (inputKey == (int)InputKey.LeftButton)
            if (selectedObjectNVID == networkView.viewID)
                if (armed)
                    status.health = -10f;
                else
                    armed = true;
            else
                armed = false;
        else if (inputKey == (int)InputKey.A)
            status.health = -10f;
        else if (inputKey == (int)InputKey.S)
        {
            // RPCMode.All runs ArmedAnimation on every peer, this server included.
            status.cloaked = false;
            networkView.RPC("ArmedAnimation", RPCMode.All, new object[0]);
        }
    }

    [RPC()]
    public void ArmedAnimation()
    {
        lightIntensity = 4;
        lightFrequency = 3;
        MasterAudio.PlaySound3DAtVector3("Summons", transform.position, 1.0f, null, 0, "MineAlert");
    }
}
