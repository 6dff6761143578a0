/*
 * Holds the level asset tables: labelled lists of Resources paths for room materials and doodad
 * prefabs, plus a set of blood decal objects, and turns indices, labels or ratios into loaded
 * assets. Awake publishes the instance through a static field and rebuilds both path tables, so
 * lookups made before Awake see only the constructor's empty arrays and return null or zero. The
 * material and doodad lookups by position fall back to library 0 when the index is past the end or
 * the slot is null, and they call Resources.Load on the chosen path each time. The two Setting
 * methods turn a room setting into material label pairs or a doodad type, resolving Auto through
 * the level manager.
 */
using UnityEngine;
using UnityScript.Lang;

[System.Serializable]
public class LevelDataLibrary : MonoBehaviour
{
    /// <summary>
    /// Static handle to the instance whose Awake ran last. It stays null until some instance has
    /// awakened.
    /// </summary>
    [System.NonSerialized]
    public static LevelDataLibrary levelDataLibrary;
    /// <summary>
    /// Searched by label and indexed by position in the material methods. Awake replaces whatever
    /// this holds with the table from AssignMaterialLibrary.
    /// </summary>
    public MaterialLibrary[] materialLibrary;
    public DoodadLibrary[] doodadLibrary;
    /// <summary>
    /// Nothing here assigns this array, so the decal methods depend on it being filled elsewhere
    /// before use.
    /// </summary>
    public GameObject[] bloodDecals;

    /// <summary>
    /// Empty arrays keep the Length checks in the lookups valid until Awake assigns the real
    /// tables.
    /// </summary>
    public LevelDataLibrary()
    {
        this.materialLibrary = new MaterialLibrary[0];
        this.doodadLibrary = new DoodadLibrary[0];
    }

    public virtual void Awake()
    {
        // Set before the tables are built. Any instance that wakes later takes over this handle.
        levelDataLibrary = this;
        // Both tables are rebuilt from code on every Awake, discarding earlier contents. Their
        // order does not matter, since neither call reads the other table.
        this.AssignDoodadLibrary();
        this.AssignMaterialLibrary();
    }

    /// <summary>
    /// Linear search where the first library whose label matches exactly wins. The found slot is
    /// non-null, so the index overload's library-0 fallback cannot trigger from here. An unknown
    /// label returns null and does not fall back.
    /// </summary>
    public virtual Material LookUpMaterial(string label, int matIndex)
    {
        int i = 0;
        while (i < this.materialLibrary.Length)
        {
            if (this.materialLibrary[i] != null && this.materialLibrary[i].label == label)
            {
                return this.LookUpMaterial(i, matIndex);
            }
            i++;
        }
        return null;
    }

    public virtual Material LookUpMaterial(int libIndex, int matIndex)
    {
        // An out-of-range or null library index quietly redirects to library 0. For example,
        // LookUpMaterial(20, 3) with the eight built-in libraries loads entry 3 of
        // CityHouseWallInner, the InnerWall/City/Japan path. Null comes back only if library 0 is
        // also unusable.
        if (libIndex >= this.materialLibrary.Length || this.materialLibrary[libIndex] == null)
        {
            libIndex = 0;
            if (libIndex >= this.materialLibrary.Length || this.materialLibrary[libIndex] == null)
            {
                return null;
            }
        }
        MaterialLibrary materialLibrary = this.materialLibrary[libIndex];
        Material r;
        // A matIndex at or past the end, a missing mats array or an empty path all give null. The
        // fallback applies to the library choice, never to the entry choice.
        if (materialLibrary != null && materialLibrary.mats != null && matIndex < materialLibrary.mats.Length && !string.IsNullOrEmpty(materialLibrary.mats[matIndex]))
        {
            // Resources.Load returns null when no asset exists at the path, so a bad path also
            // ends as null.
            r = (Material)Resources.Load(materialLibrary.mats[matIndex]);
        }
        else
        {
            r = null;
        }
        return r;
    }

    /// <summary>
    /// Uses the same first-match label search as LookUpMaterial. An unknown label gives 0.
    /// </summary>
    public virtual int MaterialLibIndexLength(string label)
    {
        int i = 0;
        while (i < this.materialLibrary.Length)
        {
            if (this.materialLibrary[i] != null && this.materialLibrary[i].label == label)
            {
                return this.MaterialLibIndexLength(i);
            }
            i++;
        }
        return 0;
    }

    public virtual int MaterialLibIndexLength(int libIndex)
    {
        int r;
        // There is no library-0 fallback here, unlike LookUpMaterial. An index past the end
        // reports zero entries.
        if (libIndex < this.materialLibrary.Length)
        {
            r = this.materialLibrary[libIndex].mats.Length;
        }
        else
        {
            r = 0;
        }
        return r;
    }

    /// <summary>
    /// Picks an entry by scaling the matched library's entry count by ratio and truncating toward
    /// zero.
    /// </summary>
    public virtual Material DetermineMaterialFromRatio(string label, float ratio)
    {
        int libIndex = -1;
        int i = 0;
        while (i < this.materialLibrary.Length)
        {
            if (this.materialLibrary[i] != null && this.materialLibrary[i].label == label)
            {
                libIndex = i;
                break;
            }
            i++;
        }
        Material r;
        // An unmatched label returns null directly, skipping the library-0 fallback that the index
        // overload would apply.
        if (libIndex < 0)
        {
            r = null;
        }
        else
        {
            // With CityHouseFloor's seven paths, a ratio of 0.5 gives 3.5, which truncates to
            // entry 3, Concrete1. A ratio of 0.99 gives 6.93, the last entry. A ratio of 1 gives
            // 7, which fails the bounds test in LookUpMaterial and so returns null.
            float matIndex = this.MaterialLibIndexLength(libIndex) * ratio;
            r = this.LookUpMaterial(libIndex, (int)matIndex);
        }
        return r;
    }

    public virtual GameObject LookUpDoodad(int libIndex, int doodadIndex)
    {
        // Follows the same fallback rules as the index form of LookUpMaterial. A bad library index
        // redirects to library 0, CityRoom, while a bad doodad index yields null.
        if (libIndex >= this.doodadLibrary.Length || this.doodadLibrary[libIndex] == null)
        {
            libIndex = 0;
            if (libIndex >= this.doodadLibrary.Length || this.doodadLibrary[libIndex] == null)
            {
                return null;
            }
        }
        DoodadLibrary doodadLibrary = this.doodadLibrary[libIndex];
        GameObject r;
        // An empty library such as ResearchLabOutdoors fails the length test, so any non-negative
        // index into it returns null.
        if (doodadLibrary != null && doodadLibrary.doodads != null && doodadIndex < doodadLibrary.doodads.Length && !string.IsNullOrEmpty(doodadLibrary.doodads[doodadIndex]))
        {
            r = (GameObject)Resources.Load(doodadLibrary.doodads[doodadIndex]);
        }
        else
        {
            r = null;
        }
        return r;
    }

    public virtual int DoodadLibIndexLength(int libIndex)
    {
        int r;
        // There is no fallback here. Indices past the end report 0, and empty libraries such as
        // FortressOutdoors also report 0.
        if (libIndex < this.doodadLibrary.Length)
        {
            r = this.doodadLibrary[libIndex].doodads.Length;
        }
        else
        {
            r = 0;
        }
        return r;
    }

    public virtual GameObject LookUpBloodDecal(int index)
    {
        // Null or destroyed decals count as missing through Unity's object truth test. A bad index
        // falls back to decal 0, and null is returned only if that one is unusable too.
        if (index >= this.bloodDecals.Length || !this.bloodDecals[index])
        {
            index = 0;
            if (index >= this.bloodDecals.Length || !this.bloodDecals[index])
            {
                return null;
            }
        }
        return this.bloodDecals[index];
    }

    public virtual GameObject RandomBloodDecal()
    {
        // The integer overload of Random.Range excludes its upper bound, so the index stays within
        // the array. With an empty array, Range(0, 0) returns 0 and the lookup then returns null.
        return this.LookUpBloodDecal(UnityEngine.Random.Range(0, this.bloodDecals.Length));
    }

    public virtual void AssignDoodadLibrary()
    {
        // The position in this array is the libIndex that LookUpDoodad and DoodadLibIndexLength
        // take. Inserting or reordering entries changes which set an index selects, and entry 0
        // doubles as the fallback library. The labels share names with the DoodadType values that
        // SettingToDoodadType returns, and some paths, such as City/Desk, appear in more than one
        // set.
        this.doodadLibrary = new DoodadLibrary[]
        {
            new DoodadLibrary("CityRoom", new string[]
            {
                "RandomizedDoodads/CustomRoom/City/Bedroom",
                "RandomizedDoodads/CustomRoom/City/Desk",
                "RandomizedDoodads/CustomRoom/City/Kitchen",
                "RandomizedDoodads/CustomRoom/City/LivingRoom",
                "RandomizedDoodads/CustomRoom/City/TableChairs1",
                "RandomizedDoodads/CustomRoom/City/TableCharis2"
            }),
            new DoodadLibrary("CityOutdoors", new string[]{
                "RandomizedDoodads/Outdoors/City/Barrels1",
                "RandomizedDoodads/Outdoors/City/Barrels2",
                "RandomizedDoodads/Outdoors/City/Crates1",
                "RandomizedDoodads/Outdoors/City/Crates2",
                "RandomizedDoodads/Outdoors/City/Crates3",
                "RandomizedDoodads/Outdoors/City/Tires",
                "RandomizedDoodads/Outdoors/City/Vat"
            }),
            new DoodadLibrary("CityCars", new string[]{ "RandomizedDoodads/Cars/City/Cars1"}),
            new DoodadLibrary("ResearchLabRoom", new string[]{
                "RandomizedDoodads/CustomRoom/Lab/ElectronicsLab",
                "RandomizedDoodads/CustomRoom/Lab/RobotLab",
                "RandomizedDoodads/CustomRoom/Lab/Server",
                "RandomizedDoodads/CustomRoom/Lab/Shipping",
                "RandomizedDoodads/CustomRoom/City/Desk",
                "RandomizedDoodads/CustomRoom/City/Kitchen",
                "RandomizedDoodads/CustomRoom/City/TableChairs1",
                "RandomizedDoodads/CustomRoom/City/TableCharis2"
            }),
            new DoodadLibrary("ResearchLabOutdoors", new string[]{}),
            new DoodadLibrary("FortressRoomWork", new string[]{
                "RandomizedDoodads/CustomRoom/Lab/ElectronicsLab",
                "RandomizedDoodads/CustomRoom/Lab/RobotLab",
                "RandomizedDoodads/CustomRoom/Lab/Server",
                "RandomizedDoodads/CustomRoom/Fortress/Armory1",
                "RandomizedDoodads/CustomRoom/Fortress/Armory2",
                "RandomizedDoodads/CustomRoom/Fortress/LockerRoom"
            }),
            new DoodadLibrary("FortressRoomRelax", new string[]{
                "RandomizedDoodads/CustomRoom/City/Bedroom",
                "RandomizedDoodads/CustomRoom/City/Desk",
                "RandomizedDoodads/CustomRoom/City/Kitchen"
            }),
            new DoodadLibrary("FortressOutdoors", new string[]{})
        };
    }

    public virtual void AssignMaterialLibrary()
    {
        // Entries are found by label in the string lookups and by position in the index lookups.
        // Entry 0, CityHouseWallInner, is the fallback for bad library indices. Some paths repeat
        // across libraries, such as OuterWall/City/Metal1 in the corner and door sets, so one
        // material can come from more than one label.
        this.materialLibrary = new MaterialLibrary[]
        {
            new MaterialLibrary("CityHouseWallInner", new string[]{
                "Materials/CustomRoom/InnerWall/City/Blue",
                "Materials/CustomRoom/InnerWall/City/Concrete",
                "Materials/CustomRoom/InnerWall/City/Green",
                "Materials/CustomRoom/InnerWall/City/Japan",
                "Materials/CustomRoom/InnerWall/City/Red",
                "Materials/CustomRoom/InnerWall/City/Orange",
                "Materials/CustomRoom/InnerWall/City/Lines1",
                "Materials/CustomRoom/InnerWall/City/Lines2",
                "Materials/CustomRoom/InnerWall/City/Wallpaper",
                "Materials/CustomRoom/InnerWall/City/Wood1",
                "Materials/CustomRoom/InnerWall/City/Wood2",
                "Materials/CustomRoom/InnerWall/City/Yellow"
            }),
            new MaterialLibrary("CityHouseWallOuter", new string[]{ 
                "Materials/CustomRoom/OuterWall/City/Metal1",
                "Materials/CustomRoom/OuterWall/City/Metal2",
                "Materials/CustomRoom/OuterWall/City/Metal3",
                "Materials/CustomRoom/OuterWall/City/Metal4",
                "Materials/CustomRoom/OuterWall/City/Metal5",
                "Materials/CustomRoom/OuterWall/City/Metal6",
                "Materials/CustomRoom/OuterWall/City/Metal7",
                "Materials/CustomRoom/OuterWall/City/Concrete1",
                "Materials/CustomRoom/OuterWall/City/Concrete2"
            }),
            new MaterialLibrary("CityHouseFloor", new string[]{
                "Materials/CustomRoom/Floor/City/Tiles1",
                "Materials/CustomRoom/Floor/City/Carpet1",
                "Materials/CustomRoom/Floor/City/Carpet2",
                "Materials/CustomRoom/Floor/City/Concrete1",
                "Materials/CustomRoom/Floor/City/Wood1",
                "Materials/CustomRoom/Floor/City/Wood2",
                "Materials/CustomRoom/Floor/City/Wood3"
            }),
            new MaterialLibrary("CityHouseCorner", new string[]{ 
                "Materials/CustomRoom/Corner/City/Metal1",
                "Materials/CustomRoom/OuterWall/City/Metal1",
                "Materials/CustomRoom/OuterWall/City/Metal3",
                "Materials/CustomRoom/Corner/City/Concrete1"
            }),
            new MaterialLibrary("CityHouseDoor", new string[]
            {
                "Materials/CustomRoom/Door/City/Metal1",
                "Materials/CustomRoom/OuterWall/City/Metal1",
                "Materials/CustomRoom/Door/City/Metal3",
                "Materials/CustomRoom/OuterWall/City/Metal3",
                "Materials/CustomRoom/Door/City/Concrete1",
                "Materials/CustomRoom/Door/City/Concrete2",
                "Materials/CustomRoom/Door/City/Mech1",
                "Materials/CustomRoom/Door/City/Mech2"
            }),
            new MaterialLibrary("LabWallInner", new string[]{ 
                "Materials/CustomRoom/InnerWall/Lab/Metal1",
                "Materials/CustomRoom/InnerWall/Lab/Metal2",
                "Materials/CustomRoom/InnerWall/Lab/Metal3",
                "Materials/CustomRoom/InnerWall/Lab/Blue",
                "Materials/CustomRoom/InnerWall/City/Red1",
                "Materials/CustomRoom/InnerWall/City/Red2",
                "Materials/CustomRoom/InnerWall/City/Yellow1",
                "Materials/CustomRoom/InnerWall/City/Yellow2",
                "Materials/CustomRoom/InnerWall/City/Pattern1",
                "Materials/CustomRoom/InnerWall/City/Pattern2",
                "Materials/CustomRoom/InnerWall/Lab/Concrete1"
            }),
            new MaterialLibrary("LabFloor", new string[]{ 
                "Materials/CustomRoom/Floor/City/Tiles1",
                "Materials/CustomRoom/Floor/Lab/Tiles1",
                "Materials/CustomRoom/Floor/Lab/Tiles2",
                "Materials/CustomRoom/Floor/Lab/Tiles3",
                "Materials/CustomRoom/Floor/City/Concrete1",
                "Materials/CustomRoom/Floor/Lab/Concrete1",
                "Materials/CustomRoom/OuterWall/City/Concrete2"
            }),
            new MaterialLibrary("FortressWallOuter", new string[]{ 
                "Materials/CustomRoom/OuterWall/City/Metal2",
                "Materials/CustomRoom/OuterWall/City/Metal3",
                "Materials/CustomRoom/OuterWall/City/Metal5",
                "Materials/CustomRoom/OuterWall/City/Metal7",
                "Materials/CustomRoom/OuterWall/City/Concrete1",
                "Materials/CustomRoom/OuterWall/City/Concrete2",
                "Materials/CustomRoom/InnerWall/Lab/Concrete1",
                "Materials/CustomRoom/OuterWall/Fortress/Concrete1"
            })
        };
    }

    public virtual RandMat[] SettingToMaterial(CustomRoomSetting setting)
    {
        RandMat[] result = null;
        // Auto defers to the level manager's current setting, so LevelManager.levelManager must be
        // set before any Auto call.
        if (setting == CustomRoomSetting.Auto)
            setting = LevelManager.levelManager.customRoomSetting;
        // Each branch builds a new five-entry array that pairs the same five names with material
        // library labels. Only the inner wall, outer wall and floor labels vary, while corner and
        // door always use the city sets. Every label named here exists in AssignMaterialLibrary,
        // and any setting without its own case takes the all-city default.
        switch (setting)
        {
            case CustomRoomSetting.ResearchLab:
                result = new RandMat[]{
                    new RandMat("RandomWallInner", "LabWallInner"),
                    new RandMat("RandomWallOuter", "CityHouseWallOuter"),
                    new RandMat("RandomFloor", "LabFloor"),
                    new RandMat("RandomCorner", "CityHouseCorner"),
                    new RandMat("RandomDoor", "CityHouseDoor")
                };
                break;
            case CustomRoomSetting.FortressWork:
                result = new RandMat[]{
                    new RandMat("RandomWallInner", "LabWallInner"),
                    new RandMat("RandomWallOuter", "FortressWallOuter"),
                    new RandMat("RandomFloor", "LabFloor"),
                    new RandMat("RandomCorner", "CityHouseCorner"),
                    new RandMat("RandomDoor", "CityHouseDoor")
                };
                break;
            case CustomRoomSetting.FortressRelax:
                result = new RandMat[]{
                    new RandMat("RandomWallInner", "CityHouseWallInner"),
                    new RandMat("RandomWallOuter", "FortressWallOuter"),
                    new RandMat("RandomFloor", "CityHouseFloor"),
                    new RandMat("RandomCorner", "CityHouseCorner"),
                    new RandMat("RandomDoor", "CityHouseDoor")
                };
                break;
            default:
                result = new RandMat[]{
                    new RandMat("RandomWallInner", "CityHouseWallInner"),
                    new RandMat("RandomWallOuter", "CityHouseWallOuter"),
                    new RandMat("RandomFloor", "CityHouseFloor"),
                    new RandMat("RandomCorner", "CityHouseCorner"),
                    new RandMat("RandomDoor", "CityHouseDoor")
                };
                break;
        }
        return result;
    }

    public virtual DoodadType SettingToDoodadType(CustomRoomSetting setting)
    {
        DoodadType result = default(DoodadType);
        // Resolves Auto the same way SettingToMaterial does, then maps each setting to the doodad
        // type named like its room library. Any other setting falls back to CityRoom.
        if (setting == CustomRoomSetting.Auto)
            setting = LevelManager.levelManager.customRoomSetting;
        switch (setting)
        {
            case CustomRoomSetting.ResearchLab:
                result = DoodadType.ResearchLabRoom;
                break;
            case CustomRoomSetting.FortressWork:
                result = DoodadType.FortressRoomWork;
                break;
            case CustomRoomSetting.FortressRelax:
                result = DoodadType.FortressRoomRelax;
                break;
            default:
                result = DoodadType.CityRoom;
                break;
        }
        return result;
    }

    public virtual void Main()
    {
    }
}
