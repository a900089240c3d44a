/*
 * Shows the score as text and, for game over, slides the bar to local y 0 after a delay.
 */
using UnityEngine;

public class ScoreBar : MonoBehaviour {

	public tk2dTextMesh _scoreTextMesh;

	private static System.Action<AbstractGoTween> _tweenStarted;

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}

	public void SetScore(int score) {
		_scoreTextMesh.text = score.ToString ();
	}

	public void RunGameOverAnimation(float delay) {
		
		GoTweenConfig config = new GoTweenConfig().setEaseType(GoEaseType.ExpoInOut).setDelay(delay);
		// x and z are kept so only the height changes, because the property is an absolute target
		// rather than an offset.
		Vector3 setToValue = new Vector3(transform.localPosition.x, 0, transform.localPosition.z);
		var positionTo = new PositionTweenProperty(setToValue, false, true);
		
		
		config.addTweenProperty(positionTo);
		config.setEaseType(GoEaseType.SineIn);
		
		// The tween runs for one second, and its completion callback does nothing.
		GoTween tween = new GoTween(gameObject.transform, 1f, config,  delegate (AbstractGoTween completedTween) { return; } );
		
		Go.addTween(tween);	
		
	}
}
