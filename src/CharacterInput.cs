/*
 * Turns this character's mouse and keyboard state into numeric control codes each frame, finds the
 * object under the cursor, and sends the code with the ground point, camera position and the
 * target's network view ID to the server. The server runs it directly; a client sends it by RPC.
 * On the server, SendUserInput accepts input only from the character's owning network player and
 * dispatches it to CharacterStatus commands, CharacterSkill button handlers or item use. Feedback
 * such as the selection cursor and error sounds is sent back to that player. lastButtonUp,
 * blockClick, rtsControl and quickCast are shared between Update and SendInput and decide which
 * branch a click takes. Start must run before Update, because the component references and layer
 * masks are set there.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

[System.Serializable]
[RequireComponent(typeof(CharacterStatus))]
public class CharacterInput : MonoBehaviour
{
	/// <summary>
	/// Remembers the macro slot last released, or pressed under quickCast. A later qualifying
	/// left-mouse release sends this slot instead of a plain click and then resets it to None, so a
	/// skill key followed by a click casts at the click point.
	/// </summary>
	private InputKey lastButtonUp;
	public GameObject selectionCursorPrefab;
	/// <summary>
	/// Instance created by SelectionCursor and parented to the selected unit. It is destroyed and
	/// recreated on every new selection.
	/// </summary>
	private GameObject selectionCursor;
	public GameObject mouseOverCursorPrefab;
	/// <summary>
	/// A single decal instance that is reused. It is shown under a hovered target and hidden when
	/// nothing is hit.
	/// </summary>
	private GameObject mouseOverCursor;
	/// <summary>
	/// The move and attack particle objects are detached from the character in Start and
	/// repositioned by ParticleCursor.
	/// </summary>
	public GameObject moveParticle;
	public GameObject attackParticle;

	[HideInInspector]
	public ObjectiveArrow pingArrow;

	[HideInInspector]
	public NetworkPlayer player;
	[HideInInspector]
	public GameObject selectedUnit;
	private CharacterStatus status;
	private CharacterSkill skills;
	/// <summary>
	/// Bit masks built in Start from layer names. A layer is tested with (mask.value &amp; 1
	/// &lt;&lt; layer) != 0.
	/// </summary>
	private LayerMask clickableMask, enemyMask, friendMask, unwalkableMask;
	/// <summary>
	/// Plain layer indices, shifted into masks where they are used.
	/// </summary>
	private int groundLayer, nguiLayer;
	/// <summary>
	/// Frame counter that suppresses clicks. Update decrements it once per call, and mouse handling
	/// runs only when it is zero or below.
	/// </summary>
	private int blockClick;
	
	/// <summary>
	/// Minimum seconds between repeated sends while a mouse button is held in the non-RTS scheme.
	/// rpgControlTimer holds the Time.time after which the next repeat may go out.
	/// </summary>
	private float rpgControlPeriod;
	private float rpgControlTimer;
	
	/// <summary>
	/// Loaded once in Start, and only for the avatar.
	/// </summary>
	private Texture2D friendCursor, enemyCursor, itemCursor, switchCursor;
	
	[HideInInspector]
	public bool quickCast;
	[HideInInspector]
	public bool minimapMove;
	[HideInInspector]
	public bool rtsControl;
	
	public CharacterInput()
	{
		// Unity constructs the component itself, so the 0.2 second repeat period is in place
		// before Start runs.
		rpgControlPeriod = 0.2f;
	}
	
	public virtual void Start()
	{
		status = (CharacterStatus)GetComponent(typeof(CharacterStatus));
		// CharacterSkill is not a required component, so skills can be null; most call sites check
		// it first.
		skills = (CharacterSkill)GetComponent(typeof(CharacterSkill));
		// Marks the character as human-driven and links the status back to this component.
		status.humanControlled = true;
		status.charInput = this;
		
		// Unparenting keeps the effects at their world position while the character moves.
		if (moveParticle)
			moveParticle.transform.parent = null;
		if (attackParticle)
			attackParticle.transform.parent = null;
		
		// Shifting 1 by a layer index gives that layer's single bit. friendMask ORs two such bits.
		enemyMask = 1 << LayerMask.NameToLayer("Zombies");
		friendMask = 1 << LayerMask.NameToLayer("PlayersTeam1") | 1 << LayerMask.NameToLayer("NPCHuman");
		
		groundLayer = LayerMask.NameToLayer("Ground");
		// SendInput's target raycasts can hit only these layers.
		clickableMask = 1 << LayerMask.NameToLayer("PlayersTeam1") | 1 << LayerMask.NameToLayer("Zombies") | 1 << LayerMask.NameToLayer("NPCHuman") | 1 << LayerMask.NameToLayer("Items") | 1 << LayerMask.NameToLayer("Clickable");
		unwalkableMask = 1 << LayerMask.NameToLayer("Obstacles") | 1 << LayerMask.NameToLayer("BlockPathing");
		nguiLayer = LayerMask.NameToLayer("NGUI");
		
		//cursors
		if (status.isAvatar)
		{
			if (mouseOverCursorPrefab)
			{
				// The decal is instantiated once and hidden until SendInput finds a target.
				mouseOverCursor = (GameObject)Instantiate(mouseOverCursorPrefab, transform.position, Quaternion.identity);
				mouseOverCursor.active = false;
			}
			
			// Each texture is loaded only if it was not already assigned.
			if (!friendCursor)
				friendCursor = (Texture2D)Resources.Load("Cursor/FriendCursor");
			
			if (!enemyCursor)
				enemyCursor = (Texture2D)Resources.Load("Cursor/EnemyCursor");
			
			if (!itemCursor)
				itemCursor = (Texture2D)Resources.Load("Cursor/ItemCursor");
			
			if (!switchCursor)
				switchCursor = (Texture2D)Resources.Load("Cursor/SwitchCursor");
		}
	}
	
	//create the arrow only on the avatar object
	public virtual void CreatePingArrow(Color _color, string _string)
	{
		// If the prefab cannot be loaded, no arrow is created and pinging stays inert.
		GameObject arrowPrefab = (GameObject)Resources.Load("Utility/Arrows/PingArrow");
		
		if (arrowPrefab)
		{
			GameObject arrow = (GameObject)Instantiate(arrowPrefab, this.transform.position, this.transform.rotation);
			pingArrow = (ObjectiveArrow)arrow.GetComponent(typeof(ObjectiveArrow));
			// Detached and reset to identity rotation so the arrow stays where it is pinged
			// instead of following the character. It starts hidden until PingMinimap turns it on.
			pingArrow.transform.parent = null;
			pingArrow.transform.rotation = Quaternion.identity;
			
			pingArrow.SetArrowColor(_color);
			pingArrow.SetMinimapIcon(_string);
			
			pingArrow.TurnOff();
		}
	}
	
	public virtual void Update()
	{
		// Re-read every frame so that the ownership check below uses the current owner.
		player = status.networkPlayer;
		
		//NPC's shouldn't be reading custom macros
		if (Network.player != player)
			return;
		
		//allow the client to block clicking for a short period
		//as a way to block a few select characters held down keys that
		//continue sending messages after the character opens a menu
		if (blockClick > 0)
			blockClick--;
		
		// The bindings array is indexed by position; entries 1 to 13 are the macro slots used in
		// the loops below.
		KeyCode[] keys = NetworkLevelLoad.networkLevelLoad.GetKeyBindings();
		
		// A non-avatar character reads input only while the key at index 20 is held, whereas the
		// avatar reads input every frame.
		if (!status.isAvatar && !Input.GetKey(keys[20])) //ctrl
			return;
		
		Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);
		RaycastHit hit = new RaycastHit();
		Vector3 mousePoint = Vector3.zero;
		// Ground-only ray. When it misses, hit keeps its default value, so mousePoint is the zero
		// vector.
		Physics.Raycast(ray, out hit, Mathf.Infinity, 1 << groundLayer);
		mousePoint = hit.point;
		
		// True while the pointer is over a UI element. The mouse branches are then skipped, but
		// keyboard macros below are still read.
		bool overNGUI = UICamera.Raycast(Input.mousePosition);
		
		if (status.isAvatar && Input.GetKey(keys[20])) //ctrl
		{
			// A code of -1 is never sent to the server, because SendInput forwards only positive
			// codes, but the call still refreshes the hover cursor and decal.
			SendInput(-1, false, mousePoint);
		}
		else
		{
			// keyDown is passed into SendInput's keyUp parameter, so true sends SkillButton and
			// ItemButton down their release path.
			int controlCode = 0;
			bool keyDown = true;
		
			if (!overNGUI && blockClick <= 0)
			{
				//pinging - check this first
				if (status.isAvatar && Input.GetKey(keys[21]))
				{
					// A ping fires on release of key 14 or 15 while key 21 is held. It goes to all
					// peers and ends this frame's input handling.
					if (Input.GetKeyUp(keys[14]) || Input.GetKeyUp(keys[15]))
					{
						if (pingArrow)
						{
							networkView.RPC("PingMinimap", RPCMode.All, mousePoint);
							return;
						}
					}
				}
				
				// The RTS scheme acts only on mouse button releases.
				if (rtsControl)
				{
					if (Input.GetKeyUp(KeyCode.Mouse0))
					{
						// Example: without quickCast, releasing slot 3 sends code 3 with false,
						// which shows the indicator, and stores 3. The next left release sends 3
						// with true, casting at the click, and clears lastButtonUp. With
						// quickCast, a left release always selects.
						if (quickCast)
							controlCode = (int)InputKey.LeftButton;
						else
							if (lastButtonUp != InputKey.None)
								controlCode = (int)lastButtonUp;
						else
							controlCode = (int)InputKey.LeftButton; //default
						
						//block non avatars from selecting
						if (controlCode == (int)InputKey.LeftButton && !status.isAvatar)
							return;
						
						keyDown = true;
						
						if (skills)
							skills.DestroyCursor();
						
						SendInput(controlCode, keyDown, mousePoint);
						// Cleared so that the next left release selects again.
						lastButtonUp = InputKey.None;
						return;
					}
					else if (Input.GetKeyUp(KeyCode.Mouse1))
					{
						keyDown = true;
						// A right release always sends RightButton. The cast indicator is removed
						// only when a non-quick macro was pending.
						controlCode = (int)InputKey.RightButton;
						
						//disable cast indicator if single cast
						if (!quickCast && lastButtonUp != InputKey.None)
						{
							if (skills)
								skills.DestroyCursor();
						}
						
						SendInput(controlCode, keyDown, mousePoint);
						lastButtonUp = InputKey.None;
						return;
					}
				}
				else
				{
					//AOE styled not actively under an rts control (experimental)
					bool rightMouseOption = false;
					// Set on a fresh press or release this frame, which lets that frame bypass the
					// repeat timer below.
					if (Input.GetKeyUp(KeyCode.Mouse0) || Input.GetKeyDown(KeyCode.Mouse0) || Input.GetKeyDown(KeyCode.Mouse1))
						rightMouseOption = true;
							
					// Example: a held button sent at Time.time 10.0 sets the timer to 10.2.
					// Further sends wait until Time.time exceeds 10.2, unless a new press or
					// release happens first.
					if (rightMouseOption || Time.time > rpgControlTimer)
					{
						//can consider engaging in right mouse hold to auto attack
						if (Input.GetKey(KeyCode.Mouse1))
						{
							// Holding the right button repeats SecondaryRight at most once per
							// period.
							rpgControlTimer = Time.time + rpgControlPeriod;
							controlCode = (int)InputKey.SecondaryRight;
							keyDown = true;
							SendInput(controlCode, keyDown, mousePoint);
						
							if (skills)
								skills.DestroyCursor();
						
							lastButtonUp = InputKey.None;
						}
						else if (Input.GetKey(KeyCode.Mouse0))
						{
							rpgControlTimer = Time.time + rpgControlPeriod;
							// Holding the left button sends RightButton, so in this scheme the
							// left button moves, attacks and interacts.
							controlCode = (int)InputKey.RightButton;
							keyDown = true;
							SendInput(controlCode, keyDown, mousePoint);
						}
						else if (Input.GetKeyUp(KeyCode.Mouse0))
						{	
							//if not quicast, allow lm combo
							if (!quickCast)
							{
								// Without quickCast, a left release casts the pending macro if
								// there is one and otherwise acts as RightButton. With quickCast,
								// the release does nothing here.
								if (lastButtonUp != InputKey.None)
									controlCode = (int)lastButtonUp;
								else
									controlCode = (int)InputKey.RightButton;
							
								keyDown = true;
								
								if (skills)
									skills.DestroyCursor();
								
								SendInput(controlCode, keyDown, mousePoint);
								lastButtonUp = InputKey.None;
							}
					}
					}
					
					//stop 'ctrl' button from working in conjunction with spellcasting while under this control scheme
					if (Input.GetKeyUp(keys[2]))
					{
						// A non-avatar returns here, skipping the keyboard handling below.
						if (!status.isAvatar)
							return;
						
						keyDown = true;
						// Releasing key 2 is the selection click in this scheme.
						controlCode = (int)InputKey.LeftButton;
						
						if (skills)
							skills.DestroyCursor();
						
						SendInput(controlCode, keyDown, mousePoint);
						lastButtonUp = InputKey.None;
						return;
					}
				}
			}
			
			//escape out of input if any kind of text field focused
			if (UICamera.inputHasFocus)
				return;
			
			//held down skills
			if (Input.GetKey(keys[4])) //recharge shields
			{
				// Sent every frame while the key is held, with a zero point. The server handles
				// this code by calling RechargeShields.
				controlCode = (int)InputKey.RHoldSkill;
				SendInput(controlCode, false, Vector3.zero);
			}
			
			//taunt
			if (Input.GetKeyUp(keys[22]))
			{
				// Returning stops macros from being read in the same frame as a taunt.
				controlCode = (int)InputKey.TauntHorde;
				SendInput(controlCode, false, Vector3.zero);
				return;
			}
			
			//regular macros
			for (int slot = 1; slot < 14; slot++)
			{
				// The first released slot in index order wins, and the slot number itself is the
				// control code. Under quickCast the release sends true, which makes it a
				// release-type input.
				if (Input.GetKeyUp(keys[slot]))
				{
					controlCode = slot;
					lastButtonUp = (InputKey)slot;
					
					if (quickCast)
						keyDown = true;
					else
						keyDown = false;
					
					if (skills)
						skills.DestroyCursor();
					
					SendInput(controlCode, keyDown, mousePoint);
					return;
				}
			}
			
			//set skills on keydown if the toggle is on
			if (quickCast)
			{
				// Under quickCast a press sends the press path (false). The matching release is
				// caught by the loop above on a later frame.
				for (int slot = 1; slot < 14; slot++)
				{
					if (Input.GetKeyDown(keys[slot]))
					{
						controlCode = slot;
						lastButtonUp = (InputKey)slot;
						keyDown = false;
						skills.DestroyCursor();
						
						SendInput(controlCode, keyDown, mousePoint);
						return;
					}
				}
				
				// Sent under quickCast only when no slot key event occurred, so the hover feedback
				// keeps updating.
				SendInput(-1, false, mousePoint);
			}
		}
	}
	
	/// <summary>
	/// Finds the object under the cursor, adjusts the code and point for some ground clicks,
	/// forwards positive codes to the server, and updates the avatar's hover cursor.
	/// </summary>
	public virtual void SendInput(int inputKey, bool keyUp, Vector3 inputPoint)
	{	
		//target gameobject
		GameObject selectedObject = null;
		RaycastHit hit = new RaycastHit();
		Vector3 viewPoint = Camera.main.transform.position;
		// Aims from the camera toward the ground point. If the ground ray in Update missed, this
		// aims at the world origin.
		Vector3 viewDir = inputPoint - viewPoint;
	
		// A precise ray is tried first, then a capsule sweep of radius 0.5 along the same
		// direction catches near misses. Both are limited to 50 units.
		if (Physics.Raycast(viewPoint, viewDir, out hit, 50, clickableMask))
		{
			selectedObject = hit.collider.gameObject;
		}
		else if (Physics.CapsuleCast(viewPoint, viewPoint, 0.5f, viewDir, out hit, 50, clickableMask))
		{
			selectedObject = hit.collider.gameObject;
		}
		
		//only handle viewID if it's an avatar
		NetworkViewID selectedObjectNVID;
		// Only targets with a NetworkView get an ID; any other target is sent as unassigned.
		if (selectedObject && ((NetworkView)selectedObject.GetComponent(typeof(NetworkView))))
			selectedObjectNVID = ((NetworkView)selectedObject.GetComponent(typeof(NetworkView))).viewID;
		else
			selectedObjectNVID = NetworkViewID.unassigned;
		
		//prioritize the visible tag
		if (selectedObject)
		{
			// Invisible characters and switch triggers are sent as unassigned, so the server
			// treats them as ground clicks, while the hover feedback below still uses
			// selectedObject.
			if ((((CharacterStatus)selectedObject.GetComponent(typeof(CharacterStatus))) && !((CharacterStatus)selectedObject.GetComponent(typeof(CharacterStatus))).isVisible)
			|| ((SwitchTrigger)selectedObject.GetComponent(typeof(SwitchTrigger))))
				selectedObjectNVID = NetworkViewID.unassigned;
		}
		
		//see if we're clicking on the floor - only on rmb/macro without object
		//this stops units from shooting at 100% objects that are out of range
		if (!rtsControl && inputKey == (int)InputKey.RightButton && selectedObjectNVID == NetworkViewID.unassigned)
		{
			// Applies only to non-RTS right-button ground clicks.
			KeyCode[] keys = NetworkLevelLoad.networkLevelLoad.GetKeyBindings();							
			
			//shooting mode
			if (Input.GetKey(keys[2])) //ctrl
			{
				// Holding key 2 turns the click into SecondaryRight and drops any pending macro.
				inputKey = (int)InputKey.SecondaryRight; //spray and pray
				
				if (skills)
					skills.DestroyCursor();
				
				lastButtonUp = InputKey.None;
			}
			else
			{
				// Otherwise the point is clipped at the first obstacle on a horizontal line from
				// the character. Example: character at (0,0,0), click at (10,0,0) and an obstacle
				// face at x = 6 gives an inputPoint of roughly (6, y, 0).
				Vector3 dir = inputPoint - transform.position;
				dir.y = 0;
				
				if (Physics.Raycast(transform.position, dir, out hit, dir.magnitude, unwalkableMask))
				{
					inputPoint = hit.point;
				}
			}
		}
		
		//never send an invalid keyInput
		if (inputKey > 0)
		{
			// A host runs the handler immediately; a client asks the server to run it.
			if (Network.isServer)
				SendUserInput(inputKey, keyUp, inputPoint, viewPoint, player, selectedObjectNVID);
			else
				networkView.RPC("SendUserInput", RPCMode.Server, inputKey, keyUp, inputPoint, viewPoint, player, selectedObjectNVID);
		}
		
		//show cursor effect
		if (status.isAvatar)
		{
			if (selectedObject)
			{
				CharacterStatus selectedStatus = (CharacterStatus)selectedObject.GetComponent(typeof(CharacterStatus));
				Item selectedItem = (Item)selectedObject.GetComponent(typeof(Item));
				// Stays at -1 for switches and unmatched objects, and -1 means no decal is shown.
				float scaler = -1;
				
				// A visible character whose layer is in neither mask leaves the current cursor
				// unchanged.
				if (selectedStatus && selectedStatus.isVisible)
				{
					scaler = selectedStatus.radius;
					
					if ((enemyMask.value & 1 << selectedObject.layer) != 0) //enemy
					{
						// The hotspot is set to the texture's centre.
						Cursor.SetCursor(enemyCursor, new Vector2(enemyCursor.width/2, enemyCursor.height/2), CursorMode.Auto);
					}
					else if ((friendMask.value & 1 << selectedObject.layer) != 0) //friend
					{
						Cursor.SetCursor(friendCursor, new Vector2(friendCursor.width/2, friendCursor.height/2), CursorMode.Auto);
					}
				}
				else if (selectedItem)
				{
					scaler = 0.5f;
					Cursor.SetCursor(itemCursor, new Vector2(itemCursor.width/2, itemCursor.height/2), CursorMode.Auto);
				}
				else if (((SwitchTrigger)selectedObject.GetComponent(typeof(SwitchTrigger))) && !((SwitchTrigger)selectedObject.GetComponent(typeof(SwitchTrigger))).switchLocked)
				{
					Cursor.SetCursor(switchCursor, new Vector2(switchCursor.width/2, switchCursor.height/2), CursorMode.Auto);
				}
				else
				{
					Cursor.SetCursor(null, Vector2.zero, CursorMode.Auto);
				}
				
				//show a cursor decal around the player we're touching
				if (mouseOverCursor && scaler >= 0)
				{
					mouseOverCursor.active = true;
					mouseOverCursor.transform.localScale = new Vector3(scaler, 1, scaler);
					mouseOverCursor.transform.position = selectedObject.transform.position;
				
					// Snaps the decal to the ground by casting 100 units down from 50 units above.
					// If no ground is found, y is set to 0.
					if (Physics.Raycast(mouseOverCursor.transform.position + 50*Vector3.up, Vector3.down, out hit, 100, 1 << groundLayer))
					{
						Vector3 position = mouseOverCursor.transform.position;
						position.y = hit.point.y;
						mouseOverCursor.transform.position = position;
					}
					else
					{
						Vector3 position = mouseOverCursor.transform.position;
						position.y = 0;
						mouseOverCursor.transform.position = position;
					}
				}
			}
			else
			{
				if (mouseOverCursor)
					mouseOverCursor.active = false;
				
				Cursor.SetCursor(null, Vector2.zero, CursorMode.Auto);
			}
		}
	}
	
	//only the owner's input is taken; a direct call on the server has the server as its sender
	[RPC]
	public virtual void SendUserInput(int inputKey, bool keyUp, Vector3 mousePoint, Vector3 cameraPoint, NetworkPlayer networkPlayer, NetworkViewID selectedObjectNVID, NetworkMessageInfo info = new NetworkMessageInfo())
	{
		// Rejects the input on clients and whenever the sender is not the character's owner.
		if (Network.isClient || info.sender != status.networkPlayer)
			return;
		
		GameObject selectedObject = null;
		
		// Resolves the sent ID back to an object on the server. An unknown ID leaves
		// selectedObject null.
		if (selectedObjectNVID != NetworkViewID.unassigned && NetworkView.Find(selectedObjectNVID))
			selectedObject = NetworkView.Find(selectedObjectNVID).gameObject;
		
		if (inputKey == (int)InputKey.RHoldSkill)
		{
			// This code matches no case in the switch below and falls through to default.
			status.RechargeShields();
		}
		
		switch (inputKey)
		{
			// Selection is stored on the server, and the cursor is drawn on the owner's machine,
			// either locally or by RPC.
			case (int)InputKey.LeftButton:
				if (!status.isAvatar)
					return; //bots cannot select
				
				if (selectedObject)
				{
					selectedUnit = selectedObject;
					
					if ((NetworkView)selectedUnit.GetComponent(typeof(NetworkView))) //always true
					{
						if (Network.player == player) //the owner's client, all other windows are remote calls
							SelectionCursor(((NetworkView)selectedUnit.GetComponent(typeof(NetworkView))).viewID);
						else
							networkView.RPC("SelectionCursor", networkPlayer, ((NetworkView)selectedUnit.GetComponent(typeof(NetworkView))).viewID);
					}
				}
				else
				{
					selectedUnit = null;
					
					if (Network.player == player)
						SelectionCursor(NetworkViewID.unassigned);
					else
						networkView.RPC("SelectionCursor", networkPlayer, NetworkViewID.unassigned);
				}
				
				break;
			
			case (int)InputKey.RightButton:
				
				// A visible enemy is attacked. Another visible character that is downed, revivable
				// and on a friendly layer is revived. Any other visible character is followed. An
				// invisible character arrives as null and becomes a move.
				if (selectedObject)
				{
					if ((CharacterStatus)selectedObject.GetComponent(typeof(CharacterStatus))) //avatar
					{
						if (((CharacterStatus)selectedObject.GetComponent(typeof(CharacterStatus))).isVisible)
						{
							if ((enemyMask.value & 1 << selectedObject.layer) != 0)
							{
								StartCoroutine(status.CommandAttackTarget(selectedObject));
							}
							else
							{	
								if (((CharacterStatus)selectedObject.GetComponent(typeof(CharacterStatus))).isDowned() &&
									((CharacterStatus)selectedObject.GetComponent(typeof(CharacterStatus))).canBeRevived)
								{
									if (selectedObject.layer == LayerMask.NameToLayer("PlayersTeam1") || selectedObject.layer == LayerMask.NameToLayer("NPCHuman"))
									{
										skills.ButtonUp(selectedObject.transform.position, networkPlayer, SkillSet.Revive, cameraPoint);
										// The break skips the follow command after a revive.
										break;
									}
								}
								
								status.CommandFollow(selectedObject);
							}
						}
					}
					else if ((Item)selectedObject.GetComponent(typeof(Item))) //item
					{
						if (status.CanPickUpItem(selectedObject))
						{
							status.CommandPickUpItem(selectedObject);
						}
						else
						{
							// When the item cannot be taken, the character walks to the point and
							// the owner hears the error sound.
							status.CommandMoveTarget(mousePoint);
							
							if (Network.player == networkPlayer)
								CantPickUpSound();
							else
								networkView.RPC("CantPickUpSound", networkPlayer);
						}
					}
				}
				else //move
				{
					status.CommandMoveTarget(mousePoint);
				}
				
				break;
			
			case (int)InputKey.AttackGround:
				
				// Acts only on release-type input. An enemy character is attacked; any other
				// target or empty point is attack-ground.
				if (!keyUp)
					return;
				
				//drop the attack target but store it for the spacebar A
				if (selectedObject)
				{
					if (((CharacterStatus)selectedObject.GetComponent(typeof(CharacterStatus))) && ((enemyMask.value & 1 << selectedObject.layer) != 0)) //is enemy
						StartCoroutine(status.CommandAttackTarget(selectedObject));
					else
						status.CommandAttackGround(selectedObject.transform.position);
				}
				else
					status.CommandAttackGround(mousePoint);
				
				break;
			
			case (int)InputKey.HoldPosition:
				// Depends on the server instance's rtsControl flag.
				if (rtsControl)
				{
					status.CommandHoldPosition();
				}
				break;
			
			case (int)InputKey.SecondaryRight:
				// selectedObject may be null here.
				status.CommandSprayAndPray(selectedObject, mousePoint);
				break;
			
			case (int)InputKey.SD:
				// Each skill code maps to a SkillSet entry. keyUp chooses between ButtonUp and
				// ButtonDown.
				SkillButton(mousePoint, networkPlayer, SkillSet.D, cameraPoint, keyUp);
				break;
			
			case (int)InputKey.SQ:
				SkillButton(mousePoint, networkPlayer, SkillSet.Q, cameraPoint, keyUp);
				break;
			case (int)InputKey.SW:
				SkillButton(mousePoint, networkPlayer, SkillSet.W, cameraPoint, keyUp);
				break;
			case (int)InputKey.SE:
				SkillButton(mousePoint, networkPlayer, SkillSet.E, cameraPoint, keyUp);
				break;
			case (int)InputKey.SR:
				SkillButton(mousePoint, networkPlayer, SkillSet.R, cameraPoint, keyUp);
				break;
			case (int)InputKey.ST:
				SkillButton(mousePoint, networkPlayer, SkillSet.T, cameraPoint, keyUp);
				break;
			case (int)InputKey.SG:
				SkillButton(mousePoint, networkPlayer, SkillSet.G, cameraPoint, keyUp);
				break;
			case (int)InputKey.Item1:
				// Item codes pass a zero-based inventory index.
				ItemButton(0, mousePoint, networkPlayer, SkillSet.Item1, cameraPoint, keyUp);
				break;
			case (int)InputKey.Item2:
				ItemButton(1, mousePoint, networkPlayer, SkillSet.Item2, cameraPoint, keyUp);
				break;
			case (int)InputKey.Item3:
				ItemButton(2, mousePoint, networkPlayer, SkillSet.Item3, cameraPoint, keyUp);
				break;
			case (int)InputKey.RBReviveSelf:
				//index is stored in mousePoint's 'x'
				ItemButton((int)mousePoint.x, status.hitRef.transform.position, networkPlayer, SkillSet.Revive, cameraPoint, true);
				break;
			case (int)InputKey.RBDropItem:
				// The slot index is carried in mousePoint.x.
				status.DropItem((int)mousePoint.x);
				break;
			case (int)InputKey.SkillUpgrade:
				// Example: with skillLevels[2] = 1 and maxSkillLevel[2] = 4, 1 < 3, so a skill
				// point is spent and the level becomes 2. At level 3 the request is rejected.
				// Indices up to 6 spend skill points; higher ones spend mastery points. Every path
				// resyncs levels to the client.
				int index = (int)mousePoint.x;
				
				//max skill
				if (status.skillLevels[index] >= status.maxSkillLevel[index]-1)
				{
					status.SyncPlayerSkillLevels(); //resync
					break;
				}
				
				if (index <= 6) //active skill or passive skill
				{
					if (status.unusedSkillPoints <= 0)
					{
						status.SyncPlayerSkillLevels(); //resync
						break;
					}
					else
						status.unusedSkillPoints--;
				}
				else //masteries, use mastery points
				{
					if (status.unusedMasteryPoints <= 0)
					{
						status.SyncPlayerSkillLevels(); //resync
						break;
					}
					else
						status.unusedMasteryPoints--;
				}
				
				// Indices at or above skillBarActiveSkills are applied as passives immediately.
				status.skillLevels[index]++;
				
				//bypass button logic for a level raise
				if (index >= skills.skillBarActiveSkills) //passive skills
					skills.ApplyPassiveSkill(index);
				
				status.SyncPlayerSkillLevels(); //resync
				break;
			case (int)InputKey.TauntHorde:
				status.CommandTaunt();
				break;
			default: //Input.NONE or instances of none
				break;
		}
	}
	
	/// <summary>
	/// A release runs ButtonUp. A press checks availability first and either plays the error sound
	/// for the owner or runs ButtonDown.
	/// </summary>
	public virtual void SkillButton(Vector3 mousePoint, NetworkPlayer networkPlayer, SkillSet skill, Vector3 cameraPoint, bool keyUp)
	{
		if (keyUp)
		{
			skills.ButtonUp(mousePoint, networkPlayer, skill, cameraPoint);
		}
		else
		{
			if (!skills.ActiveSkillAvailable((int)skill))
			{
				if (Network.player == networkPlayer)
					CantSkillSound();
				else
					networkView.RPC("CantSkillSound", networkPlayer);
			}
			else
				skills.ButtonDown(mousePoint, networkPlayer, skill, cameraPoint);
		}
	}
	
	/// <summary>
	/// Unlike SkillButton, availability is checked on release before UseItem runs. A press only
	/// does the preselection.
	/// </summary>
	public virtual void ItemButton(int index, Vector3 mousePoint, NetworkPlayer networkPlayer, SkillSet skill, Vector3 cameraPoint, bool keyUp)
	{
		if (keyUp)
		{	
			if (!skills.ActiveSkillAvailable((int)skill))
			{
				if (Network.player == networkPlayer)
					CantSkillSound();
				else
					networkView.RPC("CantSkillSound", networkPlayer);
			}
			else
				status.UseItem(index, mousePoint, networkPlayer, cameraPoint);
		}
		else
		{
			status.ButtonDownItem(mousePoint, networkPlayer, skill, cameraPoint); //torches and health pouch preselection
		}
	}
	
	[RPC]
	public virtual void SelectionCursor(NetworkViewID viewID)
	{
		//only avatar's can send one of these RPC's
		if (!selectionCursorPrefab || !status.isAvatar)
			return;
		
		if (viewID == NetworkViewID.unassigned)
		{
			Destroy(selectionCursor);
			selectedUnit = null;
		}
		else
		{
			NetworkView NV = NetworkView.Find(viewID);
		
			if (!NV)
			{
				Destroy(selectionCursor);
				selectedUnit = null;
			}
			else
			{
				Destroy(selectionCursor);
				selectedUnit = NV.gameObject;
			
				selectionCursor = (GameObject)Instantiate(selectionCursorPrefab, selectedUnit.transform.position, Quaternion.identity);
				// Parenting makes the cursor follow the unit. The ground snap below then changes
				// only its world height.
				selectionCursor.transform.parent = NV.transform;
				selectionCursor.transform.localPosition = Vector3.zero;
			
				RaycastHit rayHit = new RaycastHit();
				if (Physics.Raycast(selectionCursor.transform.position + 50*Vector3.up, Vector3.down, out rayHit, 100, 1 << groundLayer))
				{
					Vector3 position = selectionCursor.transform.position;
					position.y = rayHit.point.y;
					selectionCursor.transform.position = position;
				}
				else
				{
					Vector3 position = selectionCursor.transform.position;
					position.y = 0;
					selectionCursor.transform.position = position;
				}
				
				selectionCursor.active = true;
				
				// The cursor is scaled by the unit's radius, or by 0.5 if the unit has no
				// CharacterStatus.
				if ((CharacterStatus)NV.GetComponent(typeof(CharacterStatus)))
					selectionCursor.transform.localScale = new Vector3(((CharacterStatus)NV.GetComponent(typeof(CharacterStatus))).radius, 1, ((CharacterStatus)NV.GetComponent(typeof(CharacterStatus))).radius);
				else
					selectionCursor.transform.localScale = new Vector3(0.5f, 1, 0.5f);
			}
		}
	}
	
	[RPC]
	public virtual IEnumerator ParticleCursor(Vector3 location, float scale, bool isGreen)
	{
		//particle color
		GameObject cursor = null;
		if (isGreen)
			cursor = moveParticle;
		else
			cursor = attackParticle;
		
		if (!cursor || !cursor.particleSystem)
			yield break;
		
		cursor.transform.position = location;
		RaycastHit hit = new RaycastHit();
		
		if (Physics.Raycast(location + 50*Vector3.up, Vector3.down, out hit, 100, 1 << groundLayer | 1 << LayerMask.NameToLayer("Obstacles")))
		{
			Vector3 position = cursor.transform.position;
			position.y = hit.point.y + 0.3f;
			cursor.transform.position = position;
		}
		else
		{
			Vector3 position = cursor.transform.position;
			position.y = 0.3f;
			cursor.transform.position = position;
		}

		cursor.particleSystem.startSize = Mathf.Clamp(scale, 1, 100);
		// The old particles are cleared, and one particle is emitted on the following frame.
		cursor.particleSystem.Clear();
		
		yield return null;
		cursor.particleSystem.Emit(1);
	}
	
	//always called from the player's current selected unit
	[RPC]
	public virtual void PingMinimap(Vector3 mousePoint)
	{
		// Only the avatar with a created arrow shows pings.
		if(!pingArrow || !status.isAvatar)
			return;
		
		// The arrow is placed 2 units above the pinged point.
		pingArrow.transform.position = mousePoint + new Vector3(0,2,0);
		pingArrow.TurnOn();
		
		MasterAudio.PlaySound3DAtVector3AndForget("GUI_Other",pingArrow.transform.position,1f,null,0,"OptionsMenuItem");

	}
	
	[RPC]
	public virtual void RightClickMinimap(Vector3 mousePoint, NetworkMessageInfo info = new NetworkMessageInfo())
	{
		//clients should never call this, and only the owner moves the unit
		if (Network.isClient || info.sender != status.networkPlayer)
			return;
		
		// Runs only on the server for the owner's request and moves toward the clicked minimap
		// point.
		status.CommandMoveTarget(mousePoint);
	}
	
	[RPC]
	public virtual void CantPickUpSound()
	{
		// Plays the error sound at the character's position.
		MasterAudio.PlaySound3DAtVector3AndForget("GUI_Other", transform.position, 1f, null, 0, "Error");
	}
	
	[RPC]
	public virtual void CantSkillSound()
	{
		// Plays the same error sound as CantPickUpSound.
		MasterAudio.PlaySound3DAtVector3AndForget("GUI_Other", transform.position, 1f, null, 0, "Error");
	}
	
	//Blocks clicking for 5 frames (4 frames of unavoidable garbage input)
	public virtual void SetClickBlocker()
	{
		// Update decrements before checking, so the value 5 suppresses clicks on the next four
		// Update calls, and they resume on the fifth.
		blockClick = 5;
	}
	
	[RPC]
	public virtual void SetGameplayOptions(bool _rtsControl, bool _quickCast, bool _minimapMove)
	{
		// Stored per instance. The server's copy of rtsControl gates HoldPosition, and the local
		// copy picks the Update branch.
		rtsControl = _rtsControl;
		quickCast = _quickCast;
		minimapMove = _minimapMove;
	}
}
