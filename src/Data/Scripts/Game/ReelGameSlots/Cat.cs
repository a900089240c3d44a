using System;
using UnityEngine;

/// <summary>
/// A pickable cat in the cat bonus. Each cat reports at most one press until Enable is called,
/// because Display also sets isDisabled.
/// </summary>
public class Cat : MonoBehaviour {

    public Action<Cat> onCatPress;

    public tk2dUIItem catItem;
    public tk2dSprite catSprite;
    public GameObject yarn;
    public tk2dTextMesh scoreText;

    private bool isDisabled;

    void Start() {
        scoreText.gameObject.SetActive(false);
        catItem.OnClick += HandleOnClick;
    }

    public void Disable() {
        isDisabled = true;
    }

    public void Enable() {
        isDisabled = false;
    }

    /// <summary>
    /// Locks the cat whatever the result. A win hides the yarn and floats the amount; a loss swaps
    /// in the "cat" sprite.
    /// </summary>
    public void Display(bool win, int winAmount) {
        isDisabled = true;
        if (win) {
            yarn.gameObject.SetActive(false);
            ShowWin(winAmount);
        } else {
            catSprite.SetSprite("cat");
        }
    }

    void ShowWin(int amount) {
        scoreText.gameObject.SetActive(true);
        scoreText.text = "+" + amount;

        GoTweenConfig fadeDownTweenConfig = new GoTweenConfig();
        fadeDownTweenConfig.setEaseType(GoEaseType.CircOut);
        // Relative local move: the text rises 100 units from where it stands over the 2 second
        // tween, then hides itself.
        fadeDownTweenConfig.addTweenProperty(new PositionTweenProperty(new Vector3(0, 100, 0), true, true));
        fadeDownTweenConfig.setEaseType(GoEaseType.Linear);

        GoTween fadeDownTween = new GoTween(scoreText.transform, 2f, fadeDownTweenConfig, delegate (AbstractGoTween tween) {
            scoreText.gameObject.SetActive(false);
        });
        Go.addTween(fadeDownTween);
    }

    /// <summary>
    /// Presses while disabled are dropped, so the owner never sees a second report from a revealed
    /// cat.
    /// </summary>
    void HandleOnClick() {
        if(!isDisabled)
            onCatPress(this);
    }

    void Update() {

    }
}
