using UnityEngine;

/// <summary>
/// A floating score label that rises, fades and then destroys itself.
/// </summary>
public class CoinScoreTextScript : MonoBehaviour {
    private tk2dTextMesh scoreText;

    /// <summary>
    /// Fetched in Awake, which Unity runs on instantiation, so SetScore works when called right
    /// after creation and before Start.
    /// </summary>
    void Awake() {
        this.scoreText = this.GetComponent<tk2dTextMesh>();
    }

    void Start() {
        // Both tweens start together. The text is fully faded at 1.5 seconds; at 2 seconds it has
        // risen 150 units and is destroyed.
        this.FlyUpTween();
        this.FadeOutTween();
    }

    void FlyUpTween() {
        var aGoTweenConfig = new GoTweenConfig();
        aGoTweenConfig.setEaseType(GoEaseType.CircOut);
        aGoTweenConfig.delay = 0f;

        aGoTweenConfig.addTweenProperty(new PositionTweenProperty(new Vector3(0f, 150f, 0f), true, true));
        aGoTweenConfig.setEaseType(GoEaseType.SineIn);
        var circCrTween = new GoTween(this.gameObject.transform, 2f, aGoTweenConfig, delegate (AbstractGoTween tween) {
            DestroyObject(this.gameObject);
        });

        Go.addTween(circCrTween);
    }

    void FadeOutTween() {
        var aGoTweenConfig = new GoTweenConfig();
        aGoTweenConfig.setEaseType(GoEaseType.CircOut);
        aGoTweenConfig.delay = 0f;

        aGoTweenConfig.addTweenProperty(new ColorTweenProperty("color", new Color(1f, 1f, 1f, 0f), false));
        aGoTweenConfig.setEaseType(GoEaseType.SineIn);
        var circCrTween = new GoTween(this.scoreText, 1.5f, aGoTweenConfig, delegate (AbstractGoTween tween) {
        });

        Go.addTween(circCrTween);
    }

    void Update() {
    }

    public void SetScore(int score) {
        this.scoreText.text = score.ToString();
    }
}
