/*
 * Builds two color-tagged text blocks from mission message arrays: completed objectives in gray
 * followed by pending ones in green go to mainText, and bonus objectives in white go to bonusText.
 * The check marks are cleared on every call, and then one is lit for each completed objective.
 */
using UnityEngine;

[System.Serializable]
public class GUIMission : MonoBehaviour 
{
	public UILabel mainText;
	public UILabel bonusText;
	public GameObject[] checkMarks;
	
	public virtual void UpdateMission( UnityScript.Lang.Array missionMainComplete, UnityScript.Lang.Array missionMainPending, UnityScript.Lang.Array missionBonus ) 
	{
		for ( int i = 0, l = checkMarks.Length; i<l; i++ )
		{
			checkMarks[i].active = false;
		}

		string finalText	= null;
		int index		= 0;
		finalText += "[808080]";
		foreach ( object message in missionMainComplete )
		{
			finalText += message as string;
			finalText += "\n";
			// Completed messages beyond the number of check marks still print but get no mark,
			// because index stops advancing at checkMarks.Length.
			if ( index < checkMarks.Length )
			{
				checkMarks[index].active = true;
				index++;
			}
		}
		finalText += "[-]";
		
		finalText += "[00FF00]";
		foreach ( object message in missionMainPending )
		{
			finalText += message as string;
			finalText += "\n";
		}
		finalText += "[-]";
		
		mainText.text = finalText;
		
		finalText = string.Empty;
		finalText += "[FFFFFF]";
		foreach ( object message in missionBonus )
		{
			finalText += message as string;
			finalText += "\n";
		}
		finalText += "[-]";
		
		bonusText.text = finalText;
	}
}
