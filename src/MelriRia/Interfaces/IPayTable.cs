/// <summary>
/// Pay table given as a jagged int array together with low and high payout thresholds.
/// </summary>
public interface IPayTable
{
    int[][] tableData { get; }

    int lowPayoutThreshold { get; }
    int highPayoutThreshold { get; }
}
