/*
 * Player state contract: balance, level and score changes, bet checks and last bet index, next
 * collect date, device id, a bonus-seen flag and a read-only jackpot.
 */
namespace MelriRia
{
using System;
public interface IPlayer
{
   void addBalance( long change );
   void addLevel( int level);
   void addScore( long change);
   bool canBet(int bet);
   DateTime getNextCollectDate();
   void setNextCollectDate(DateTime nextCollectDate);
   long getBalance();
   int getLevel();
   int getLastBetIndex();
   void setLastBetIndex(int lastBetIndex);
   long getScore();
   void levelUp();
   string getDeviceId();
   bool hasSeenBonus();
   void setHasSeenBonus(bool hasSeenBonus);
   long Jackpot { get; }
}
}
