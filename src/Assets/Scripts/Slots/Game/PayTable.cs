/// <summary>
/// Builds a payout table for one machine layout when constructed, then exposes it read-only through
/// private setters. The constructor picks one builder by the layout type. Five of the six builders
/// then choose between two value sets with HasWildExpansion, and each builder fills symbol rows
/// through SetTableValues and sets the low and high payout thresholds. ToString walks every row, so
/// the constructor logs the finished table only after the builder has run.
/// </summary>
public class PayTable : IPayTable {
	//===============================================
	// PROPERTIES
	//===============================================
    /* array containing data about how much each item is worth when matched.
     * the array index is the item identifier, and each element is another array
     * containing the payout for the number of times the item is matched */
    public int[][] tableData  { get; private set; }
	/** threshold for low payout */
	public int lowPayoutThreshold { get; private set; }
	/** threshold for high payout */
	public int highPayoutThreshold { get; private set; }
	
	
	//===============================================
	// CONSTRUCTOR
	//===============================================
	
	/** Constructor */
	public PayTable(MelriRia.MachineSettings machineSettings) {
        // One row slot per symbol value. Rows a builder never sets stay null, which ToString and
        // any reader of tableData must allow for.
        tableData = new int[OddsData.SYMBOLS_NUM][];
        // There is no default case, so a layout type not listed leaves every row null and both
        // thresholds at 0, and the object is still created and logged.
        switch (machineSettings.MACHINE_TABLE_TYPE)
        {
            case MelriRia.MachineTableType.TABLE_3X5:
                BuildTable3x5(machineSettings);
                break;
            case MelriRia.MachineTableType.TABLE_4X5:
                BuildTable4x5(machineSettings);
                break;
            case MelriRia.MachineTableType.TABLE_4X4X4X3X2:
                BuildTable4x4x4x3x2(machineSettings);
                break;
            case MelriRia.MachineTableType.TABLE_3X4X4X4X3:
                BuildTable3x4x4x4x3(machineSettings);
                break;
            case MelriRia.MachineTableType.TABLE_3X3:
                BuildTable3x3(machineSettings);
                break;
            case MelriRia.MachineTableType.TABLE_1X3:
                BuildTable1x3(machineSettings);
                break;
        }
        // Runs after the switch so the logged text, built by ToString, shows the filled rows.
        MelriRia.LogManager.sharedManager.Log("PayTable Created: \n" + this.ToString());
	}

    /// <summary>
    /// Has no wild-expansion branch and fills only NORMAL_1 to NORMAL_5 and WILD, with three
    /// entries each; every other symbol row, including scatter, bonus and jackpot, stays null.
    /// </summary>
    private void BuildTable1x3(MelriRia.MachineSettings machineSettings)
    {
        // The first entry is 0 here and in every row any builder sets; the later entries rise.
        SetTableValues(OddsData.SYMBOLS.NORMAL_1, new int[] { 0, 200, 1000});
        SetTableValues(OddsData.SYMBOLS.NORMAL_2, new int[] { 0, 15, 25});
        SetTableValues(OddsData.SYMBOLS.NORMAL_3, new int[] { 0, 7, 15});
        SetTableValues(OddsData.SYMBOLS.NORMAL_4, new int[] { 0, 2, 4 });
        SetTableValues(OddsData.SYMBOLS.NORMAL_5, new int[] { 0, 1, 2});
        SetTableValues(OddsData.SYMBOLS.WILD, new int[] { 0, 30, 300 });

        // These thresholds, 5 and 15, are far below the 50 and 100 that most five-entry sets use.
        lowPayoutThreshold = 5;
        highPayoutThreshold = 15;
    }

    /// <summary>
    /// Fills five-entry rows for all twelve listed symbols. With wild expansion the regular and
    /// WILD rows pay less, e.g. NORMAL_1 tops out at 800 instead of 1200 and WILD at 300 instead of
    /// 1500, while the SCATTER, BONUS and JACKPOT rows and both thresholds stay the same.
    /// </summary>
    private void BuildTable3x5(MelriRia.MachineSettings machineSettings)
    {        
        // Branches on the wild height from the machine's height configuration, not on the table
        // type.
        if (HasWildExpansion(machineSettings))
        {
            SetTableValues(OddsData.SYMBOLS.NORMAL_1, new int[] { 0, 5, 30, 80, 800 });
            SetTableValues(OddsData.SYMBOLS.NORMAL_2, new int[] { 0, 3, 20, 60, 400 });
            SetTableValues(OddsData.SYMBOLS.NORMAL_3, new int[] { 0, 2, 15, 50, 200 });
            SetTableValues(OddsData.SYMBOLS.NORMAL_4, new int[] { 0, 0, 15, 40, 150 });
            SetTableValues(OddsData.SYMBOLS.NORMAL_5, new int[] { 0, 0, 15, 30, 100 });
            SetTableValues(OddsData.SYMBOLS.NORMAL_6, new int[] { 0, 0, 10, 20, 80 });
            SetTableValues(OddsData.SYMBOLS.NORMAL_7, new int[] { 0, 0, 10, 15, 60 });
            SetTableValues(OddsData.SYMBOLS.NORMAL_8, new int[] { 0, 0, 5, 10, 50 });
            // SCATTER, BONUS and JACKPOT use the same rows in every five-entry set of every
            // builder.
            SetTableValues(OddsData.SYMBOLS.SCATTER, new int[] { 0, 0, 5, 10, 15 });
            SetTableValues(OddsData.SYMBOLS.BONUS, new int[] { 0, 0, 1, 2, 3  });
            SetTableValues(OddsData.SYMBOLS.WILD, new int[] { 0, 0, 40, 80, 300 });
            SetTableValues(OddsData.SYMBOLS.JACKPOT, new int[] { 0, 0, 0, 1, 2 });

            lowPayoutThreshold = 50;
            highPayoutThreshold = 100;
        }
        else
        {
            // The value list is split over two lines but is still the five entries 0, 7, 50, 200,
            // 1200.
            SetTableValues(OddsData.SYMBOLS.NORMAL_1, new int[] { 0, 7, 50
                , 200, 1200 });
            SetTableValues(OddsData.SYMBOLS.NORMAL_2, new int[] { 0, 5, 30, 150, 600 });
            SetTableValues(OddsData.SYMBOLS.NORMAL_3, new int[] { 0, 5, 30, 100, 400 });
            SetTableValues(OddsData.SYMBOLS.NORMAL_4, new int[] { 0, 0, 20, 80, 200 });
            SetTableValues(OddsData.SYMBOLS.NORMAL_5, new int[] { 0, 0, 20, 60, 150 });
            SetTableValues(OddsData.SYMBOLS.NORMAL_6, new int[] { 0, 0, 15, 50, 120 });
            SetTableValues(OddsData.SYMBOLS.NORMAL_7, new int[] { 0, 0, 10, 30, 70 });
            SetTableValues(OddsData.SYMBOLS.NORMAL_8, new int[] { 0, 0, 5, 20, 50 });
            SetTableValues(OddsData.SYMBOLS.SCATTER, new int[] { 0, 0, 5, 10, 15 });
            SetTableValues(OddsData.SYMBOLS.BONUS, new int[] { 0, 0, 1, 2, 3 });
            SetTableValues(OddsData.SYMBOLS.WILD, new int[] { 0, 15, 150, 300, 1500});
            SetTableValues(OddsData.SYMBOLS.JACKPOT, new int[] { 0, 0, 0, 1, 2 });

            lowPayoutThreshold = 50;
            highPayoutThreshold = 100;
        }
    }

    /// <summary>
    /// Both branches set identical rows except the fourth entry of NORMAL_5 to NORMAL_8, which wild
    /// expansion lowers (40, 25, 15, 7 instead of 50, 30, 20, 10); the thresholds are 50 and 100
    /// either way.
    /// </summary>
    private void BuildTable4x5(MelriRia.MachineSettings machineSettings)
    {
        if (HasWildExpansion(machineSettings))
        {
            SetTableValues(OddsData.SYMBOLS.NORMAL_1, new int[] { 0, 3, 30, 200, 800 });
            SetTableValues(OddsData.SYMBOLS.NORMAL_2, new int[] { 0, 2, 20, 150, 600 });
            SetTableValues(OddsData.SYMBOLS.NORMAL_3, new int[] { 0, 2, 20, 100, 400 });
            SetTableValues(OddsData.SYMBOLS.NORMAL_4, new int[] { 0, 0, 10, 70, 200 });
            SetTableValues(OddsData.SYMBOLS.NORMAL_5, new int[] { 0, 0, 10, 40, 150 });
            SetTableValues(OddsData.SYMBOLS.NORMAL_6, new int[] { 0, 0, 7, 25, 100 });
            SetTableValues(OddsData.SYMBOLS.NORMAL_7, new int[] { 0, 0, 5, 15, 60 });
            SetTableValues(OddsData.SYMBOLS.NORMAL_8, new int[] { 0, 0, 3, 7, 40 });
            SetTableValues(OddsData.SYMBOLS.SCATTER, new int[] { 0, 0, 5, 10, 15 });
            SetTableValues(OddsData.SYMBOLS.BONUS, new int[] { 0, 0, 1, 2, 3 });
            SetTableValues(OddsData.SYMBOLS.WILD, new int[] { 0, 10, 50, 200, 1000});
            SetTableValues(OddsData.SYMBOLS.JACKPOT, new int[] { 0, 0, 0, 1, 2 });

            lowPayoutThreshold = 50;
            highPayoutThreshold = 100;
        }
        else
        {
            SetTableValues(OddsData.SYMBOLS.NORMAL_1, new int[] { 0, 3, 30, 200, 800});
            SetTableValues(OddsData.SYMBOLS.NORMAL_2, new int[] { 0, 2, 20, 150, 600 });
            SetTableValues(OddsData.SYMBOLS.NORMAL_3, new int[] { 0, 2, 20, 100, 400 });
            SetTableValues(OddsData.SYMBOLS.NORMAL_4, new int[] { 0, 0, 10, 70, 200 });
            // Without wild expansion NORMAL_5 pays 50 at its fourth entry instead of 40; this and
            // the next three rows are where the two 4x5 sets differ.
            SetTableValues(OddsData.SYMBOLS.NORMAL_5, new int[] {0, 0, 10, 50, 150});
            SetTableValues(OddsData.SYMBOLS.NORMAL_6, new int[] { 0, 0, 7, 30, 100 });
            SetTableValues(OddsData.SYMBOLS.NORMAL_7, new int[] { 0, 0, 5, 20, 60 });
            SetTableValues(OddsData.SYMBOLS.NORMAL_8, new int[] { 0, 0, 3, 10, 40 });
            SetTableValues(OddsData.SYMBOLS.SCATTER, new int[] { 0, 0, 5, 10, 15 });
            SetTableValues(OddsData.SYMBOLS.BONUS, new int[] { 0, 0, 1, 2, 3 });
            SetTableValues(OddsData.SYMBOLS.WILD, new int[] { 0, 10, 50, 200, 1000});
            SetTableValues(OddsData.SYMBOLS.JACKPOT, new int[] { 0, 0, 0, 1, 2});
            lowPayoutThreshold = 50;
            highPayoutThreshold = 100;
        }
        
    }

    /// <summary>
    /// Both branches set identical values and thresholds, so HasWildExpansion does not change the
    /// result for this layout; a change meant for both cases has to be made in both blocks.
    /// </summary>
    private void BuildTable3x4x4x4x3(MelriRia.MachineSettings machineSettings)
    {
        if (HasWildExpansion(machineSettings))
        {
            SetTableValues(OddsData.SYMBOLS.NORMAL_1, new int[] { 0, 3, 30, 70, 400});
            SetTableValues(OddsData.SYMBOLS.NORMAL_2, new int[] { 0, 2, 20, 50, 300 });
            SetTableValues(OddsData.SYMBOLS.NORMAL_3, new int[] { 0, 2, 15, 40, 200 });
            SetTableValues(OddsData.SYMBOLS.NORMAL_4, new int[] { 0, 0, 10, 30, 200});
            SetTableValues(OddsData.SYMBOLS.NORMAL_5, new int[] {0, 0, 8, 20, 100});
            SetTableValues(OddsData.SYMBOLS.NORMAL_6, new int[] { 0, 0, 6, 15, 50});
            SetTableValues(OddsData.SYMBOLS.NORMAL_7, new int[] { 0, 0, 5, 10, 40});
            SetTableValues(OddsData.SYMBOLS.NORMAL_8, new int[] { 0, 0, 3, 6, 30});
            SetTableValues(OddsData.SYMBOLS.SCATTER, new int[] { 0, 0, 5, 10, 15 });
            SetTableValues(OddsData.SYMBOLS.BONUS, new int[] { 0, 0, 1, 2, 3 });
            SetTableValues(OddsData.SYMBOLS.WILD, new int[] { 0, 10, 40, 80, 500});
            SetTableValues(OddsData.SYMBOLS.JACKPOT, new int[] { 0, 0, 0, 1, 2});

            lowPayoutThreshold = 50;
            highPayoutThreshold = 100;
        }
        else
        {
            SetTableValues(OddsData.SYMBOLS.NORMAL_1, new int[] { 0, 3, 30, 70, 400 });
            SetTableValues(OddsData.SYMBOLS.NORMAL_2, new int[] { 0, 2, 20, 50, 300 });
            SetTableValues(OddsData.SYMBOLS.NORMAL_3, new int[] { 0, 2, 15, 40, 200 });
            SetTableValues(OddsData.SYMBOLS.NORMAL_4, new int[] { 0, 0, 10, 30, 200 });
            SetTableValues(OddsData.SYMBOLS.NORMAL_5, new int[] { 0, 0, 8, 20, 100 });
            SetTableValues(OddsData.SYMBOLS.NORMAL_6, new int[] { 0, 0, 6, 15, 50 });
            SetTableValues(OddsData.SYMBOLS.NORMAL_7, new int[] { 0, 0, 5, 10, 40 });
            SetTableValues(OddsData.SYMBOLS.NORMAL_8, new int[] { 0, 0, 3, 6, 30});
            SetTableValues(OddsData.SYMBOLS.SCATTER, new int[] { 0, 0, 5, 10, 15 });
            SetTableValues(OddsData.SYMBOLS.BONUS, new int[] { 0, 0, 1, 2, 3 });
            SetTableValues(OddsData.SYMBOLS.WILD, new int[] { 0, 10, 40, 80, 500 });
            SetTableValues(OddsData.SYMBOLS.JACKPOT, new int[] { 0, 0, 0, 1, 2 });

            lowPayoutThreshold = 50;
            highPayoutThreshold = 100;
        }
    }

    /// <summary>
    /// With wild expansion this layout uses the same values as the 3x4x4x4x3 sets but with
    /// thresholds 40 and 80. Without it, it uses the same values as the 4x5 non-expansion set, with
    /// 50 and 100.
    /// </summary>
    private void BuildTable4x4x4x3x2(MelriRia.MachineSettings machineSettings)
    {
        if (HasWildExpansion(machineSettings))
        {
            SetTableValues(OddsData.SYMBOLS.NORMAL_1, new int[] { 0, 3, 30, 70, 400 });
            SetTableValues(OddsData.SYMBOLS.NORMAL_2, new int[] { 0, 2, 20, 50, 300 });
            SetTableValues(OddsData.SYMBOLS.NORMAL_3, new int[] { 0, 2, 15, 40, 200 });
            SetTableValues(OddsData.SYMBOLS.NORMAL_4, new int[] { 0, 0, 10, 30, 200 });
            SetTableValues(OddsData.SYMBOLS.NORMAL_5, new int[] { 0, 0, 8, 20, 100 });
            SetTableValues(OddsData.SYMBOLS.NORMAL_6, new int[] { 0, 0, 6, 15, 50 });
            SetTableValues(OddsData.SYMBOLS.NORMAL_7, new int[] { 0, 0, 5, 10, 40 });
            SetTableValues(OddsData.SYMBOLS.NORMAL_8, new int[] { 0, 0, 3, 6, 30 });
            SetTableValues(OddsData.SYMBOLS.SCATTER, new int[] { 0, 0, 5, 10, 15 });
            SetTableValues(OddsData.SYMBOLS.BONUS, new int[] { 0, 0, 1, 2, 3 });
            SetTableValues(OddsData.SYMBOLS.WILD, new int[] { 0, 10, 40, 80, 500 });
            SetTableValues(OddsData.SYMBOLS.JACKPOT, new int[] { 0, 0, 0, 1, 2 });

            lowPayoutThreshold = 40;
            highPayoutThreshold = 80;
        }
        else 
        {
            // These rows repeat the 4x5 non-expansion values literally rather than sharing them,
            // so editing one layout leaves the other unchanged.
            SetTableValues(OddsData.SYMBOLS.NORMAL_1, new int[] { 0, 3, 30, 200, 800 });
            SetTableValues(OddsData.SYMBOLS.NORMAL_2, new int[] { 0, 2, 20, 150, 600 });
            SetTableValues(OddsData.SYMBOLS.NORMAL_3, new int[] { 0, 2, 20, 100, 400 });
            SetTableValues(OddsData.SYMBOLS.NORMAL_4, new int[] { 0, 0, 10, 70, 200 });
            SetTableValues(OddsData.SYMBOLS.NORMAL_5, new int[] { 0, 0, 10, 50, 150 });
            SetTableValues(OddsData.SYMBOLS.NORMAL_6, new int[] { 0, 0, 7, 30, 100 });
            SetTableValues(OddsData.SYMBOLS.NORMAL_7, new int[] { 0, 0, 5, 20, 60 });
            SetTableValues(OddsData.SYMBOLS.NORMAL_8, new int[] { 0, 0, 3, 10, 40 });
            SetTableValues(OddsData.SYMBOLS.SCATTER, new int[] { 0, 0, 5, 10, 15 });
            SetTableValues(OddsData.SYMBOLS.BONUS, new int[] { 0, 0, 1, 2, 3 });
            SetTableValues(OddsData.SYMBOLS.WILD, new int[] { 0, 10, 50, 200, 1000 });
            SetTableValues(OddsData.SYMBOLS.JACKPOT, new int[] { 0, 0, 0, 1, 2 });

            lowPayoutThreshold = 50;
            highPayoutThreshold = 100;
        }
        
    }

    /// <summary>
    /// Rows have three entries. Wild expansion lowers NORMAL_1 to NORMAL_3 and halves the top WILD
    /// entry from 200 to 100, while JACKPOT pays 0 at every entry in both branches.
    /// </summary>
    private void BuildTable3x3(MelriRia.MachineSettings machineSettings)
    {
        if (HasWildExpansion(machineSettings))
        {
            SetTableValues(OddsData.SYMBOLS.NORMAL_1, new int[] { 0, 8, 100});
            SetTableValues(OddsData.SYMBOLS.NORMAL_2, new int[] { 0, 6, 80 });
            SetTableValues(OddsData.SYMBOLS.NORMAL_3, new int[] { 0, 5, 40 });
            SetTableValues(OddsData.SYMBOLS.NORMAL_4, new int[] { 0, 3, 20 });
            SetTableValues(OddsData.SYMBOLS.NORMAL_5, new int[] { 0, 3, 10 });
            SetTableValues(OddsData.SYMBOLS.NORMAL_6, new int[] { 0, 2, 5 });
            SetTableValues(OddsData.SYMBOLS.NORMAL_7, new int[] { 0, 0, 4 });
            SetTableValues(OddsData.SYMBOLS.NORMAL_8, new int[] { 0, 0, 2 });
            SetTableValues(OddsData.SYMBOLS.SCATTER, new int[] { 0, 0, 5 });
            SetTableValues(OddsData.SYMBOLS.BONUS, new int[] { 0, 0, 1 });
            SetTableValues(OddsData.SYMBOLS.WILD, new int[] { 0, 0, 100});
            SetTableValues(OddsData.SYMBOLS.JACKPOT, new int[3] { 0, 0, 0 } );

            // Unlike the five-entry layouts, the thresholds here depend on the branch: 5 and 30
            // with wild expansion, 10 and 40 without.
            lowPayoutThreshold = 5;
            highPayoutThreshold = 30;
        }
        else
        {
            SetTableValues(OddsData.SYMBOLS.NORMAL_1, new int[] { 0, 10, 150 });
            SetTableValues(OddsData.SYMBOLS.NORMAL_2, new int[] { 0, 8, 100 });
            SetTableValues(OddsData.SYMBOLS.NORMAL_3, new int[] { 0, 5, 50 });
            SetTableValues(OddsData.SYMBOLS.NORMAL_4, new int[] { 0, 3, 20 });
            SetTableValues(OddsData.SYMBOLS.NORMAL_5, new int[] { 0, 3, 10});
            SetTableValues(OddsData.SYMBOLS.NORMAL_6, new int[] { 0, 2, 5 });
            SetTableValues(OddsData.SYMBOLS.NORMAL_7, new int[] { 0, 0, 4 });
            SetTableValues(OddsData.SYMBOLS.NORMAL_8, new int[] { 0, 0, 2 });
            SetTableValues(OddsData.SYMBOLS.SCATTER, new int[] { 0, 0, 5 });
            SetTableValues(OddsData.SYMBOLS.BONUS, new int[] { 0, 0, 1 });
            SetTableValues(OddsData.SYMBOLS.WILD, new int[] {0, 0, 200});
            SetTableValues(OddsData.SYMBOLS.JACKPOT, new int[3] { 0, 0, 0 });

            lowPayoutThreshold = 10;
            highPayoutThreshold = 40;
        }

    }

    /// <summary>
    /// Produces one line per symbol slot: the enum name, a space, then each entry followed by a
    /// comma. For example, the 1x3 WILD row reads "WILD 0,30,300,", and a null row prints only its
    /// name.
    /// </summary>
    public override string ToString()
	{
		string str = string.Empty;
		for(int i=0; i < tableData.Length; i++)
		{
			 // This cast and the (int)symbol in SetTableValues use the same enum mapping, so each
			 // line's label matches its row.
			 str += (OddsData.SYMBOLS)i + " ";
			// Needed because builders leave unset symbols without a row, e.g. SCATTER in the 1x3
			// layout.
			if(tableData[i] != null)
			{
				for(int j=0; j<tableData[i].Length; j++)
				{
					 str += tableData[i][j] + ",";
				}
			}	
			str += "\n";
		}
		
		return str;
	}

    /// <summary>
    /// True only when the wild symbol's configured height is above 1; a height of 1 or less selects
    /// each builder's non-expansion values.
    /// </summary>
    bool HasWildExpansion(MelriRia.MachineSettings machineSettings)
    {
        return 1 < machineSettings.HEIGHT_CONFIGURATION.wildDimensions.height;
    }

    /// <summary>
    /// Copies values into a fresh row, so later edits to the caller's array do not reach the table,
    /// and a second call for the same symbol replaces that row. The symbol's int value must be
    /// below SYMBOLS_NUM, or indexing throws IndexOutOfRangeException.
    /// </summary>
    private void SetTableValues(OddsData.SYMBOLS symbol, int[] values)
    {
        var symbolTypeAsInt = (int)symbol;
        // The row length follows the array passed in: five entries from the five-column builders,
        // three from 3x3 and 1x3.
        tableData[symbolTypeAsInt] = new int[values.Length];
        for (int i = 0; i < values.Length; i++)
        {
            tableData[symbolTypeAsInt][i] = values[i];
        }
    }
}
