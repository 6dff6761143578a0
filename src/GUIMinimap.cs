/*
 * Keeps a minimap texture in step with the world. Each frame it moves a camera box and every
 * registered icon to the minimap points that match their world x and z. It also turns presses and
 * drags on the minimap back into world points. Nothing moves until the coroutine started in Start
 * finds a loaded level with a minimap image and reads the widget sizes. Left drags move the RTS
 * camera, a Shift left release sends a ping, and a right release sends a move order when minimap
 * moves are enabled.
 */
using UnityEngine;
using System.Collections;

[System.Serializable] public class GUIMinimap : MonoBehaviour {
	public Transform cameraBox;
	/// <summary>
	/// Holds MinimapIcon entries, or null for removed ones. Positions in this array are the handles
	/// that AddToMinimap gives out.
	/// </summary>
	[HideInInspector] public UnityScript.Lang.Array minimapArray = new UnityScript.Lang.Array();
	private CharacterInput charInput;

	/// <summary>
	/// Drawing dimensions of the minimap widget: x and z are the left and right edges, y and w the
	/// bottom and top.
	/// </summary>
	private Vector4 minimapDim;
	private Vector2 minimapSize;
	private Vector2 mapBounds;
	private Vector2 cameraBoxSize;
	
	private bool minimapSet = false;
	private bool dragCamera = false;
	
	public void Start(){
		StartCoroutine(Initialize());
	}
	
	public IEnumerator Initialize(){
		while (!LevelManager.levelManager || !LevelManager.levelManager.levelLoaded || !LevelManager.levelManager.minimapImage) yield return null;
			
		((UITexture)GetComponent(typeof(UITexture))).mainTexture = LevelManager.levelManager.minimapImage;
		
		minimapDim = ((UITexture)GetComponent(typeof(UITexture))).drawingDimensions;
		minimapSize = new Vector2(minimapDim.z - minimapDim.x, minimapDim.w - minimapDim.y);
		mapBounds = LevelManager.levelManager.mapBounds;
		cameraBoxSize.x = ((UIWidget)cameraBox.GetComponent(typeof(UIWidget))).drawingDimensions.z - ((UIWidget)cameraBox.GetComponent(typeof(UIWidget))).drawingDimensions.x;
		cameraBoxSize.y = ((UIWidget)cameraBox.GetComponent(typeof(UIWidget))).drawingDimensions.w - ((UIWidget)cameraBox.GetComponent(typeof(UIWidget))).drawingDimensions.y;
		minimapSet = true;
	}

	public void Update(){
		if (!minimapSet) return;
		//Update camera box
		Vector3 cameraPosition = Camera.main.transform.position;
		Vector2 minimapPosition = new Vector2();
		// World x is scaled to the minimap. With mapBounds.x 200 and a minimap 100 wide, a camera
		// at x 50 puts the box at 25.
		minimapPosition.x = (cameraPosition.x) / mapBounds.x * minimapSize.x;
		if (Camera.main.GetComponent(typeof(RTSCamera))) {
			// A tilted RTS camera looks at ground ahead of itself, so its height divided by the
			// tangent of its angle is added to z. A height of 20 at 45 degrees adds 20.
			minimapPosition.y = (cameraPosition.z + cameraPosition.y / Mathf.Tan(Mathf.Deg2Rad*((RTSCamera)Camera.main.GetComponent(typeof(RTSCamera))).cameraAngle)) / mapBounds.y * minimapSize.y; 
		} else {
			// Without an RTS camera, this works out to the scaled z plus half the minimap height.
			minimapPosition.y = minimapSize.y + Camera.main.transform.position.z / mapBounds.y * minimapSize.y - minimapSize.y / 2;
		}

		
		Vector3 cameraBoxPosition = cameraBox.localPosition;
		// Clamping half the box size in from each edge keeps the whole box inside the minimap.
		cameraBoxPosition.x = Mathf.Clamp(minimapPosition.x, minimapDim.x + cameraBoxSize.x / 2, minimapDim.z - cameraBoxSize.x / 2);
		cameraBox.localPosition = cameraBoxPosition;
		cameraBoxPosition = cameraBox.localPosition;
		cameraBoxPosition.y = Mathf.Clamp(minimapPosition.y, minimapDim.y + cameraBoxSize.y / 2, minimapDim.w - cameraBoxSize.y / 2);
		cameraBox.localPosition = cameraBoxPosition;
		
		foreach (object iconEntry in minimapArray) {
			MinimapIcon minimapIcon = (MinimapIcon)iconEntry;
			// Skips null slots left by RemoveFromMinimap and icons whose objects were destroyed.
			if (minimapIcon){
				minimapPosition.x = minimapIcon.transform.position.x / mapBounds.x * minimapSize.x;
				minimapPosition.y = minimapIcon.transform.position.z / mapBounds.y * minimapSize.y;
				
				Vector3 iconBoxPosition = minimapIcon.GUIObject.transform.localPosition;
				// Icons are clamped to the minimap edges themselves, so an icon outside the map
				// bounds sits on the border.
				iconBoxPosition.x = Mathf.Clamp(minimapPosition.x, minimapDim.x, minimapDim.z);
				minimapIcon.GUIObject.transform.localPosition = iconBoxPosition;
				
				iconBoxPosition = minimapIcon.GUIObject.transform.localPosition;
				iconBoxPosition.y = Mathf.Clamp(minimapPosition.y, minimapDim.y, minimapDim.w);
				minimapIcon.GUIObject.transform.localPosition = iconBoxPosition;
			}
		}
		
	}

	public int AddToMinimap(MinimapIcon icon){
		if (icon) {
			minimapArray.Add(icon);
			// The new icon's handle is the last slot. A null icon is not stored and gets -1.
			return minimapArray.length - 1;
		} else {
			return -1;
		}
	}
	
	public bool RemoveFromMinimap(int index){
		// Returns false for an index out of range, or for a slot already emptied or holding a
		// destroyed icon.
		if (index >= 0 && index < minimapArray.length && (minimapArray[index] as UnityEngine.Object)) {
			//the slot stays, so the indices handed out keep their icons
			minimapArray[index] = null;
			return true;
		} else {
			return false;
		}
	}
	
	public void SetAvatar(object input){
		charInput = (CharacterInput)input;
	}
	
	public void OnDrag(Vector2 delta) {	
		//This line is to filter out drags from OnDrop being sent to this script
		if (UICamera.lastHit.collider != collider) return;
		
		KeyCode[] keyBindings = NetworkLevelLoad.networkLevelLoad.GetKeyBindings();
		
		// In NGUI, touch ID -1 is the left mouse button. Holding Shift leaves the gesture to the
		// ping sent on release.
		if (UICamera.currentTouchID == -1 && !Input.GetKey(keyBindings[(int)InputKey.Shift])) {
			//Camera movement goes here
			Vector3 hitPos = transform.InverseTransformPoint(UICamera.lastHit.point);
			Vector2 cameraDest = new Vector2();
			// The hit point in the minimap's local space is clamped to 0 through the minimap size,
			// then scaled to world units. This is the reverse of the mapping in Update.
			cameraDest.x = Mathf.Clamp(hitPos.x, 0, minimapSize.x) / minimapSize.x * mapBounds.x ;
			cameraDest.y = Mathf.Clamp(hitPos.y, 0, minimapSize.y) / minimapSize.y * mapBounds.y;
			// Subtracting height over tangent undoes the forward shift added in Update, so the
			// camera ends up looking at the clicked point.
			if (Camera.main.GetComponent(typeof(RTSCamera))) cameraDest.y -= Camera.main.transform.position.y / Mathf.Tan(Mathf.Deg2Rad*((RTSCamera)Camera.main.GetComponent(typeof(RTSCamera))).cameraAngle); 
			if (Camera.main.GetComponent(typeof(RTSCamera))) ((RTSCamera)Camera.main.GetComponent(typeof(RTSCamera))).SetCamera(cameraDest);
		}
	}
	
	public void OnPress(bool isDown) {
		if (charInput) charInput.SetClickBlocker();
		if (isDown == true) {
			// A press moves the camera at once, before any drag arrives, and marks the RTS camera
			// as dragged from the minimap.
			OnDrag(Vector2.zero);
			if (Camera.main.GetComponent(typeof(RTSCamera))) ((RTSCamera)Camera.main.GetComponent(typeof(RTSCamera))).minimapDrag = true;
		} else {
			KeyCode[] keyBindings = NetworkLevelLoad.networkLevelLoad.GetKeyBindings();
			
			if (charInput) {
				Vector3 hitPos = transform.InverseTransformPoint(UICamera.lastHit.point);
				Vector2 dest = new Vector2();
				//Ping goes here
				if (UICamera.currentTouchID == -1) {
					if (Input.GetKey(keyBindings[(int)InputKey.Shift])) {
						dest.x = Mathf.Clamp(hitPos.x, 0, minimapSize.x) / minimapSize.x * mapBounds.x;
						dest.y = Mathf.Clamp(hitPos.y, 0, minimapSize.y) / minimapSize.y * mapBounds.y;
						charInput.networkView.RPC("PingMinimap", RPCMode.All, new Vector3(dest.x, 0, dest.y));
					}
				} else if (UICamera.currentTouchID == -2) {
					//Right click goes here
					if (NetworkLevelLoad.networkLevelLoad.GetMinimapMove()) {
						dest.x = Mathf.Clamp(hitPos.x, 0, minimapSize.x) / minimapSize.x * mapBounds.x;
						dest.y = Mathf.Clamp(hitPos.y, 0, minimapSize.y) / minimapSize.y * mapBounds.y;
						
						// The server applies the move directly; a client asks the server through
						// an RPC.
						if (Network.isServer) {
							charInput.RightClickMinimap(new Vector3(dest.x, 0, dest.y));
						} else {
							charInput.networkView.RPC("RightClickMinimap", RPCMode.Server, new Vector3(dest.x, 0, dest.y));
						}
					}
				}
			}
			if (Camera.main.GetComponent(typeof(RTSCamera))) ((RTSCamera)Camera.main.GetComponent(typeof(RTSCamera))).minimapDrag = false;	
		}
	}
}
