using System;

namespace MelriRia
{
	public class MachineData : IMachineData
	{
		public const long INITIAL_DEFAULT_JACKPOT = 1000000; //Default value for the jackpot to be returned when being used for the first time.
		private readonly string machineKey;

		public static readonly String JACKPOT_ENTRY_TAG = "jackpot";

		private long jackpot;

		public MachineData(string machineName)
		{
			machineKey = machineName;
			jackpot = INITIAL_DEFAULT_JACKPOT;
			load();
		}

		public long Jackpot
		{
			get
			{
				return jackpot;
			}
			set
			{
				jackpot = value;
				save();
			}
		}
		/// <summary>
		/// base on the "jackpot" entry tag
		/// indicating if the jackpot has been set for the first what is sent from the server.
		/// otherwise can be considered as not set
		/// </summary>
		/// <returns></returns>
		public bool hasJackpotBeenSet()
		{
			if(PlayerPreferencesWriter.HasKey(prependMachineKey(JACKPOT_ENTRY_TAG)))
			{
				return true;
			}
			return false;
		}

		//To be called when the jackpot is set, at RewardsReceived for example.
		public void save()
		{	
			PlayerPreferencesWriter.SetLong(prependMachineKey(JACKPOT_ENTRY_TAG), jackpot);
			PlayerPreferencesWriter.Save();
		}

		private string prependMachineKey(string entryTag)
		{
			return machineKey + "_" + entryTag;
		}

		public void load(){
			if(PlayerPreferencesWriter.HasKey(prependMachineKey(JACKPOT_ENTRY_TAG)))
			{
				jackpot = PlayerPreferencesWriter.GetLong(prependMachineKey(JACKPOT_ENTRY_TAG));
			}
			LogManager.sharedManager.Log("Machine " + machineKey + " data loaded");
		}
	}
}
