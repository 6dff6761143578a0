/*
 * Recenters the main RTS camera on this object while its owning player holds the Sp and V bindings
 * together.
 */
using System;
using UnityEngine;

[Serializable]
[RequireComponent(typeof(CharacterStatus))]
public class CyborgBot : MonoBehaviour
{
    public CyborgBot()
    {
    }

    new public void Update()
    {
        KeyCode[] keyBindings = NetworkLevelLoad.networkLevelLoad.GetKeyBindings();
        // Only the client whose Network.player matches the CharacterInput's player moves its
        // camera, and nothing happens if the main camera has no RTSCamera.
        if (Input.GetKey(keyBindings[(int)InputKey.Sp]) && Input.GetKey(keyBindings[(int)InputKey.V]) && (Network.player == ((CharacterInput)GetComponent(typeof(CharacterInput))).player) && (RTSCamera)Camera.main.GetComponent(typeof(RTSCamera)))
            ((RTSCamera)Camera.main.GetComponent(typeof(RTSCamera))).SetCameraToLookAt(new Vector2(transform.position.x, transform.position.z));
    }
}
