using UnityEngine;
using MelriRia;

/*
 * The paylines of each table type: a line holds, column by column, the (column, row) of the symbol it passes
 * */

public class LineDefinitions
{
	// Each string is a line: the row it passes on each column, rows counted from the top
	private static readonly string[] k_Lines3Rows = {"11111", "00000", "22222", "01210", "21012", "00122", "22100", "10001", "12221",
		"01010", "21212", "10121", "12101", "01110", "21112", "11011", "11211", "00200", "22022", "02220", "20002", "10201", "12021", "02020", "20202"};
	private static readonly string[] k_Lines4Rows = {"11111", "22222", "00000", "33333", "01210", "32123", "12321", "21012", "01110",
		"32223", "10001", "23332", "00122", "33211", "11233", "22100", "01010", "32323", "12121", "21212", "00100", "33233", "11011", "22322", "12221"};
	private static readonly string[] k_Lines4Rows44432 = {"11111", "00000", "22211", "33321", "01210", "32101", "12321", "21010", "01110",
		"32221", "10001", "23321", "00121", "33211", "11221", "22100", "01010", "32321", "12121", "21210", "00100", "33201", "11011", "22321", "12221"};
	private static readonly string[] k_Lines4Rows34443 = {"11111", "00000", "22222", "23332", "01210", "21012", "12321", "13331", "01110",
		"22322", "10001", "12221", "00122", "22100", "11211", "01232", "01010", "23232", "12121", "21212", "00100", "23322", "11011", "02320", "21112"};
	private static readonly string[] k_Lines3x3 = {"111", "000", "222", "012", "210"};
	private static readonly string[] k_Lines1x3 = {"000"};

	public Vector2[][] lines;
	public Color[] m_LineColors;

	public LineDefinitions(MachineTableType tableType)
	{
		string[] rows = k_Lines3Rows;
		switch (tableType)
		{
			case MachineTableType.TABLE_4X5:
				rows = k_Lines4Rows;
				break;
			case MachineTableType.TABLE_4X4X4X3X2:
				rows = k_Lines4Rows44432;
				break;
			case MachineTableType.TABLE_3X4X4X4X3:
				rows = k_Lines4Rows34443;
				break;
			case MachineTableType.TABLE_3X3:
				rows = k_Lines3x3;
				break;
			case MachineTableType.TABLE_1X3:
				rows = k_Lines1x3;
				break;
		}

		lines = new Vector2[rows.Length][];
		m_LineColors = new Color[rows.Length];
		for (int i = 0; i < rows.Length; i++)
		{
			lines[i] = new Vector2[rows[i].Length];
			for (int column = 0; column < rows[i].Length; column++)
			{
				lines[i][column] = new Vector2(column, rows[i][column] - '0');
			}
			m_LineColors[i] = colorOfHue((float)i / rows.Length);
		}
	}

	// A bright colour for each line, spread around the colour wheel
	private static Color colorOfHue(float hue)
	{
		float h = hue * 6;
		float x = 1 - Mathf.Abs(h % 2 - 1);
		switch ((int)h)
		{
			case 0: return new Color(1, x, 0);
			case 1: return new Color(x, 1, 0);
			case 2: return new Color(0, 1, x);
			case 3: return new Color(0, x, 1);
			case 4: return new Color(x, 0, 1);
			default: return new Color(1, 0, x);
		}
	}
}
