/*
 * On the server, builds rooms from a text grid in which each non-space character marks a room.
 * Each room is a network-instantiated prefab spaced along the local x axis for columns and the
 * negative z axis for rows. A buffered RPC tells each room which shared walls to drop, and the
 * room gets its doodads and materials. Created rooms collect in gObjs; WaitAndBatch later turns
 * them all off and back on once the level has loaded, then empties the list.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityScript.Lang;

[Serializable]
public class CustomGrid : UnityEngine.MonoBehaviour
{
	/// <summary>
	/// Passed on to doodad setup and to every material assignment.
	/// </summary>
	public CustomRoomSetting customRoomSetting;
	/// <summary>
	/// One string per row; the character at index c is column c, and a space means no room there.
	/// </summary>
	public string[] grid;
	public UnityEngine.GameObject customRoomPrefab;
	public float xSpacing;
	public float ySpacing;
	public bool destroyWallsX;
	public bool destroyWallsY;
	public bool sameColors;
	/// <summary>
	/// Holds the rooms made in Start until WaitAndBatch clears it.
	/// </summary>
	private UnityScript.Lang.Array gObjs;
	
	public virtual void Start()
	{
		// Only the server builds the grid; clients receive the rooms through network
		// instantiation.
		if (UnityEngine.Network.isClient)
		{
			return;
		}
		for (int r = 0; r < grid.Length; r++)
		{
			for (int c = 0; c < grid[r].Length; c++)
			{
				if (!IsRoom(r, c))
				{
					continue;
				}
				// Position example: with 12 spacing, row 1, column 2 sits at local offset (24, 0,
				// -12), turned by this object's rotation.
				UnityEngine.GameObject go = (UnityEngine.GameObject)UnityEngine.Network.Instantiate(customRoomPrefab, transform.position + transform.TransformDirection(new UnityEngine.Vector3(xSpacing * c, 0, -ySpacing * r)), transform.rotation, 0);
				// Walls are dropped only toward a room that exists below (r+1) or to the right
				// (c+1). AllBuffered also delivers the call to clients that join later.
				go.networkView.RPC("InitializeRoom", UnityEngine.RPCMode.AllBuffered, destroyWallsY && IsRoom(r + 1, c), destroyWallsX && IsRoom(r, c + 1), networkView.viewID);
				CustomRoom room = (CustomRoom)go.GetComponent(typeof(CustomRoom));
				room.StartCoroutine(room.SetDoodadType(customRoomSetting));
				// Per-room colours come from each room's own RandomMaterial; with sameColors, one
				// call on this object's RandomMaterial is made after the loop instead.
				if (!sameColors)
				{
					((RandomMaterial)go.GetComponent(typeof(RandomMaterial))).SetAndAssignMaterial(customRoomSetting);
				}
				gObjs.Add(go);
			}
		}
		if (sameColors)
		{
			((RandomMaterial)GetComponent(typeof(RandomMaterial))).SetAndAssignMaterial(customRoomSetting);
		}
		StartCoroutine(WaitAndBatch());
	}
	
	public virtual bool IsRoom(int r, int c)
	{
		// Rows past the end of grid and columns past the end of a row count as empty, so neighbour
		// checks at the edges return false.
		return r < grid.Length && c < grid[r].Length && grid[r][c] != ' ';
	}
	
	public virtual System.Collections.IEnumerator WaitAndBatch()
	{
		// Waits each frame until a LevelManager exists and reports the level loaded.
		while (!LevelManager.levelManager || !LevelManager.levelManager.levelLoaded)
		{
			yield return null;
		}
		UnityEngine.GameObject go;
		System.Collections.IEnumerator enumerator = UnityRuntimeServices.GetEnumerator(gObjs);
		for (; enumerator.MoveNext(); )
		{
			object obj = enumerator.Current;
			object obj2 = obj;
			// Elements of the untyped array that are not already GameObjects are coerced to that
			// type.
			if (!(obj is UnityEngine.GameObject))
			{
				obj2 = global::Boo.Lang.Runtime.RuntimeServices.Coerce(obj2, typeof(UnityEngine.GameObject));
			}
			go = (UnityEngine.GameObject)obj2;
			UnityRuntimeServices.Update(enumerator, obj);
			go.SetActive(false);
		}
		// All rooms stay inactive for one frame before the second pass turns them back on.
		yield return null;
		System.Collections.IEnumerator enumerator2 = UnityRuntimeServices.GetEnumerator(gObjs);
		for (; enumerator2.MoveNext(); )
		{
			object obj3 = enumerator2.Current;
			object obj4 = obj3;
			if (!(obj3 is UnityEngine.GameObject))
			{
				obj4 = global::Boo.Lang.Runtime.RuntimeServices.Coerce(obj4, typeof(UnityEngine.GameObject));
			}
			go = (UnityEngine.GameObject)obj4;
			UnityRuntimeServices.Update(enumerator2, obj3);
			go.SetActive(true);
		}
		gObjs.Clear();
	}
	
	public virtual void Main()
	{
	}
	
	public CustomGrid()
	{
		xSpacing = 12;
		ySpacing = 12;
		destroyWallsX = true;
		destroyWallsY = true;
		gObjs = new UnityScript.Lang.Array();
	}
}
