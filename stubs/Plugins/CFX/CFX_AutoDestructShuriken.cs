// Stand-in for the Cartoon FX CFX_AutoDestructShuriken script (destroys its object once its particle systems have stopped and their particles died).
using System.Collections;
using System.Linq;
using UnityEngine;

public class CFX_AutoDestructShuriken : MonoBehaviour
{
	void OnEnable()
	{
		StartCoroutine(CheckIfAlive());
	}

	// A system is alive while it plays (one that does not loop, for its duration); its last particles live startLifetime more.
	IEnumerator CheckIfAlive()
	{
		float started = Time.time;
		ParticleSystem[] systems;
		do
		{
			yield return new WaitForSeconds(0.5f);
			systems = GetComponentsInChildren<ParticleSystem>(true);
		}
		while (systems.Any(p => p.isPlaying && (p.loop || Time.time - started < p.duration)));
		yield return new WaitForSeconds(systems.Select(p => p.startLifetime).DefaultIfEmpty(0).Max());
		Destroy(gameObject);
	}
}
