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
		
		string chatConent = null;
		UnityScript.Lang.Array chatEntries = LevelManager.levelManager.chatEntries;
		for (int i = chatEntries.length - 1; i >= 0; i--){
			ChatLine chatLine = (ChatLine)chatEntries[i];
			switch (chatLine.senderColor){
				case 0:
					chatConent += "[00FF00]"; //Green
					break;
				case 1:
					chatConent += "[FFFF00]"; //Yellow
					break;
				case 2:
					chatConent += "[0000FF]"; //Blue
					break;
				case 3:
					chatConent += "[FF0000]"; //Red
					break;
				case 4:
				
				default:
					chatConent += "[FFFFFF]";
					break;
			}  
			chatConent += chatLine.senderName + "[-]:  " + chatLine.chatString + "\n";
		}
		
		log.text = chatConent;
	}
	
	public void OnSubmit(){
		string chatString = NGUIText.StripSymbols(entry.value);
		if (chatString.Length > 0) LevelManager.levelManager.SendChat(chatString);
		entry.value = string.Empty;
		
		if (!alwaysOpen) StartCoroutine(Deactivate());
		
		MasterAudio.PlaySoundAndForget("GUI_Other", 1f, null, 0, "Chat");
	}
	
	public IEnumerator Deactivate(){
		yield return null;
		yield return null;
		
		entry.active = false;
		UICamera.selectedObject = null;
	}
}
