using System.Linq;
using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;

/// <summary>
/// The rooms a level's grids make, their walls, doodads, blood and materials.
/// </summary>
public class RoomsTests
{
	[Fact]
	public void J63_TheCityGridMakesItsRoomsWhileTheLevelLoads ()
	{
		Game.Offline();
		CustomGrid city = (CustomGrid)Object.FindObjectOfType(typeof(CustomGrid));
		CustomRoom[] rooms = Rooms(city);
		// The level waited for its five rooms, not for the time-out, and went on to the lobby.
		Assert.Equal(5, rooms.Length);
		// Each of the five rooms' generators unloaded and then loaded.
		Assert.Equal(new[] { 5, 5 }, new[] { NetworkLevelLoad.networkLevelLoad.levelGenUnloaded, NetworkLevelLoad.networkLevelLoad.levelGenLoaded });
		Assert.True(MasterGUI.masterGUI.lobby.gameObject.activeInHierarchy);
		Assert.DoesNotContain(Host.Log, line => line.Contains("Exception") || line.StartsWith("Error"));
		// Neighbours share their wall: 5 rooms of 4 walls, less the 4 between neighbours.
		Assert.Equal(16, city.GetComponentsInChildren(typeof(CustomWall)).Length);
		LevelDataLibrary library = LevelDataLibrary.levelDataLibrary;
		// These are the doodad prefabs' names as their instances carry them, with "(Clone)".
		string[] doodads = library.doodadLibrary[0].doodads.Select(p => Resources.Load(p).name + "(Clone)").ToArray();
		foreach (CustomRoom room in rooms) {
			CustomWall[] walls = Walls(room);
			// In each of the three slots of every wall, exactly one of solid, door and window is
			// kept.
			Assert.All(walls, w => Assert.All(new[] { 0, 1, 2 }, i => Assert.Single(new[] { w.solids[i], w.doors[i], w.windows[i] }, Kept)));
			// Every room keeps at least one door.
			Assert.Contains(walls, w => w.doors.Any(Kept));
			Assert.All(room.GetComponentsInChildren(typeof(Light)), l => Assert.Equal(room.lightIntensity, ((Light)l).intensity));
			// A City doodad on each of the two places, each with one of its two chairs; blood on both places.
			Transform[] children = room.transform.Cast<Transform>().ToArray();
			Transform[] spawned = children.Where(c => doodads.Contains(c.name)).ToArray();
			Assert.Equal(2, spawned.Length);
			// A chosen doodad loses its RandomizeDoodad and keeps one chair.
			Assert.All(spawned, d => Assert.True(!d.GetComponent(typeof(RandomizeDoodad)) && d.Cast<Transform>().Count(c => c.name == "Chair") == 1));
			// The spawn markers are used up once the doodads are placed.
			Assert.Equal(0, room.transform.Find("SpawnDoodad").childCount);
			Assert.InRange(children.Count(c => c.name.StartsWith("Blood")), 2, 4);
			// Every blood marker has blood within 0.01 of it in x plus z; height is not compared.
			Assert.All(room.transform.Find("SpawnBlood").Cast<Transform>(), s => Assert.Contains(children, c => c.name.StartsWith("Blood") && Mathf.Abs(c.localPosition.x - s.localPosition.x) + Mathf.Abs(c.localPosition.z - s.localPosition.z) < 0.01f));
			// The City materials, one of each kind for the room: inner walls and doors here.
			Assert.Contains(Painted(room, "Inner").Single(), library.materialLibrary[0].mats);
			Assert.Contains(Painted(room, "Door").Single(), library.materialLibrary[4].mats);
		}
		// A room set down on its own west of the level's origin gets its walls, its doodads and its blood as well.
		CustomRoom west = null;
		Host.Build(() => {
			west = (CustomRoom)Scenes.RoomPrefab(new Material()).GetComponent(typeof(CustomRoom));
			west.standAlone = true;
			west.transform.position = new Vector3(-30, 0, 70);
		});
		// One second is enough for a standalone room to finish.
		Host.Run(1f);
		Assert.All(Walls(west), w => Assert.All(new[] { 0, 1, 2 }, i => Assert.Single(new[] { w.solids[i], w.doors[i], w.windows[i] }, Kept)));
		Assert.Equal(2, west.transform.Cast<Transform>().Count(c => doodads.Contains(c.name)));
		Assert.InRange(west.transform.Cast<Transform>().Count(c => c.name.StartsWith("Blood")), 2, 4);
	}

	[Fact]
	public void Rooms_WithoutWindowsOrDoorsKeepTheirSolidWallsAndAGridKeepsSharedWallsUnlessTold ()
	{
		LoadCity();
		GameObject doorsOnly = null, solidOnly = null;
		Host.Assets(() => { doorsOnly = Scenes.RoomPrefab(new Material()); solidOnly = Scenes.RoomPrefab(new Material()); });
		((CustomRoom)doorsOnly.GetComponent(typeof(CustomRoom))).noWindows = true;
		CustomRoom solidRoom = (CustomRoom)solidOnly.GetComponent(typeof(CustomRoom));
		solidRoom.noWindows = solidRoom.noDoors = true;
		// "XX" is two rooms side by side. With destroyWallsX off the shared wall stays: 2 × 4 = 8.
		CustomGrid doors = Grid("XX", doorsOnly, CustomRoomSetting.Auto, 10, false);
		doors.destroyWallsX = false;
		// The solid grid drops its shared wall by default: 8 − 1 = 7.
		CustomGrid solid = Grid("XX", solidOnly, CustomRoomSetting.Auto, 40, false);
		Host.Run(3f);
		Assert.Equal(8, doors.GetComponentsInChildren(typeof(CustomWall)).Length);
		Assert.All(Rooms(doors), r => Assert.True(Walls(r).Any(w => w.doors.Any(Kept)) && !Walls(r).Any(w => w.windows.Any(Kept))));
		Assert.Equal(7, solid.GetComponentsInChildren(typeof(CustomWall)).Length);
		Assert.All(solid.GetComponentsInChildren(typeof(CustomWall)), w => Assert.True(((CustomWall)w).solids.All(Kept)));
	}

	[Fact]
	public void Rooms_TakeTheirDoodadsAndMaterialsFromTheRoomSettingAndAutoFromTheLevel ()
	{
		CustomGrid city = LoadCity();
		// Auto rooms take this setting, so the City's row matches FortressWork's.
		LevelManager.levelManager.customRoomSetting = CustomRoomSetting.FortressWork;
		// The City's grid (Auto, so the level's setting) and three grids of the other settings; the
		// last colours all its rooms alike, through its own RandomMaterial.
		CustomRoomSetting[] settings = { CustomRoomSetting.ResearchLab, CustomRoomSetting.FortressWork, CustomRoomSetting.FortressRelax };
		// The grids sit at x 10, 35 and 60. The first two have one room each, and only the last
		// has two rooms and sameColors.
		CustomGrid[] grids = new[] { city }.Concat(settings.Select((s, i) => Grid(i < 2 ? "X" : "XX", city.customRoomPrefab, s, 10 + 25 * i, i == 2))).ToArray();
		// The doodad library, then the inner wall, outer wall and floor materials of each.
		string[][] expected = {
			new[] { "FortressRoomWork", "LabWallInner", "FortressWallOuter", "LabFloor" },
			new[] { "ResearchLabRoom", "LabWallInner", "CityHouseWallOuter", "LabFloor" },
			new[] { "FortressRoomWork", "LabWallInner", "FortressWallOuter", "LabFloor" },
			new[] { "FortressRoomRelax", "CityHouseWallInner", "FortressWallOuter", "CityHouseFloor" } };
		Host.Run(3f);
		for (int i = 0; i < grids.Length; i++) {
			foreach (CustomRoom room in Rooms(grids[i])) {
				Assert.Equal(expected[i][0], LevelDataLibrary.levelDataLibrary.doodadLibrary[(int)room.doodadType].label);
				// With sameColors the grid's RandomMaterial holds the labels; otherwise each room
				// holds its own.
				RandMat[] mats = ((RandomMaterial)(grids[i].sameColors ? (Component)grids[i] : room).GetComponent(typeof(RandomMaterial))).randMats;
				Assert.Equal(expected[i].Skip(1), new[] { "RandomWallInner", "RandomWallOuter", "RandomFloor" }.Select(tag => mats.Single(m => m.objectTag == tag).materialLabel));
			}
		}
		CustomRoom[] alike = Rooms(grids[3]);
		Assert.Equal(Painted(alike[0], "Inner").Single(), Painted(alike[1], "Inner").Single());
		// The rooms of a same-coloured grid keep an empty list of their own.
		Assert.Empty(((RandomMaterial)alike[0].GetComponent(typeof(RandomMaterial))).randMats);
	}

	// Into an offline game of the City, up to the frame its scene is built, before its grid makes its rooms.
	static CustomGrid LoadCity ()
	{
		Game.Start();
		Game.Click("Offline");
		while (!Object.FindObjectOfType(typeof(CustomGrid))) Host.Step();
		return (CustomGrid)Object.FindObjectOfType(typeof(CustomGrid));
	}

	// A grid of rooms, built into the level as its scene holds it.
	static CustomGrid Grid (string row, GameObject room, CustomRoomSetting setting, float x, bool sameColors)
	{
		CustomGrid grid = null;
		Host.Build(() => {
			grid = (CustomGrid)Builder.Obj("Grid", null, typeof(NetworkView), typeof(RandomMaterial), typeof(CustomGrid)).GetComponent(typeof(CustomGrid));
			grid.transform.position = new Vector3(x, 0, 70);
			grid.grid = new[] { row };
			grid.customRoomPrefab = room;
			grid.customRoomSetting = setting;
			grid.sameColors = sameColors;
		});
		return grid;
	}

	static CustomRoom[] Rooms (CustomGrid grid) { return grid.GetComponentsInChildren(typeof(CustomRoom)).Cast<CustomRoom>().ToArray(); }
	static CustomWall[] Walls (CustomRoom room) { return room.GetComponentsInChildren(typeof(CustomWall)).Cast<CustomWall>().ToArray(); }
	/// <summary>
	/// Destroyed and inactive pieces both count as removed, since a destroyed object tests false.
	/// </summary>
	static bool Kept (GameObject piece) { return piece && piece.activeInHierarchy; }

	// The names of the materials on the room's pieces of that name.
	static string[] Painted (CustomRoom room, string piece)
	{
		// After Distinct, a single name means every such piece shares one material.
		return room.GetComponentsInChildren(typeof(Renderer)).Where(r => r.name == piece).Select(r => ((Renderer)r).material.name).Distinct().ToArray();
	}
}
