/*
 * Machine data exposing a read-only jackpot amount.
 */
namespace MelriRia
{
    public interface IMachineData
    {
        long Jackpot { get;}
    }
}
