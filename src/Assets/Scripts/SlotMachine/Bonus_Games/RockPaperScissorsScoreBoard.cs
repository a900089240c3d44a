using UnityEngine;

namespace MelriRia.Bonuses
{
/// <summary>
/// Rock paper scissor score board.
/// </summary>
public class RockPaperScissorsScoreBoard : MonoBehaviour 
{

	public System.Collections.Generic.List<GameObject> playerWinLights;
	public System.Collections.Generic.List<GameObject> enemyWinLights;



	/// <summary>
	/// Shows the player win lights.
	/// </summary>
	/// <param name="numberOfLights">Number of lights.</param>
	public void showPlayerWinLights(int numberOfLights)
	{
		for (int i = 0; i < numberOfLights; i++) 
		{
			if(i < playerWinLights.Count)
			{
				playerWinLights[i].SetActive(true);
			}
		}
	}

	/// <summary>
	/// Shows the enemy win lights.
	/// </summary>
	/// <param name="numberOfLights">Number of lights.</param>
	public void showEnemyWinLights(int numberOfLights)
	{
		for (int i = 0; i < numberOfLights; i++) 
		{
			if(i < enemyWinLights.Count)
			{
				enemyWinLights[i].SetActive(true);
			}
		}
	}




	// Use this for initialization
	void Start () 
	{
		foreach(GameObject light in playerWinLights)
		{
			light.SetActive(false);
		}

		foreach(GameObject light in enemyWinLights)
		{
			light.SetActive(false);
		}

	}

}
}
