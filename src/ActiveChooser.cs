/*
 * Links each configured active skill to a named child object and fills its range, cooldown and
 * cost from a shared data table on Awake. Later, CleanActiveSkills keeps only one chosen skill and
 * shuts the component down.
 */
using UnityEngine;
using System.Collections;

[System.Serializable]
public class ActiveChooser : MonoBehaviour
{
	public string[] activeSkillStrings;
	public ActiveSkill[] activeSkills;
	
	public void Awake ()
	{
		// With no names, the table lookup below is skipped too.
		if(activeSkillStrings.Length <= 0)return;//if empty return
		
		int i = 0;
        // Stops at the shorter array or the first empty name; with three skills and two names,
        // only the first two get objects.
        for(i=0; i<activeSkills.Length && i<activeSkillStrings.Length;i++){
            if(string.IsNullOrEmpty(activeSkillStrings[i])){
                break;
            }
			activeSkills[i].effectGameObject = transform.Find(activeSkillStrings[i]).gameObject;
        }
		
		GoogleFu.GF_ActiveSkills _datatable = GoogleFu.GF_ActiveSkills.Instance;
		if(_datatable != null){
			foreach(ActiveSkill ar in activeSkills){
				// Null entries and entries with an empty key are left with their current values.
				if(ar == null || ar.key.Length <= 0)continue;
				GoogleFu.GF_ActiveSkillsRow _activeSkillRow = _datatable.GetRow(ar.key);
				if(_activeSkillRow != null){
					// Columns 0 to 3 of the row become four-entry arrays, in column order.
					ar.range = new float[]{_activeSkillRow._RANGE0,_activeSkillRow._RANGE1,_activeSkillRow._RANGE2,_activeSkillRow._RANGE3};
					ar.cooldown = new float[]{_activeSkillRow._COOLDOWN0,_activeSkillRow._COOLDOWN1,_activeSkillRow._COOLDOWN2,_activeSkillRow._COOLDOWN3};
					ar.cost = new int[]{_activeSkillRow._COST0,_activeSkillRow._COST1,_activeSkillRow._COST2,_activeSkillRow._COST3};
				}
				else{
					Debug.Log("couldn't find google fu row for "+ar.name);
				}
			}
		}
	}
	
	public ActiveSkill FindActiveSkill (int skillID)
	{
		return activeSkills[skillID];
	}
	
	public IEnumerator CleanActiveSkills (int skillID)
	{
		// Waits one frame, then destroys the effect object of every skill except skillID.
		yield return (null);for(int i=0; i<activeSkills.Length;i++){
			if(i == skillID)continue;
			Destroy(activeSkills[i].effectGameObject);
		}
		// After this, FindActiveSkill has no array to index.
		activeSkills = null;
		activeSkillStrings = null;
		enabled = false;
	}
}
