// The rooms of the City level, as its scene holds them: the LevelDataLibrary with its blood decals,
// a CustomGrid of rooms that makes them from the room prefab while the level loads, and the art the
// library loads from Resources for the City setting (the level's customRoomSetting is Auto, which
// the library reads as the City: its room doodads and its house materials).
using UnityEngine;

public static partial class Scenes
{
	public static void BuildRooms ()
	{
		LevelDataLibrary library = Builder.Add<LevelDataLibrary>("LevelDataLibrary", null);
		CustomGrid grid = (CustomGrid)Builder.Obj("Rooms", null, typeof(NetworkView), typeof(CustomGrid)).GetComponent(typeof(CustomGrid));
		grid.transform.position = new Vector3(70, 0, 30);
		grid.grid = new string[] { "XXX", "X X" };
		Host.Assets(() => {
			Material plain = new Material();
			library.bloodDecals = new GameObject[] { RoomPiece("Blood Splat", null, Vector3.zero, "Untagged", plain), RoomPiece("Blood Smear", null, Vector3.zero, "Untagged", plain) };
			grid.customRoomPrefab = RoomPrefab(plain);
			foreach (string name in new[] { "Bedroom", "Desk", "Kitchen", "LivingRoom", "TableChairs1", "TableCharis2" })
				Host.RegisterResource("RandomizedDoodads/CustomRoom/City/" + name, RoomDoodad(name, plain));
			RoomMaterials("InnerWall/City/", "Blue", "Concrete", "Green", "Japan", "Red", "Orange", "Lines1", "Lines2", "Wallpaper", "Wood1", "Wood2", "Yellow");
			RoomMaterials("OuterWall/City/", "Metal1", "Metal2", "Metal3", "Metal4", "Metal5", "Metal6", "Metal7", "Concrete1", "Concrete2");
			RoomMaterials("Floor/City/", "Tiles1", "Carpet1", "Carpet2", "Concrete1", "Wood1", "Wood2", "Wood3");
			RoomMaterials("Corner/City/", "Metal1", "Concrete1");
			RoomMaterials("Door/City/", "Metal1", "Metal3", "Concrete1", "Concrete2", "Mech1", "Mech2");
		});
	}

	static void RoomMaterials (string folder, params string[] names)
	{
		foreach (string name in names) {
			Material m = new Material();
			m.name = "Materials/CustomRoom/" + folder + name;
			Host.RegisterResource(m.name, m);
		}
	}

	// A piece of art: a renderer with a plain material, tagged for RandomMaterial.
	static GameObject RoomPiece (string name, Transform parent, Vector3 localPosition, string tag, Material plain)
	{
		GameObject piece = Builder.Obj(name, parent, typeof(MeshRenderer));
		piece.transform.localPosition = localPosition;
		piece.tag = tag;
		((Renderer)piece.GetComponent(typeof(Renderer))).sharedMaterials = new Material[] { plain };
		return piece;
	}

	// A solid or window panel of a wall: its outer and inner faces, each tagged for its material.
	static GameObject RoomPanel (string name, Transform wall, Vector3 localPosition, Material plain)
	{
		GameObject panel = Builder.Obj(name, wall);
		panel.transform.localPosition = localPosition;
		RoomPiece("Outer", panel.transform, Vector3.zero, "RandomWallOuter", plain);
		RoomPiece("Inner", panel.transform, Vector3.zero, "RandomWallInner", plain);
		return panel;
	}

	// The room prefab: a floor, four walls of three panels each (a solid, a door and a window piece,
	// which CustomWall keeps or destroys), four corners, two lights and the places for doodads and
	// blood. The walls stand by the side they face: top left -x, top right +z, bottom left -z (towards
	// the grid's next row), bottom right +x (towards its next column). The door pieces are tagged
	// through a RecursiveObjectFinder that lists each wall's finder, which lists its doors.
	public static GameObject RoomPrefab (Material plain)
	{
		GameObject room = Builder.Obj("Room", null, typeof(NetworkView), typeof(CustomRoom), typeof(RandomMaterial));
		CustomRoom custom = (CustomRoom)room.GetComponent(typeof(CustomRoom));
		custom.doodadSpawnChance = 1;
		custom.bloodSpawnChance = 1;
		custom.bloodAmountMax = 3;
		custom.bloodScaleMax = 1.5f;
		RoomPiece("Floor", room.transform, Vector3.zero, "RandomFloor", plain);
		RecursiveObjectFinder doors = Builder.Add<RecursiveObjectFinder>("Doors", room.transform);
		doors.tag = "RandomDoor";
		Vector3[] sides = { new Vector3(-6, 0, 0), new Vector3(0, 0, 6), new Vector3(0, 0, -6), new Vector3(6, 0, 0) };
		doors.objects = new GameObject[4];
		for (int w = 0; w < 4; w++) {
			CustomWall wall = Builder.Add<CustomWall>("Wall", room.transform);
			wall.transform.localPosition = sides[w];
			RecursiveObjectFinder wallDoors = (RecursiveObjectFinder)wall.gameObject.AddComponent(typeof(RecursiveObjectFinder));
			for (int i = 0; i < 3; i++) {
				Vector3 along = new Vector3(sides[w].z, 0, sides[w].x) * ((i - 1) * 4f / 6f);
				wall.solids[i] = RoomPanel("Solid", wall.transform, along, plain);
				wall.doors[i] = RoomPiece("Door", wall.transform, along, "Untagged", plain);
				wall.windows[i] = RoomPanel("Window", wall.transform, along, plain);
			}
			wallDoors.objects = wall.doors;
			doors.objects[w] = wall.gameObject;
		}
		custom.bottomLeftWall = doors.objects[2];
		custom.bottomRightWall = doors.objects[3];
		custom.leftCorner = RoomPiece("Left Corner", room.transform, new Vector3(-6, 0, -6), "RandomCorner", plain);
		custom.bottomCorner = RoomPiece("Bottom Corner", room.transform, new Vector3(6, 0, -6), "RandomCorner", plain);
		custom.rightCorner = RoomPiece("Right Corner", room.transform, new Vector3(6, 0, 6), "RandomCorner", plain);
		RoomPiece("Top Corner", room.transform, new Vector3(-6, 0, 6), "RandomCorner", plain);
		for (int i = 0; i < 2; i++) Builder.Add<Light>("Light", room.transform).transform.localPosition = new Vector3(i * 6 - 3, 3, 0);
		Transform doodads = Builder.Obj("SpawnDoodad", room.transform).transform;
		Builder.Obj("Spot", doodads).transform.localPosition = new Vector3(-3, 0, -3);
		Builder.Obj("Spot", doodads).transform.localPosition = new Vector3(3, 0, 3);
		Transform blood = Builder.Obj("SpawnBlood", room.transform).transform;
		Builder.Obj("Spot", blood).transform.localPosition = new Vector3(3, 0, -3);
		Builder.Obj("Spot", blood).transform.localPosition = new Vector3(-3, 0, 3);
		return room;
	}

	// A doodad prefab: a table moved and turned a little and tinted, a rug that may go, and one of
	// two chairs.
	static GameObject RoomDoodad (string name, Material plain)
	{
		RandomizeDoodad doodad = Builder.Add<RandomizeDoodad>(name, null);
		GameObject table = RoomPiece("Table", doodad.transform, Vector3.zero, "Untagged", plain);
		doodad.objects = new GameObject[] { table };
		doodad.xRange = doodad.zRange = 0.5f;
		doodad.rotRangeDeg = 30;
		RandomDoodad rug = new RandomDoodad();
		rug.@object = RoomPiece("Rug", doodad.transform, Vector3.zero, "Untagged", plain);
		rug.xRange = 1;
		rug.destructionChance = 0.3f;
		doodad.randomDoodad = new RandomDoodad[] { rug };
		RandomDoodadExclusive chairs = new RandomDoodadExclusive();
		chairs.objects = new GameObject[] { RoomPiece("Chair", doodad.transform, new Vector3(1, 0, 0), "Untagged", plain), RoomPiece("Chair", doodad.transform, new Vector3(-1, 0, 0), "Untagged", plain) };
		doodad.randomDoodadExclusive = new RandomDoodadExclusive[] { chairs };
		RandomTintColor tint = new RandomTintColor();
		tint.objects = new GameObject[] { table };
		tint.colors = new Color[] { new Color(0.5f, 0.3f, 0.1f), Color.white };
		doodad.randomTintColor = new RandomTintColor[] { tint };
		return doodad.gameObject;
	}
}
