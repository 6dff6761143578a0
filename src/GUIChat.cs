/*
 * Builds a chat log every frame from the level manager's chat entries, with each sender name
 * tinted by team colour. Return opens and focuses the input. Submitting sends non-empty text
 * through the level manager and clears the field. Unless alwaysOpen is set, the input is then
 * hidden and deselected two frames later.
 */
using UnityEngine;
using System.Collections;

[System.Serializable] public class GUIChat : MonoBehaviour {
	public bool alwaysOpen;
	public UIInput entry;
	public UILabel log;
	
	public void Start(){
		Initialize();
	}

	public void Initialize(){
		// With alwaysOpen the input is never hidden, so Return only gives it focus.
		if (!alwaysOpen) entry.active = false;
		
		log.text = string.Empty;
	}

	public void Update(){
		if (Input.GetKeyDown(KeyCode.Return)){
			if (!alwaysOpen) {
				if (!entry.active){
					entry.active = true;
					UICamera.selectedObject = entry.gameObject;
				} else {
					UICamera.selectedObject = entry.gameObject;
				}
			} else {
				UICamera.selectedObject = entry.gameObject;
			}
		}
		
		string chatContent = null;
		UnityScript.Lang.Array chatEntries = LevelManager.levelManager.chatEntries;
		// The list is walked from its last entry down, so the last entry is printed first. With no
		// entries chatContent stays null and the label text is set to null.
		for (int i = chatEntries.length - 1; i >= 0; i--){
			ChatLine chatLine = (ChatLine)chatEntries[i];
			switch (chatLine.senderColor){
				case (int)TeamColor.Green:
					chatContent += "[00FF00]"; //Green
					break;
				case (int)TeamColor.Yellow:
					chatContent += "[FFFF00]"; //Yellow
					break;
				case (int)TeamColor.Blue:
					chatContent += "[0000FF]"; //Blue
					break;
				case (int)TeamColor.Red:
					chatContent += "[FF0000]"; //Red
					break;
				case (int)TeamColor.White:
				
				default:
					chatContent += "[FFFFFF]";
					break;
			}  
			// The [-] right after the name closes the colour tag opened above, so the message
			// keeps the label's own colour.
			chatContent += chatLine.senderName + "[-]:  " + chatLine.chatString + "\n";
		}
		
		log.text = chatContent;
	}
	
	public void OnSubmit(){
		string chatString = NGUIText.StripSymbols(entry.value);
		if (chatString.Length > 0) LevelManager.levelManager.SendChat(chatString);
		entry.value = string.Empty;
		
		if (!alwaysOpen) StartCoroutine(Deactivate());
		
		MasterAudio.PlaySoundAndForget("GUI_Other", 1f, null, 0, "Chat");
	}
	
	public IEnumerator Deactivate(){
		// Two frames pass before the input is hidden and focus is cleared.
		yield return null;
		yield return null;
		
		entry.active = false;
		UICamera.selectedObject = null;
	}
}
