/*
 * Holds the player's saved progress (balance, jackpot, level, score, last bet, next collect time,
 * device id and bonus flag) and moves it to and from PlayerPreferencesWriter under the string keys
 * declared at the top. load should run before the fields are read, so that stored values replace
 * the field initializers. save writes balance, score, level, collect date, device id, bonus flag
 * and last bet, then calls Save.
 */
using UnityEngine;
using System;

namespace MelriRia
{
	public class GameData
	{
		public static readonly string BALANCE_ENTRY_TAG = "balance";
		public static readonly string SCORE_ENTRY_TAG = "score";
		public static readonly string LEVEL_ENTRY_TAG = "level";
		public static readonly string LAST_BET_ENTRY_TAG = "lastBet";
		public static readonly string JACKPOT_ENTRY_TAG = "jackpot";
		public static readonly string NEXT_COLLECT_ENTRY_TAG = "nextCollectDate";
		public static readonly string DEVICE_ID_ENTRY_TAG = "deviceId";
		public static readonly string SEEN_BONUS_ENTRY_TAG = "hasSeenBonus";
		
		public static readonly int INITIAL_LEVEL = 1;
		public static readonly int INITIAL_SCORE = 0;
		public const long INITIAL_DEFAULT_JACKPOT = 1000000;
		
		/// <summary>
		/// The starting balance of 1000 stays only when load finds no stored balance.
		/// </summary>
		private long _balance = 1000;
		public long jackpot = INITIAL_DEFAULT_JACKPOT;
		public int level = GameData.INITIAL_LEVEL;
		public long score = GameData.INITIAL_SCORE;
		public int lastBet;
		/// <summary>
		/// Defaults to the time this object is created, and load replaces it only when a stored
		/// value exists.
		/// </summary>
		public DateTime nextCollectDate = System.DateTime.Now;
		public string deviceId;
		public bool hasSeenBonus;
		
		public long balance
		{
			get 
			{
				return _balance;	
			}
			// Negative assignments are clamped to zero: setting -250 leaves 0. Because load
			// assigns through this property, a stored negative is clamped too.
			set 
			{ 
				_balance = value; 
				if(_balance < 0)
				{
					_balance = 0;	
				}
			}
		}
		
		public void save()
		{
			PlayerPreferencesWriter.SetLong(GameData.BALANCE_ENTRY_TAG, balance);
			PlayerPreferencesWriter.SetLong(GameData.SCORE_ENTRY_TAG, score);
			PlayerPreferencesWriter.SetInt(GameData.LEVEL_ENTRY_TAG, level);
			// DateTime.ToBinary packs the ticks and Kind into one long, which is stored as its
			// decimal string. load reverses this with Convert.ToInt64 and DateTime.FromBinary.
			PlayerPreferencesWriter.SetString(GameData.NEXT_COLLECT_ENTRY_TAG, nextCollectDate.ToBinary().ToString());
			PlayerPreferencesWriter.SetString(GameData.DEVICE_ID_ENTRY_TAG, deviceId);
			PlayerPreferencesWriter.SetInt(GameData.SEEN_BONUS_ENTRY_TAG, hasSeenBonus ? 1 : 0);
			PlayerPreferencesWriter.SetInt(GameData.LAST_BET_ENTRY_TAG, lastBet);
			PlayerPreferencesWriter.Save();
		}
		
		public bool hasKey(string key)
		{
			return PlayerPreferencesWriter.HasKey(key);	
		}
		
		/// <summary>
		/// Each entry is read only if its key exists, so any missing entry keeps its current field
		/// value.
		/// </summary>
		public void load()
		{		
			if(PlayerPreferencesWriter.HasKey(GameData.BALANCE_ENTRY_TAG))
			{
				balance = PlayerPreferencesWriter.GetLong(GameData.BALANCE_ENTRY_TAG);
			}
			if(PlayerPreferencesWriter.HasKey(GameData.JACKPOT_ENTRY_TAG))
			{
				jackpot = PlayerPreferencesWriter.GetLong(GameData.JACKPOT_ENTRY_TAG);
			}
			if(PlayerPreferencesWriter.HasKey(GameData.SCORE_ENTRY_TAG))
			{
				score = PlayerPreferencesWriter.GetLong(GameData.SCORE_ENTRY_TAG);
			}
			if(PlayerPreferencesWriter.HasKey(GameData.LEVEL_ENTRY_TAG))
			{
				level = PlayerPreferencesWriter.GetInt(GameData.LEVEL_ENTRY_TAG);	
			}
			if(PlayerPreferencesWriter.HasKey(GameData.LAST_BET_ENTRY_TAG))
			{
				lastBet = PlayerPreferencesWriter.GetInt(GameData.LAST_BET_ENTRY_TAG);	
			}
			if(PlayerPreferencesWriter.HasKey(GameData.NEXT_COLLECT_ENTRY_TAG))
			{
				// Convert.ToInt64 throws if the stored string is not a valid integer.
				long timestamp = System.Convert.ToInt64(PlayerPreferencesWriter.GetString(GameData.NEXT_COLLECT_ENTRY_TAG));
				nextCollectDate = DateTime.FromBinary(timestamp);
			}
			
			if(PlayerPreferencesWriter.HasKey(GameData.SEEN_BONUS_ENTRY_TAG))
			{
				// Any nonzero stored int counts as true, which matches save's 1/0 encoding.
				hasSeenBonus = PlayerPreferencesWriter.GetInt(GameData.SEEN_BONUS_ENTRY_TAG) != 0;
			}
			
			if(PlayerPreferencesWriter.HasKey (GameData.DEVICE_ID_ENTRY_TAG))
			{
				deviceId = PlayerPreferencesWriter.GetString(GameData.DEVICE_ID_ENTRY_TAG);	
			}
			else
			{
				// On first run a new GUID becomes the device id and is saved at once, so later
				// loads reuse it even if save is never called.
				deviceId = Guid.NewGuid().ToString();
				PlayerPreferencesWriter.SetString(GameData.DEVICE_ID_ENTRY_TAG, deviceId);
				PlayerPreferencesWriter.Save();
			}
			LogManager.sharedManager.Log("Player "+deviceId+" data loaded");
		}
	}
}
