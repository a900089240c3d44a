namespace MelriRia
{
	public interface ISideExperienceOdds
	{
		void Parse(JSONObject jsonObject);
		string getOddsUniqueName();
	}
}
