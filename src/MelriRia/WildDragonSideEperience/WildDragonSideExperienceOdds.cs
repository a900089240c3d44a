/*
 * Holds three wild dragon probabilities for symbol replacement, buildup display and experience
 * display, starting from built-in defaults. Parse overwrites them from a JSON object whose type
 * string equals the WILD_DRAGON_EXPERIENCE enum name; if such an object lacks any of the three
 * numbers, it logs an error and restores every default. An object of another type leaves the
 * values unchanged.
 */
using UnityEngine;
using System;
namespace MelriRia {
    public class WildDragonSideExperienceOdds : ISideExperienceOdds {
        //
        // Fields
        //
        public float symbolReplaceOdds { get; private set; }
        public float BuildupDisplayOdds { get; private set; }
        public float ExperienceDisplayOdds { get; private set; }

	    //
	    // Constructors
	    //
	    public WildDragonSideExperienceOdds ()
	    {
		    setStaticData ();
	    }

	    void setStaticData () {
		    ExperienceDisplayOdds = 0.00125f;
		    BuildupDisplayOdds = 0.0167f;
		    symbolReplaceOdds = 0.55f;
	    }

        public void Parse(JSONObject jsonObject) {
		    bool parseSuccess = true;
		    if (jsonObject.hasFieldOfType("type", JSONObject.Type.STRING)) {
			    if (string.Equals(jsonObject.GetField ("type").str , getOddsUniqueName())) {
				    // Keys must match exactly, including the capitalised BuildupDisplayOdds and
				    // ExperienceDisplayOdds.
				    if (jsonObject.hasFieldOfType ("symbolReplaceOdds", JSONObject.Type.NUMBER)) {
					    this.symbolReplaceOdds = jsonObject.GetField ("symbolReplaceOdds").f;
				    } else {
					    parseSuccess = false;
				    }
				    if (jsonObject.hasFieldOfType ("BuildupDisplayOdds", JSONObject.Type.NUMBER)) {
					    this.BuildupDisplayOdds = jsonObject.GetField ("BuildupDisplayOdds").f;
				    } else {
					    parseSuccess = false;
				    }
				    if (jsonObject.hasFieldOfType ("ExperienceDisplayOdds", JSONObject.Type.NUMBER)) {
					    this.ExperienceDisplayOdds = jsonObject.GetField ("ExperienceDisplayOdds").f;
				    } else {
					    parseSuccess = false;
				    }
			    }

            }
            if (!parseSuccess) {
                LogManager.sharedManager.LogError("Could Not Parse Wild Dragon Odds!");
			    // This restores all three, so values already read in this call are discarded too.
			    setStaticData();
            }
	    }

	    public string getOddsUniqueName () {
		    return SideExperienceDataType.WILD_DRAGON_EXPERIENCE.ToString ();
	    }


	    public SideExperienceDataType getDataType ()
	    {
		    return SideExperienceDataType.WILD_DRAGON_EXPERIENCE;
	    }
    }
}
