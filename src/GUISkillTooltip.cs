/*
 * Builds per-level tooltip strings from GoogleFu spreadsheet tables and shows the right one on
 * hover. SetTooltips reads a header row named by tooltipKey, then the rows named tooltipKey1,
 * tooltipKey2 and so on. Each of those rows names a table, a row key, a column and a formatting
 * code, and the value read for each level is formatted and appended. SetLevel stores the current
 * level, OnTooltip shows the matching entry, and GetItemTooltip builds and returns a single entry
 * for items.
 */
using UnityEngine;

[System.Serializable]
public class GUISkillTooltip : MonoBehaviour 
{
	public TooltipType tooltipType;
	private int skillLevel;
	private string[] tooltips;
	
	public  virtual void SetTooltips( string tooltipKey, int numLevels )
	{
		// One slot is made per level, and each call replaces earlier results. If the sheet or the
		// header row is missing, or tooltipKey is empty, the slots stay null.
		tooltips = new string[numLevels];
		int sheet;
		string finalText;
		float number;
		string cell = null;
		
		var tooltipSheet = GoogleFu.GF_Tooltips.Instance;
		if ( tooltipSheet != null && tooltipKey.Length  > 0 )
		{
			var row	= tooltipSheet.GetRow( tooltipKey );
			
			
			if ( row != null )
			{
				for ( int level = 0; level < numLevels; level++ )
				{
					finalText	= string.Empty;
					// Description tooltips fill only entry 0 and then leave the level loop.
					// skillLevel is reset to 0 so OnTooltip picks that entry.
					if ( tooltipType == TooltipType.Description )
					{
						finalText += ColorText(row._COLOR);
						finalText += row._ENGLISH;
						if ( row._COLOR != 0 )
						{
							finalText += "[-]";
						}
						tooltips[0]	= finalText;
						skillLevel	= 0;
						break;
					}
					else if ( tooltipType == TooltipType.Skill || tooltipType == TooltipType.SkillIncrease )
					{
						finalText += ColorText(row._COLOR);
						finalText += row._NAME;
						finalText += "\n\n";
						finalText += row._ENGLISH;
						
						if ( row._COLOR != 0 )
						{
							finalText += "[-]";
						}
					}
					else
					{
						finalText += ColorText(row._COLOR);
						finalText += row._NAME;
						finalText += "\n";
						finalText += row._ENGLISH;
						
						if ( row._COLOR != 0 )
						{
							finalText += "[-]";
						}
					}
					// Adds a line break after a non-empty body, ahead of the stat lines that
					// follow.
					if ( row._ENGLISH.Length > 0 )
					{
						finalText += "\n";
					}
					
					//next line
					for ( int nextLine = 1; tooltipSheet.GetRow( tooltipKey + nextLine ) != null; nextLine++ )
					{
						// Stat lines come from rows named tooltipKey plus 1, 2 and so on, and stop
						// at the first missing row. With the key "Fireball", the rows read are
						// "Fireball1", "Fireball2" and onward.
						finalText += "\n";
						var nextLineRow = tooltipSheet.GetRow( tooltipKey + nextLine );
						finalText += nextLineRow._ENGLISH;
						string numberText = string.Empty;
						
						int start;
						// SkillIncrease entries past level 0 read the previous level and then the
						// current one (j = -1, then 0), which gives "old -> new". Every other case
						// reads only the current level.
						if ( tooltipType == TooltipType.SkillIncrease && level > 0 )
							start	= -1;
						else
							start 	= 0;
						for ( int j=start; j<1; j++)
						{
							// The column name's last character is replaced by the level number.
							// With "Dmg1", level 2 and j = -1, the column read is "Dmg1"; with j =
							// 0 it is "Dmg2".
							string data = nextLineRow._COLUMNSTART;
							
							//don't continue if there is no next value
							if ( data.Length <= 0 )
							{
								break;
							}
							
							//get new data string
							data = data.Substring(0, data.Length-1) + string.Empty + (level + j);
							
							//find data from google fu
							cell	= string.Empty;
							// A missing table, key or row leaves cell empty, and the check below
							// then ends this line's values.
							sheet	= nextLineRow._SHEET;
							if ( sheet == 0 ) //character stats
							{
								var statsTable	= GoogleFu.GF_CharacterStats.Instance;
								if ( statsTable != null && nextLineRow._KEY.Length > 0 )
								{
									var statsRow = statsTable.GetRow(nextLineRow._KEY);
									if ( statsRow != null )
										cell	= statsRow.GetStringData( data );
									else
										Debug.Log( "couldn't find google fu row for " + gameObject.name );		
								}
							}
							else if ( sheet == 1 ) //weapon
							{
								var weaponTable	= GoogleFu.GF_Weapon.Instance;
								if ( weaponTable != null && nextLineRow._KEY.Length > 0 )
								{
									var weaponRow = weaponTable.GetRow(nextLineRow._KEY);
									if ( weaponRow != null )
										cell	= weaponRow.GetStringData( data );
									else
										Debug.Log( "couldn't find google fu row for " + gameObject.name );							}
							}
							else if ( sheet == 2 ) //skills
							{
								var skillsTable	= GoogleFu.GF_ActiveSkills.Instance;
								if ( skillsTable != null && nextLineRow._KEY.Length > 0 )
								{
									var skillsRow = skillsTable.GetRow(nextLineRow._KEY);
									if ( skillsRow != null )
										cell	= skillsRow.GetStringData( data );
									else
										Debug.Log( "couldn't find google fu row for " + gameObject.name );							}
							}
							else if ( sheet == 3 ) //effects
							{
								var effectsTable	= GoogleFu.GF_Effects.Instance;
								if ( effectsTable != null && nextLineRow._KEY.Length > 0 )
								{
									var effectsRow = effectsTable.GetRow(nextLineRow._KEY);
									if ( effectsRow != null )
										cell	= effectsRow.GetStringData( data );
									else
										Debug.Log( "couldn't find google fu row for " + gameObject.name );							}
							}
							else if ( sheet == 4 ) //buffs
							{
								var buffTable	= GoogleFu.GF_Buff.Instance;
								if ( buffTable != null && nextLineRow._KEY.Length > 0 )
								{
									var buffRow = buffTable.GetRow(nextLineRow._KEY);
									if ( buffRow != null )
										cell	= buffRow.GetStringData( data );
									else
										Debug.Log( "couldn't find google fu row for " + gameObject.name );							}
							}
							else
								cell	= string.Empty;
							
							//don't continue if there is no value
							if ( cell.Length <= 0 )
							{
								break;
							}
							
							// A value equal to the one before it stops the loop, so "10" followed
							// by "10" prints "10" once, while "10" followed by "15" prints "10 ->
							// 15".
							if ( numberText.Length > 0 )
							{
								if ( numberText == cell )
								{
									break;
								}
								else
								{
									finalText += " -> ";
								}
							}
							
							numberText = cell;
							
							finalText += ColorText(nextLineRow._COLOR);
							// The cell must parse as a number, or Convert.ToSingle throws and the
							// rest of the build stops.
							number		= System.Convert.ToSingle( cell );
							string format;
							// Formatting uses four digits. The first sets the sign, the second
							// transforms the value (1 gives 1 - n, 2 gives n - 1), the third set
							// to 1 turns the value into a percentage, and the fourth sets the
							// decimals. With "0110" and a cell of 0.25: the absolute value is
							// 0.25, 1 - 0.25 is 0.75, and times 100 it shows "75%". Any other
							// length falls back to "0000".
							if ( nextLineRow._FORMATTING.Length != 4 )
								format = "0000";
							else
								format	= nextLineRow._FORMATTING;
							//0 
							//	= absolute - no sign
							//	2 = number with plus sign
							//	3 = number wtih minus sign
							if ( format.Substring(0, 1) == "0" )
							{
								number	= Mathf.Abs(number);
							}
							else if ( format.Substring(0, 1) == "2" )
							{
								number = Mathf.Abs(number);
								finalText += "+";
							}
							else if ( format.Substring(0, 1) == "3" )
							{
								number = Mathf.Abs(number);
								finalText += "-";
							}
							
							if  ( format.Substring(1, 1) == "1" )
							{
								number = 1 - number;
							}
							else if ( format.Substring(1, 1) == "2" )
							{
								number = number - 1;
							}
							
							//0 
							//	= 0 decimal places 
							//	1 = 1 decimal places 
							//	2 = 2 decimal places 
							//	3 = 3 decimal places
							//	4 = 4 decimal places
							if ( format.Substring(2, 1) == "1" )
							{
								finalText += ShowNumber( number * 100, System.Convert.ToInt32( format.Substring(3,1) )) + "%";
							}
							else
							{
								finalText += ShowNumber( number, System.Convert.ToInt32( format.Substring(3,1) ) );
							}
							
							
							if ( nextLineRow._COLOR != 0 )
							{
								finalText += "[-]";
							}
						}//end loop j
					}//end loop nextLine
					// Literal backslash-n sequences from the sheet become real line breaks.
					tooltips[level] = finalText.Replace( "\\n", "\n" );
				}//end level < numLevels
			}//end rows != null
			else
				Debug.Log( "couldn't find google fu row for " + gameObject.name );
		}
	}
	
	//show number with the given decimal places
	public virtual string ShowNumber( float number, int decimalPlaces )
	{
		string stringNumber;
		// Zero or negative places round through Mathf.RoundToInt, which rounds halves to even, so
		// 2.5 shows "2". Other values use fixed-point formatting, so 1.234 with 2 places shows
		// "1.23".
		if ( decimalPlaces <= 0 )
		{
			stringNumber	= string.Empty + Mathf.RoundToInt(number);
		}
		else
		{
			var format 				= "F" + decimalPlaces;
			stringNumber 			= number.ToString(format);
		}
		return stringNumber;
	}
	
	public virtual void SetLevel( int level )
	{
		skillLevel = level;
	}
	
	public virtual void ClearTooltips()
	{
		tooltips = null;
	}
	
	public virtual void OnTooltip( bool show )
	{
		// Item tooltips are not shown on hover; they are built and returned through
		// GetItemTooltip.
		if ( tooltips == null || tooltips.Length <= 0 ) return;
		if ( tooltipType == TooltipType.Item ) return;
		if ( show )
		{
			int thisLevel;
			// SkillIncrease shows the next level's entry. With three entries and skillLevel 0, the
			// main tooltip shows entry 0 and the increase tooltip shows entry 1. The clamp keeps
			// indexes such as 3 or -1 within the array.
			if ( tooltipType == TooltipType.SkillIncrease )
				thisLevel	= Mathf.Clamp( skillLevel + 1, 0, tooltips.Length - 1 );
			else
				thisLevel	= Mathf.Clamp( skillLevel, 0, tooltips.Length - 1 );
				
			GUITooltipManager.guiTooltipManager.ShowText( tooltips[thisLevel], 280, UIWidget.Pivot.BottomRight );
		}
		else
			UITooltip.ShowText(null);
	}
	
	public  virtual string ColorText( int colorInt )
	{
		// Codes 1 to 7 map to color tags. Code 0 gives no tag, which matches callers that add the
		// closing "[-]" only for nonzero codes.
		string colorString;
		switch ( colorInt )
		{
			case 2:
				colorString = "[FF6666]";
				break;
			case 3:
				colorString = "[FF8000]";
				break;
			case 4:
				colorString = "[FFFF00]";
				break;
			case 5:
				colorString	= "[00FF00]";
				break;
			case 6:
				colorString = "[00FFFF]";
				break;
			case 7:
				colorString = "[CC99FF]";
				break;
			case 1:
				colorString = "[FFFFFF]";
				break;
			default:
				colorString = string.Empty;
				break;
		}
		
		return colorString;
	}
	
	public virtual string GetItemTooltip( string tooltipKey )
	{
		// Item tooltips take the single-newline layout in SetTooltips and return null when the
		// header row is missing.
		if ( tooltipType != TooltipType.Item )
			return null;
		
		SetTooltips( tooltipKey, 1  );
		return tooltips[0];
	}
}
