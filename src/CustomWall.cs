/*
 * Chooses, for each of three wall panels (left, middle, right), which of its solid, door or window
 * pieces remains; SetDoor and SetWindow call SetWall with one special panel and the other two
 * solid.
 */
using UnityEngine;

public class CustomWall : MonoBehaviour
{
	public GameObject[] solids = new GameObject[3];
	public GameObject[] doors = new GameObject[3];
	public GameObject[] windows = new GameObject[3];
	
	public virtual void SetWall(int panelL, int panelM, int panelR)
	{
		// Per panel, 1 keeps the door, 2 keeps the window, and 0 or any other value keeps the
		// solid; the other two pieces are destroyed rather than hidden, so a later call cannot
		// restore them.
		int[] panelType = new int[3] {panelL, panelM, panelR};
		
		for(int i = 0; i <= 2; i++)
		{
			switch(panelType[i])
			{
				case 1:
					if(solids[i])
						Destroy(solids[i]);
					if(doors[i])
						doors[i].active = true;
					if(windows[i])
						Destroy(windows[i]);
					break;
				case 2:
					if(solids[i])
						Destroy(solids[i]);
					if(doors[i])
						Destroy(doors[i]);
					if(windows[i])
						windows[i].active = true;
					break;
				case 0: default:
					if(solids[i])
						solids[i].active = true;
					if(doors[i])
						Destroy(doors[i]);
					if(windows[i])
						Destroy(windows[i]);
					break;
			}
		}
	}
	
	public virtual void SetDoor(int panelIndex)
	{
		// Indices other than 1 and 2 select the left panel, e.g. SetDoor(5) calls SetWall(1,0,0).
		switch(panelIndex)
		{
			case 1:
				SetWall(0,1,0);
				break;
			case 2:
				SetWall(0,0,1);
				break;
			case 0: default:
				SetWall(1,0,0);
				break;
		}
	}
	
	public virtual void SetWindow(int panelIndex)
	{
		switch(panelIndex)
		{
			case 1:
				SetWall(0,2,0);
				break;
			case 2:
				SetWall(0,0,2);
				break;
			case 0: default:
				SetWall(2,0,0);
				break;
		}
	}
}
