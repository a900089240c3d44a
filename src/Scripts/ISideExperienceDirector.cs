/*
 * Maps a spin result to the side-experience win it yields.
 */
using UnityEngine;


public interface ISideExperienceDirector
{
    IWin getExperienceWin(ISpinResult spinResult);
}
