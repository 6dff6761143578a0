/*
 * Drives a top-down camera pitched cameraAngle degrees. Methods steer nominalPosition, the resting
 * point, and Update moves the transform there, with jitter during a shake. Update then runs one
 * ZoomState: zooming moves along the view axis to the current zoom level's height, panning eases
 * to panDestination, and Idle handles zoom keys, following yourDude, the follow toggle and arrow
 * or edge scrolling. SetCamera and PanCamera clamp targets to cameraBounds, and the ToLookAt
 * variants first shift the target back so the given ground point is in view.
 */
using System;
using RuntimeServices = Boo.Lang.Runtime.RuntimeServices;
using UnityEngine;

[Serializable]
[AddComponentMenu("RTS_camera")]
public class RTSCamera : MonoBehaviour
{
    public float cameraAngle = 60f;
    public int cameraIncrement = 20;
    public float cameraSpeed = 1f;
    public int edgeMargin = 20;
    public int maxZoomLevel = 2;
    public GameObject yourDude;
    public float zoomTop = 12.5f;
    public float zoomBottom = 7.5f;
    public int zoomSpeed = 7;
    bool cameraFollow = true;
    float cameraFollowOffset = -2f;
    /// <summary>
    /// Limits on the camera's x and z; the Rect's y stands for world z.
    /// </summary>
    public Rect cameraBounds = new Rect(2f, 2f, 196f, 196f);
    ZoomState zoomStateVar;
    int zoomLevel;
    float sinCamAngle;
    float cosCamAngle;
    Vector3 panDestination;
    [HideInInspector]
    public Vector3 nominalPosition;
    [HideInInspector]
    public bool minimapDrag;
    bool shaking;
    float shakeMagnitude;
    float shakeTimer;

    public RTSCamera()
    {
        // Starts at the widest level, which matches the zoomTop height set in Awake.
        zoomLevel = maxZoomLevel;
    }

    new public void Awake()
    {
        Quaternion rotation = transform.rotation;
        rotation.eulerAngles = new Vector3(cameraAngle, 0, 0);
        transform.rotation = rotation;
        Vector3 position = transform.position;
        position.y = zoomTop;
        transform.position = position;
        nominalPosition = transform.position;
        zoomStateVar = ZoomState.Idle;
        // Cached for moving along the view axis; at 60°, a zoom changes height by 0.866·zoomSpeed
        // and z by 0.5·zoomSpeed per second.
        sinCamAngle = Mathf.Sin(cameraAngle * Mathf.Deg2Rad);
        cosCamAngle = Mathf.Cos(cameraAngle * Mathf.Deg2Rad);
    }

    new public void Update()
    {
        // A shake eases toward random points within shakeMagnitude of nominalPosition and spends
        // its last 0.1 s easing back. For example, StartShake(0.5, 0.3) at t=10 jitters until 10.4
        // and settles until 10.5.
        if (shaking)
            if (Time.time <= shakeTimer)
                if (Time.time <= shakeTimer - 0.1f)
                    transform.position = Vector3.Lerp(transform.position, nominalPosition + UnityEngine.Random.insideUnitSphere * shakeMagnitude, 5 * Time.deltaTime);
                else
                    transform.position = Vector3.Lerp(transform.position, nominalPosition, 5 * Time.deltaTime);
            else
                shaking = false;
        else
            transform.position = nominalPosition;
        KeyCode[] keyBindings = NetworkLevelLoad.networkLevelLoad.GetKeyBindings();
        if (zoomStateVar == ZoomState.ZoomingOut)
            if (nominalPosition.y <= zoomLevel * (zoomTop - zoomBottom) / maxZoomLevel + zoomBottom)
            {
                nominalPosition.y += sinCamAngle * zoomSpeed * Time.deltaTime;
                nominalPosition.z -= cosCamAngle * zoomSpeed * Time.deltaTime;
            }
            else
                zoomStateVar = ZoomState.Idle;
        else if (zoomStateVar == ZoomState.ZoomingIn)
            if (nominalPosition.y >= zoomLevel * (zoomTop - zoomBottom) / maxZoomLevel + zoomBottom)
            {
                nominalPosition.y -= sinCamAngle * zoomSpeed * Time.deltaTime;
                nominalPosition.z += cosCamAngle * zoomSpeed * Time.deltaTime;
            }
            else
                zoomStateVar = ZoomState.Idle;
        else if (zoomStateVar == ZoomState.Panning)
        {
            // Each frame closes a Time.deltaTime fraction of the remaining gap, and panning ends
            // within one unit of the destination.
            if ((panDestination - nominalPosition).sqrMagnitude > 1)
                nominalPosition = Vector3.Lerp(nominalPosition, panDestination, Time.deltaTime);
            else
                zoomStateVar = ZoomState.Idle;
        }
        else
        {
            // Zoom keys work only between heights 5 and 15. At the end level zoomLevel stays the
            // same, so the target height does not change.
            if (Input.GetKey(keyBindings[(int)InputKey.ZoomIn]) && nominalPosition.y >= 5f && zoomStateVar == ZoomState.Idle)
            {
                zoomStateVar = ZoomState.ZoomingIn;
                if (zoomLevel > 0)
                    zoomLevel--;
            }
            else if (Input.GetKey(keyBindings[(int)InputKey.ZoomOut]) && nominalPosition.y <= 15f && zoomStateVar == ZoomState.Idle)
            {
                zoomStateVar = ZoomState.ZoomingOut;
                if (zoomLevel < maxZoomLevel)
                    zoomLevel++;
            }
            else
            {
                // Holding Sp without V, or follow mode, pins the camera on yourDude each frame
                // unless the minimap is being dragged.
                if (Input.GetKey(keyBindings[(int)InputKey.Sp]) & !Input.GetKey(keyBindings[(int)InputKey.V]) || cameraFollow)
                    if (!minimapDrag && yourDude)
                    {
                        // At height 12.5 and 60°, 12.5/tan 60° ≈ 7.2, so a dude at z=50 puts the
                        // camera at z≈40.8 after the −2 offset.
                        Vector2 lookAt = new Vector2(yourDude.transform.position.x, yourDude.transform.position.z - nominalPosition.y / Mathf.Tan(Mathf.PI / 180 * cameraAngle) + cameraFollowOffset);
                        SetCamera(lookAt);
                    }
                // Releasing Y toggles follow mode, but not while a UI input has focus or before
                // the level starts.
                if (!UICamera.inputHasFocus)
                    if (Input.GetKeyUp(keyBindings[(int)InputKey.Y]))
                        if (LevelManager.levelManager.levelStarted)
                            cameraFollow = !cameraFollow;
                if (cameraFollow)
                    return;
                // With the defaults this Lerp moves about 20 units per second, and the bounds are
                // checked before each step.
                if ((Input.GetKey(KeyCode.UpArrow) || Input.mousePosition.y > Screen.height - edgeMargin) && nominalPosition.z < cameraBounds.yMax)
                    nominalPosition.z = Mathf.Lerp(nominalPosition.z, nominalPosition.z + cameraIncrement, cameraSpeed * Time.deltaTime);
                else if ((Input.GetKey(KeyCode.DownArrow) || Input.mousePosition.y < edgeMargin) && nominalPosition.z > cameraBounds.yMin)
                    nominalPosition.z = Mathf.Lerp(nominalPosition.z, nominalPosition.z - cameraIncrement, cameraSpeed * Time.deltaTime);
                // A move to the right returns at once, so left is checked only when the camera
                // does not move right.
                if (Input.GetKey(KeyCode.RightArrow) || Input.mousePosition.x > Screen.width - edgeMargin)
                    if (nominalPosition.x < cameraBounds.xMax)
                    {
                        nominalPosition.x = Mathf.Lerp(nominalPosition.x, nominalPosition.x + cameraIncrement, cameraSpeed * Time.deltaTime);
                        return;
                    }
                if (Input.GetKey(KeyCode.LeftArrow) || Input.mousePosition.x < edgeMargin)
                {
                    if (nominalPosition.x > cameraBounds.xMin)
                        nominalPosition.x = Mathf.Lerp(nominalPosition.x, nominalPosition.x - cameraIncrement, cameraSpeed * Time.deltaTime);
                    return;
                }
            }
        }
    }

    new public void setYourDude(GameObject player)
    {
        yourDude = player;
    }

    public void SetCamera(Vector2 position)
    {
        // The Vector2's y is world z, and the height stays unchanged.
        position.x = Mathf.Clamp(position.x, cameraBounds.xMin, cameraBounds.xMax);
        position.y = Mathf.Clamp(position.y, cameraBounds.yMin, cameraBounds.yMax);
        nominalPosition.x = position.x;
        nominalPosition.z = position.y;
    }

    new public void SetCameraToLookAt(Vector2 position)
    {
        // Moves the target back by height/tan(cameraAngle), the ground distance to where the view
        // centre meets the ground, plus cameraFollowOffset.
        Vector2 lookAt = new Vector2(position.x, position.y - nominalPosition.y / Mathf.Tan(Mathf.PI / 180 * cameraAngle) + cameraFollowOffset);
        SetCamera(lookAt);
    }

    new public void PanCamera(Vector2 position)
    {
        position.x = Mathf.Clamp(position.x, cameraBounds.xMin, cameraBounds.xMax);
        position.y = Mathf.Clamp(position.y, cameraBounds.yMin, cameraBounds.yMax);
        panDestination.x = position.x;
        panDestination.z = position.y;
        // Panning keeps the current height; until it ends, Update ignores zoom and scroll input.
        panDestination.y = nominalPosition.y;
        zoomStateVar = ZoomState.Panning;
    }

    new public void PanCameraToLookAt(Vector2 position)
    {
        Vector2 lookAt = new Vector2(position.x, position.y - nominalPosition.y / Mathf.Tan(Mathf.PI / 180 * cameraAngle) + cameraFollowOffset);
        PanCamera(lookAt);
    }

	[RPC()]
	new public void StartShake(float duration, float magnitude)
	{
		shaking = true;
		// A new call restarts the timer and replaces the magnitude.
		shakeTimer = Time.time + duration;
		shakeMagnitude = magnitude;
	}

}
