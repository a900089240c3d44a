/*
 * Holds the symbol grid of one spin result, together with side-experience result data and a sack
 * win amount. The grid lives in a single SymbolsArray, which the actual and visual properties both
 * expose, so the two views always match. The setters build that array in one of three ways: from
 * item identifiers resolved through the height configuration, from symbol type numbers mapped to
 * their default identifiers, or from ready ResultSymbolData. Clone rebuilds the grid from
 * identifiers.
 */
using System.Collections;
using System.Collections.Generic;

namespace MelriRia
{
   public class ResultSet
   {
      private HeightConfiguration m_symbolsConfiguration;

      private List<ISideExperienceResultData> sideExperiencesResultData;

      private MachineTableDimensions machineDimensions;

      /// <summary>
      /// Null until one of the set methods runs; the grid getters below dereference it.
      /// </summary>
      public SymbolsArray actualSymbolsArray { get; private set; }

      public ResultSymbolData[][] actualSymbols
      {
         get
         {
            return actualSymbolsArray.resultSymbols;
         }
      }

      /// <summary>
      /// Maps the grid to symbol identifiers, keeping the same jagged shape, and turns a null cell
      /// into -1. For example, a reel holding a symbol with identifier 4 and a null cell gives {4,
      /// -1}.
      /// </summary>
      public int[][] getResultSymbolsIntRepresntation()
      {
         ResultSymbolData[][] resultSymbolsDataReps = actualSymbols;
         int[][] resultInt = new int[resultSymbolsDataReps.Length][];
         for (int i = 0; i < resultSymbolsDataReps.Length; i++)
         {
            resultInt[i] = new int[resultSymbolsDataReps[i].Length];
            for (int j = 0; j < resultSymbolsDataReps[i].Length; j++)
            {
               if (resultSymbolsDataReps[i][j] == null)
               {
                  resultInt[i][j] = -1;
               }
               else
               {
                  resultInt[i][j] = resultSymbolsDataReps[i][j].symbolIdentifier;
               }
            }
         }
         return resultInt;
      }


      /// <summary>
      /// Gets the visual symbols array.
      /// </summary>
      /// <value>The visual symbols array.</value>
      public SymbolsArray visualSymbolsArray
      {
         get
         {
            return actualSymbolsArray;
         }
      }


      /// <summary>
      /// Gets the visual symbols.
      /// </summary>
      /// <value>The visual symbols.</value>
      public ResultSymbolData[][] visualSymbols
      {
         get
         {
            return actualSymbolsArray.resultSymbols;
         }
      }
      /// <summary>
      /// Starts at 0; Clone copies it.
      /// </summary>
      public int flyingSackWinAmountBeforeMult { get; set; }

      public ResultSet(HeightConfiguration symbolsConfiguration, MachineTableDimensions machineDimensions)
      {
         this.machineDimensions = machineDimensions;
         this.m_symbolsConfiguration = symbolsConfiguration;
         sideExperiencesResultData = new List<ISideExperienceResultData>();
         this.flyingSackWinAmountBeforeMult = 0;
      }
      /// <summary>
      /// Sets the actual symbols array.
      /// </summary>
      /// <param name="symbols">Symbols.</param>
      public void setActualSymbols(string[][] symbols)
      {
         // Resolves each identifier to its symbol identifier through the height configuration and
         // replaces any earlier grid.
         actualSymbolsArray = new SymbolsArray(symbols, this.m_symbolsConfiguration, this.machineDimensions);
      }

      /// <summary>
      /// Sets the actual and visible symbols array.
      /// </summary>
      /// <param name="symbols">Symbols.</param>
      public void setActualAndVisibleSymbols(string[][] symbols)
      {
         this.setActualSymbols(symbols);
      }

      /// <summary>
      /// Sets the actual and visible symbols array.
      /// </summary>
      /// <param name="symbols">Symbols.</param>
      public void setResultSymbols(ResultSymbolData[][] symbols)
      {
         actualSymbolsArray = new SymbolsArray(symbols, this.machineDimensions);
      }

      /// <summary>
      /// Each number is cast to an OddsData.SYMBOLS value and turned into that type's default item
      /// identifier. setActualSymbols then resolves it back into a symbol, so the stored cells
      /// carry identifiers rather than the raw numbers.
      /// </summary>
      public void setActualAndVisualBySymbolTypes(int[][] symbols)
      {
         string[][] actualSymbolsString = new string[symbols.Length][];

         for (int i = 0; i < symbols.Length; i++)
         {

            actualSymbolsString[i] = new string[symbols[i].Length];
            for (int j = 0; j < symbols[i].Length; j++)
            {
               actualSymbolsString[i][j] = m_symbolsConfiguration.getDefaultIdentifierForType((OddsData.SYMBOLS)symbols[i][j]);
            }
         }
         setActualSymbols(actualSymbolsString);
      }

      /// <summary>
      /// Returns a new jagged int array with the same values and shape as the input, built row by
      /// row through ArrayList.
      /// </summary>
      private int[][] setActual(int[][] symbols)
      {
         ArrayList symbolsVis = new ArrayList();

         for (int i = 0; i < symbols.Length; i++)
         {
            ArrayList row = new ArrayList();
            for (int j = 0; j < symbols[i].Length; j++)
            {
               row.Add(symbols[i][j]);
            }
            symbolsVis.Add(row.ToArray(typeof(int)));
         }

         return (int[][])symbolsVis.ToArray(typeof(int[]));
      }

      /// <summary>
      /// Clone this instance.
      /// </summary>
      public ResultSet Clone()
      {
         // The copy gets new ResultSymbolData built from each cell's item identifier, so it shares
         // no cells with this one. The side-experience list is new but holds the same entries. The
         // grid must be set and have no null cells.
         ResultSet clone = new ResultSet(this.m_symbolsConfiguration, this.machineDimensions);
         clone.flyingSackWinAmountBeforeMult = this.flyingSackWinAmountBeforeMult;
         string[][] symbols = new string[this.actualSymbols.Length][];
         for (int i = 0; i < this.actualSymbols.Length; i++)
         {
            symbols[i] = new string[this.actualSymbols[i].Length];
            for (int j = 0; j < this.actualSymbols[i].Length; j++)
            {
               symbols[i][j] = this.actualSymbols[i][j].itemIdentifier;
            }
         }
         clone.setActualSymbols(symbols);
         clone.sideExperiencesResultData = new List<ISideExperienceResultData>(this.sideExperiencesResultData);
         return clone;
      }

      public override string ToString()
      {
         string result = string.Empty;
         // Writes each reel on its own line, with every identifier preceded by a comma; e.g. reels
         // {a,b} and {c} give ",a,b" and ",c", each followed by a line break.
         for (int i = 0; i < actualSymbols.Length; i++, result += "\n")
         {
            for (int j = 0; j < actualSymbols[i].Length; j++)
            {
               result += "," + actualSymbols[i][j].itemIdentifier;
            }
         }
         return result;
      }

      /// <summary>
      /// Entries keep their order of addition; the getter below returns the live list, so a
      /// caller's changes to it show up here.
      /// </summary>
      public void AddSideExperienceResultData(ISideExperienceResultData sideExperienceResultData)
      {
         this.sideExperiencesResultData.Add(sideExperienceResultData);
      }

      public List<ISideExperienceResultData> GetSideExperiencesResultData()
      {
         return sideExperiencesResultData;
      }

   }
}
