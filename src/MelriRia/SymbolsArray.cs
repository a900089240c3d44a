/*
 * Wraps a jagged grid of ResultSymbolData, whose outer index is the reel, together with the
 * machine table dimensions. It is built either from ready cells or from item identifiers. Each
 * identifier becomes a cell carrying that identifier and the symbol identifier the height
 * configuration gives for it. Callers can read the whole grid, flatten it reel by reel, or copy
 * only the cells inside each reel's configured length.
 */
using System.Collections.Generic;

namespace MelriRia
{
    public class SymbolsArray
    {
        private MachineTableDimensions machineDimentions;

        private ResultSymbolData[][] m_resultSymbols;

        public SymbolsArray(ResultSymbolData[][] resultSymbols, MachineTableDimensions machineTableDimensions)
        {
            this.machineDimentions = machineTableDimensions;
            this.resultSymbols = resultSymbols;
        }
        public SymbolsArray(string[][] identifiers, HeightConfiguration symbolConfiguration, MachineTableDimensions machineTableDimensions)
        {
            this.machineDimentions = machineTableDimensions;

            resultSymbols = new ResultSymbolData[identifiers.Length][];

            //for identifiers of the symbols that we need to display give them back actual symbols from the heigh configuration
            for (int i = 0; i < identifiers.Length; i++)
            {
                resultSymbols[i] = new ResultSymbolData[identifiers[i].Length];
                for (int j = 0; j < identifiers[i].Length; j++)
                {
                    // Logs an error for any identifier the configuration does not know.
                    SymbolDimensions d = symbolConfiguration.getSymbolDimensionByItemId(identifiers[i][j]);
                    if (d == null)
                    {
                        LogManager.sharedManager.LogError("could not find dimension for:" + identifiers[i][j]);
                    }
                    resultSymbols[i][j] = new ResultSymbolData(identifiers[i][j], (int)d.symbolIdentifier);
                }
            }
        }

        /// <summary>
        /// Set only by the constructors.
        /// </summary>
        public ResultSymbolData[][] resultSymbols
        {
            get
            {
                return this.m_resultSymbols;
            }
            private set
            {
                this.m_resultSymbols = value;
            }
        }

        /// <summary>
        /// For each of numOfColumns reels, copies the first reelLengths[i] cells and drops any
        /// beyond that length. For example, reel lengths 3,4,4,4,3 over a grid of five cells per
        /// reel keep 3, 4, 4, 4 and 3 cells. The stored grid is not changed.
        /// </summary>
        public ResultSymbolData[][] getResultSymbolsWithinDimensions()
        {
            ResultSymbolData[][] resultSymbols = new ResultSymbolData[this.resultSymbols.Length][];

            for (int i = 0; i < this.machineDimentions.numOfColumns; i++)
            {
                int machineTableTopConfiguationNumSymbolsPerCurrentReel = this.machineDimentions.reelLengths[i];
                resultSymbols[i] = new ResultSymbolData[machineTableTopConfiguationNumSymbolsPerCurrentReel];
                for (int j = 0; j < machineTableTopConfiguationNumSymbolsPerCurrentReel; j++)
                {
                    resultSymbols[i][j] = this.resultSymbols[i][j];
                }
            }
            return resultSymbols;
        }

        /// <summary>
        /// Flattens reel by reel: all cells of reel 0 come first, then reel 1, and so on.
        /// </summary>
        public List<ResultSymbolData> getResultSymbolsList()
        {
            List<ResultSymbolData> symbols = new List<ResultSymbolData>();
            for (int i = 0; i < resultSymbols.Length; i++)
            {
                for (int j = 0; j < resultSymbols[i].Length; j++)
                {
                    symbols.Add(resultSymbols[i][j]);
                }
            }
            return symbols;
        }

        /// <summary>
        /// Same order as getResultSymbolsList, restricted to the trimmed grid from
        /// getResultSymbolsWithinDimensions.
        /// </summary>
        public List<ResultSymbolData> getResultSymbolsListWithinDimensions()
        {
            List<ResultSymbolData> symbols = new List<ResultSymbolData>();
            ResultSymbolData[][] symbolsArray = this.getResultSymbolsWithinDimensions();
            for (int i = 0; i < symbolsArray.Length; i++)
            {
                for (int j = 0; j < symbolsArray[i].Length; j++)
                {
                    symbols.Add(symbolsArray[i][j]);
                }
            }
            return symbols;
        }
    }
}
