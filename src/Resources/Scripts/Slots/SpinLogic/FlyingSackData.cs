/*
 * Holds four integer settings for a flying sack: a probability, a minimum interval between sacks,
 * and a minimum and maximum win amount. The parameterless constructor fills them from the class
 * defaults, and the copy constructor duplicates another instance.
 */
using UnityEngine;

public class FlyingSackData
{
    /// <summary>
    /// These defaults are per-instance and private, so only the parameterless constructor uses
    /// them, while the win range defaults below are public statics that other code can read.
    /// </summary>
    private readonly int DEFAULT_PROB = 120;
    private readonly int DEFAULT_MIN_INTERVAL = 40;

    public static readonly int DEFAULT_FLYING_SACK_MIN_WIN = 4;
    public static readonly int DEFAULT_FLYING_SACK_MAX_WIN = 8;

    private int probability_;
	public int probability
	{
		get { return probability_; }
		set { probability_ = value; }
	}

    private int minIntervalBetweenSacks_;
	/// <summary>
	/// Each setter stores its value as given, with no range check, so nothing keeps minWinAmount at
	/// or below maxWinAmount.
	/// </summary>
	public int minIntervalBetweenSacks
	{
		get { return minIntervalBetweenSacks_; }
		set { minIntervalBetweenSacks_ = value; }
	}

    private int minWinAmount_;
    public int minWinAmount
	{
		get { return minWinAmount_; }
		set { minWinAmount_ = value; }
	}

    private int maxWinAmount_;
    public int maxWinAmount
	{
		get { return maxWinAmount_; }
		set { maxWinAmount_ = value; }
	}

    /////////////////////////

    // Default flying sack data
    public FlyingSackData()
    {
        probability = DEFAULT_PROB;
        minIntervalBetweenSacks = DEFAULT_MIN_INTERVAL;
        maxWinAmount = DEFAULT_FLYING_SACK_MAX_WIN;
        minWinAmount = DEFAULT_FLYING_SACK_MIN_WIN;
    }

    // Copy constructor
    public FlyingSackData(FlyingSackData other)
    {
        // If other is null, this line throws a NullReferenceException. Because all four fields are
        // ints, the copy shares no state with other afterwards.
        this.probability = other.probability;
        this.minIntervalBetweenSacks = other.minIntervalBetweenSacks;
        this.minWinAmount = other.minWinAmount;
        this.maxWinAmount = other.maxWinAmount;
    }
}
