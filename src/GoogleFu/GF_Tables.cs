// GoogleFu tables: the balance numbers and texts of the game's Google sheets.
// Each table reads its rows from GoogleFu/Data/<sheet>.tsv beside the game:
// first line the column names as the row fields name them, one row a line, first column the key.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Reflection;

namespace GoogleFu
{
	/// <summary>
	/// A sheet row: SetData keeps every cell as text under its column name and also copies it,
	/// converted, into the public field of that name, so GetStringData reaches any column while the
	/// typed fields cover only the declared ones.
	/// </summary>
	public class GF_Row
	{
		private Dictionary<string, string> cells = new Dictionary<string, string>();

		public virtual void SetData(string[] columns, string[] values)
		{
			// Column 0 is the row's key and is skipped; the loop stops at the shorter of header
			// and row, so a short row leaves later fields at their defaults and extra cells are
			// dropped.
			for (int i = 1; i < columns.Length && i < values.Length; i++)
			{
				cells[columns[i]] = values[i];
				// A header such as _DAMAGE fills the field _DAMAGE. Cells parse with the invariant
				// culture, so 1.5 needs a dot on any machine, and a cell like 2.5 in an int column
				// throws a FormatException out of Load.
				FieldInfo field = GetType().GetField(columns[i]);
				// an empty number cell keeps the field's default
				if (field != null && (values[i].Length > 0 || field.FieldType == typeof(string))) field.SetValue(this, Convert.ChangeType(values[i], field.FieldType, CultureInfo.InvariantCulture));
			}
		}

		/// <summary>
		/// Gives the raw cell text, or an empty string for a column the header lacks or the row was
		/// too short to reach.
		/// </summary>
		public virtual string GetStringData(string column)
		{
			string cell;
			if (cells.TryGetValue(column, out cell)) return cell;
			return string.Empty;
		}
	}

	public class GF_Table<TRow> where TRow : GF_Row, new()
	{
		private Dictionary<string, TRow> rows = new Dictionary<string, TRow>();

		// null when the sheet's data file is not there: the scripts keep their own values then
		public static T Load<T>(T table, string sheet) where T : GF_Table<TRow>
		{
			// The path hangs off the program's base directory, not the working directory.
			string path = Path.Combine(AppContext.BaseDirectory, "GoogleFu", "Data", sheet + ".tsv");
			if (!File.Exists(path)) return null;
			string[] lines = File.ReadAllLines(path);
			string[] columns = lines[0].Split('\t');
			// The header is skipped; each further line becomes one row.
			for (int i = 1; i < lines.Length; i++)
			{
				string[] values = lines[i].Split('\t');
				TRow row = new TRow();
				row.SetData(columns, values);
				// Rows are keyed by their first cell, so a repeated key keeps only the last of its
				// rows.
				table.rows[values[0]] = row;
			}
			return table;
		}

		/// <summary>
		/// Null for an unknown key; Instance itself is null when the data file is missing, so both
		/// need a check before use.
		/// </summary>
		public virtual TRow GetRow(string key)
		{
			TRow row;
			if (rows.TryGetValue(key, out row)) return row;
			return null;
		}
	}

	public class GF_CharacterStatsRow : GF_Row
	{
		public float _WALKSPEED;
		public float _MAXHEALTH;
		/// <summary>
		/// Int fields such as _HEALTHARMOR need whole numbers in their cells.
		/// </summary>
		public int _HEALTHARMOR;
		public float _EFFECTIVEHEALTHARMOR;
		public float _HEALTHREGEN;
		public float _EFFECTIVESHIELDARMOR;
		public float _MAXSHIELDS;
		public int _SHIELDARMOR;
		public float _SHIELDREGEN;
		public float _SHIELDRECHARGEEFFICIENCY;
		public float _SHIELDRECHARGESPEED;
		public float _MAXENERGY;
		public float _ENERGYREGEN;
		public float _DODGE;
		public float _CROWDCONTROLREDUCTION;
		public int _PROFICIENCY;
		public float _EXPBOOSTBONUS;
		public float _SIGHTRANGE;
		public float _AWARENESS;
	}

	public class GF_CharacterStats : GF_Table<GF_CharacterStatsRow>
	{
		/// <summary>
		/// Loaded once, when the type is first initialized; a parse error there surfaces as a
		/// TypeInitializationException.
		/// </summary>
		public static readonly GF_CharacterStats Instance = Load(new GF_CharacterStats(), "CharacterStats");
	}

	public class GF_WeaponRow : GF_Row
	{
		public float _DAMAGE;
		public float _ATTACKPERIOD;
		public float _RANGE;
		public float _ACCURACY;
		public float _CRITCHANCE;
		public float _CRITDAMAGE;
		public float _CONEANGLE;
		public float _PINPOINTCHANCE;
		public float _PIERCINGCHANCE;
		public float _PIERCINGRADIUS;
	}

	public class GF_Weapon : GF_Table<GF_WeaponRow>
	{
		public static readonly GF_Weapon Instance = Load(new GF_Weapon(), "Weapon");
	}

	public class GF_ActiveSkillsRow : GF_Row
	{
		public float _RANGE0;
		public float _RANGE1;
		public float _RANGE2;
		public float _RANGE3;
		public float _COOLDOWN0;
		public float _COOLDOWN1;
		public float _COOLDOWN2;
		public float _COOLDOWN3;
		public int _COST0;
		public int _COST1;
		public int _COST2;
		public int _COST3;
	}

	public class GF_ActiveSkills : GF_Table<GF_ActiveSkillsRow>
	{
		public static readonly GF_ActiveSkills Instance = Load(new GF_ActiveSkills(), "ActiveSkills");
	}

	public class GF_EffectsRow : GF_Row
	{
		public float _RADIUS0;
		public float _RADIUS1;
		public float _RADIUS2;
		public float _RADIUS3;
		public float _AMOUNT0;
		public float _AMOUNT1;
		public float _AMOUNT2;
		public float _AMOUNT3;
		public float _DURATION0;
		public float _DURATION1;
		public float _DURATION2;
		public float _DURATION3;
	}

	public class GF_Effects : GF_Table<GF_EffectsRow>
	{
		public static readonly GF_Effects Instance = Load(new GF_Effects(), "Effects");
	}

	public class GF_BuffRow : GF_Row
	{
		public float _AMOUNT0;
		public float _AMOUNT1;
		public float _AMOUNT2;
		public float _AMOUNT3;
	}

	public class GF_Buff : GF_Table<GF_BuffRow>
	{
		public static readonly GF_Buff Instance = Load(new GF_Buff(), "Buff");
	}

	public class GF_TooltipsRow : GF_Row
	{
		/// <summary>
		/// String fields take empty cells too, so an empty _FORMATTING cell gives an empty string
		/// rather than null.
		/// </summary>
		public string _NAME;
		public string _ENGLISH;
		public int _COLOR;
		public int _SHEET;
		public string _KEY;
		public string _COLUMNSTART;
		public string _FORMATTING;
	}

	public class GF_Tooltips : GF_Table<GF_TooltipsRow>
	{
		public static readonly GF_Tooltips Instance = Load(new GF_Tooltips(), "Tooltips");
	}
}
