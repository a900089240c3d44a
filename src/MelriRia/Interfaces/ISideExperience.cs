/*
 * Contract for a side experience that changes a ResultSet before calculation, given the spin
 * count, and after it, given the total bet. It also reports completion and reward, resets, and
 * exposes its odds parser.
 */
using UnityEngine;

namespace MelriRia
{
    public interface ISideExperience
    {
        bool canCompleteExperience();
        long getReward();

        void Reset();
        void ModifyResultSetBeforeCalculation(ResultSet resultSet, long spinCount, bool stickyWilds);
        void ModifyResultSetAfterCalculation(ResultSet resultSet, long totalBet, bool stickyWilds);
        void addSideExperienceInitialData(ResultSet resultSet);
        ISideExperienceOdds getSideExperinceOddsParser();
    }
}
