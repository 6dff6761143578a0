/*
 * Runs only on the server: a miniboss holds its post and attacks player characters within 15
 * units. It walks home once it is more than about 26.5 units (the square root of 700) from its
 * start. It also gains levels on a timer until maxLevel, which engaging a player sets to 0.
 */
using UnityEngine;

[System.Serializable]
[RequireComponent(typeof(CharacterStatus))]
public class LandingPadMinibossAI : MonoBehaviour
{
	private float searchTimer;
	private CharacterStatus status;
	private float levelTimer;
	private Vector3 startLoc;
	private bool movingBackToBase;

	public virtual void Start()
	{
		if(Network.isClient){ return; }
		searchTimer = Time.time;
		levelTimer = Time.time;
		status = (CharacterStatus)GetComponent(typeof(CharacterStatus));
		status.CommandHoldPosition();
		startLoc = transform.position;
		movingBackToBase = false;
	}

	public virtual void Update()
	{
		if(Network.isClient){ return; }
		if (Time.time > searchTimer) {
			// Scans run at random intervals of 0.7 to 1.0 seconds rather than every frame.
			searchTimer = Time.time + Random.Range (0.7f, 1.0f);
			if (movingBackToBase == false) {
				var cols = new Collider[0];
				cols = Physics.OverlapSphere(transform.position, 15, 1 << LayerMask.NameToLayer("PlayersTeam1"));
				for (var i = 0; i < cols.Length; i++) {
					if (cols[i].gameObject.GetComponent(typeof(CharacterInput))) {
						StartCoroutine(status.CommandAttackTarget(cols[i].gameObject));
						status.maxLevel = 0;
					}
				}
				if ((transform.position - startLoc).sqrMagnitude > 700) {
					status.CommandMoveTarget(startLoc);
					movingBackToBase = true;
				}
			} else {
				// Return mode ends within 5 units of the start, which turns player scans back on.
				if ((transform.position - startLoc).sqrMagnitude < Mathf.Pow(5.0f, 2)) {
					movingBackToBase = false;
				}
			}
		}
		if (status.level < status.maxLevel && Time.time > levelTimer) {
			status.QuickLevelUp(1);
			var level = (int)(LevelManager.levelManager.difficulty);
			// Example: difficulty 0 gives one level every 20 seconds, and difficulty 5 gives one
			// every 10 seconds.
			levelTimer = Time.time + (100.0f / (level + 5));
		}
	}
}
