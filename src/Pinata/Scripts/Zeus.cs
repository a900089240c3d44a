/*
 * Flashes three lightning sprites in turn beside a visible Zeus sprite. Start hides all three
 * lightning sprites. StrikeWithLightnings then shows each one for 0.1 seconds, waiting the given
 * period between them. A period of 0.5, for example, makes the whole sequence last about 1.3
 * seconds.
 */
using UnityEngine;
using System.Collections;

public class Zeus : MonoBehaviour {

	public tk2dSprite lightning1;
	public tk2dSprite lightning2;
	public tk2dSprite lightning3;
	public tk2dSprite zeusSprite;

	void Start() {
		lightning1.GetComponent<Renderer>().enabled = false;
		lightning2.GetComponent<Renderer>().enabled = false;
		lightning3.GetComponent<Renderer>().enabled = false;
		zeusSprite.GetComponent<Renderer>().enabled = true;
	}

	public void StrikeWithLightnings(float withPeriodBetween) {
		// The coroutine is started by name, so the string must match the method name exactly; each
		// call starts another sequence even if one is still running.
		StartCoroutine("strikeWithLightnings", withPeriodBetween);
	}

	IEnumerator strikeWithLightnings(float withPeriodBetween) {

		lightning1.GetComponent<Renderer>().enabled = true;
		yield return new WaitForSeconds(0.1f);
		lightning1.GetComponent<Renderer>().enabled = false;


		yield return new WaitForSeconds(withPeriodBetween);

		lightning2.GetComponent<Renderer>().enabled = true;
		yield return new WaitForSeconds(0.1f);
		lightning2.GetComponent<Renderer>().enabled = false;


		yield return new WaitForSeconds(withPeriodBetween);

		lightning3.GetComponent<Renderer>().enabled = true;
		yield return new WaitForSeconds(0.1f);
		lightning3.GetComponent<Renderer>().enabled = false;
	}
}
