/*
 * Wraps the player's saved game data and Facebook data behind the IPlayer and IFacebookData
 * interfaces. The constructor loads both stores. Each game-data mutator writes the field and then
 * saves, so progress persists immediately. The Facebook setters change only the in-memory data and
 * do not call a save.
 */
using UnityEngine;
using System;
using MelriRia;

namespace MelriRia
{
	public class Player : IFacebookData, IPlayer
	{
		private GameData gamedata;
		private FacebookData fbData;

		public Player ()
		{
			gamedata = new GameData ();

			gamedata.load ();

			fbData = new FacebookData();
			fbData.Load();
		}

		public void addBalance (long change)
		{
			gamedata.balance += change;
			gamedata.save ();
		}

		public void addScore (long change)
		{
			gamedata.score += change;
			gamedata.save ();
		}

		/// <summary>
		/// Returns true when the bet does not exceed the balance, so a bet equal to the whole
		/// balance is allowed.
		/// </summary>
		public bool canBet (int bet)
		{
			if (bet <= gamedata.balance) {
				return true;
			} else {
				return false;
			}
		}

		public DateTime getNextCollectDate ()
		{
			return gamedata.nextCollectDate;	
		}

		public bool hasJackpotSet ()
		{
			return gamedata.hasKey (GameData.JACKPOT_ENTRY_TAG);	
		}

		public void setNextCollectDate (DateTime nextCollectDate)
		{
			gamedata.nextCollectDate = nextCollectDate;
			gamedata.save ();	
		}

		public long getBalance ()
		{
			return gamedata.balance;
		}
		
		public int getLevel ()
		{
			return gamedata.level;
		}
		
		public void addLevel (int levels)
		{
			gamedata.level += levels;
			gamedata.save ();
		}
		
		public int getLastBetIndex ()
		{
			return gamedata.lastBet;
		}
		
		public void setLastBetIndex (int lastBetIndex)
		{
			gamedata.lastBet = lastBetIndex;
			gamedata.save ();
		}

		public long getScore ()
		{
			return gamedata.score; 
		}

		public long Jackpot {
			get {
				return gamedata.jackpot;
			}
		}
		
		public bool hasSeenBonus()
		{
			return gamedata.hasSeenBonus;	
		}
		
		public void setHasSeenBonus(bool hasSeenBonus)
		{
			gamedata.hasSeenBonus = hasSeenBonus;	
			gamedata.save();
		}

		/// <summary>
		/// Raises at most one level per call, even when the score covers several. For example, a
		/// score of 150 with 100 required leaves a score of 50 and one level gained. The score is
		/// assigned without saving, and the save inside addLevel then persists the reduced score
		/// too.
		/// </summary>
		public void levelUp ()
		{
			double requiredScore = LevelComponent.getLevelUpNeededScore (getLevel ());

			if (requiredScore <= getScore ()) {
				gamedata.score = (long)Math.Max (0.0, getScore () - requiredScore);
				addLevel (1);
			}
		}
		
		public string getDeviceId()
		{
			return gamedata.deviceId;	
		}
		
		public void setFacebookID(string fbid)
		{
			fbData.fbid = fbid;	
		}
		
		public string getFacebookID()
		{
			return fbData.fbid;	
		}
		
		public bool didConnectToFB()
		{
			return fbData.didConnectToFB;	
		}
		
		public void setDidConnectToFB(bool didConnectToFB)
		{
			fbData.didConnectToFB = didConnectToFB;	
		}
	}
}
