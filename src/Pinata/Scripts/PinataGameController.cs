/*
 * Runs a pinata bonus round in which each bat hit pays out the next entry of a precomputed result
 * list. Start builds that list from _scoreAmount, subscribes to the hit buttons, bats and start
 * dialog, and keeps the hit buttons disabled. Closing the start dialog switches _currentState to
 * GamePlay, and each button tap then makes its bat swing. Each registered bat hit raises OnBatHit,
 * which advances _currentBonusEntry, adds the entry's value to _totalWinAmount and sets the
 * pinata's damage level. Consuming the last entry triggers GameOver, which disables the buttons,
 * waits five seconds, closes the screen and invokes the _onBonusEnd callback.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

using MelriRia;

public class PinataGameController : AbstractPresetScoreBonus {

	public HitButton _leftHitButton;
	public HitButton _rightHitButton;
	
	public BatScript _leftBat;
	public BatScript _rightBat;
	
	private const int MINIMUM_BONUS_ENTRIES = 20;
	private const int MAXIMUM_BONUS_ENTRIES = 60;
	
	public PinataScript _pinata;
	
	public GameObject _coinsAndCandiesParticlesPrefab;
	public GameObject _smokeParticlesPrefab;
	public GameObject _gameOverParticlesPrefab;
	public StartDialog _startDialog;
	public GameObject _particlesLayer;
	
	public AudioClip _backgroundMusic;
	public AudioClip _punchSound;
	public AudioClip _winSound;
	public AudioClip _gameOverSound;
	
	public ScoreBar _scoreBar;

	/// <summary>
	/// Set in Awake, so Instance() returns null until an Awake has run, and the most recently
	/// awoken controller replaces any earlier one.
	/// </summary>
	private static PinataGameController _staticInstance;
	private Action _onBonusEnd;
	private List<BonusResultEntry> _bonusResults;
	
	private int _scoreAmount = 500;
	private int _totalWinAmount;
	private int _currentBonusEntry;
	
	private State _currentState;

	private enum State {
		WaitForGameStart,
		GamePlay,
		GameOver
	}
	
	public static PinataGameController Instance() {
		return _staticInstance;
	}
	
	void Awake() {
		_staticInstance = this;
	}
	// Use this for initialization
	void Start () {
		// The explicit cast throws InvalidCastException if the factory returns anything other than
		// a LimitedLengthBonusResultsGenerator for this type.
		LimitedLengthBonusResultsGenerator generator = (LimitedLengthBonusResultsGenerator)BonusResultsGeneratorFactory.GetResultsGenerator(BonusResultsGeneratorFactory.BonusResultsGeneratorType.LimitedLength);
		
		generator.MinimumLengthStrip = MINIMUM_BONUS_ENTRIES;
		generator.isMinLengthStripRequest = true;
		// The list is built from whatever _scoreAmount holds when Start runs; the field defaults
		// to 500.
		_bonusResults = generator.GenerateBonusResults(_scoreAmount,MAXIMUM_BONUS_ENTRIES,LOWEST_BONUS_DENOMINATOR);
		// Only DecimalValue entries appear in the log, each truncated to int; entries of other
		// types are skipped here but still consumed by hits.
		string resultString = string.Empty;
		foreach(BonusResultEntry entry in _bonusResults) {
			if(entry.EntryType == BonusEntryType.DecimalValue) {
				resultString += (int)entry.EntryValue + ", ";
			}
		}
		
		Debug.Log(string.Format("Bonus Win={0}, Results: {1}",_scoreAmount, resultString));
		
		_leftHitButton.OnClick += LeftHitButtonHit;
		_rightHitButton.OnClick += RightHitButtonHit;
		
		_leftBat.OnHit += OnBatHit;
		_rightBat.OnHit += OnBatHit;
		_leftBat.OnHitMissed += OnBatHitMissed;
		_rightBat.OnHitMissed += OnBatHitMissed;
		
		_startDialog.OnDialogClose += OnDialogClose;
		
		// HitButton raises OnClick only while enabled, so taps are ignored until OnDialogClose
		// turns the buttons on.
		SetHitButtonsStatus(false);
		
		SoundManager.sharedManager().crossInBackgroundMusic(_backgroundMusic);
	}
	
	// Update is called once per frame
	void Update () {
		
	}
	
	/// <summary>
	/// Only stores the values; the result list is generated in Start, and the callback runs at the
	/// end of GameOverCoroutine.
	/// </summary>
	public override void StartBonus(int scoreAmount, System.Action onBonusEnd) {
		_scoreAmount = scoreAmount;
		_onBonusEnd = onBonusEnd;
		
	}
	
	private void GameOver() {
		Debug.Log("Game over!");
		
		InstantiateParticles(_gameOverParticlesPrefab, _pinata.gameObject.transform.position);
		
		_scoreBar.RunGameOverAnimation(1);
		
		SoundManager.sharedManager().playEffect(_gameOverSound);
		_currentState = State.GameOver;
		SetHitButtonsStatus(false);
		
		// After five seconds the coroutine closes the Screen component; its close callback fades
		// out the music and calls _onBonusEnd.
		StartCoroutine(GameOverCoroutine());
	}
	
	IEnumerator GameOverCoroutine() {
		yield return new WaitForSeconds(5.0f);
		MelriRia.Screen bonusScreen = GetComponent<MelriRia.Screen>();
		bonusScreen.Close(() => {
			SoundManager.sharedManager().crossOutBackgroundMusic();
			_onBonusEnd();
		});
	}
	
	private void LeftHitButtonHit(object sender, EventArgs args) {
		_leftBat.Hit ();
	}
	
	private void RightHitButtonHit(object sender, EventArgs args) {
		_rightBat.Hit();
	}
	
	private void OnBatHit(object sender, EventArgs args) {
		// Ignores hits before the start dialog closes and after game over, so no entry is consumed
		// outside GamePlay.
		if(_currentState != State.GamePlay) {
			return;
		}
		
		SoundManager.sharedManager().playEffect(_punchSound);
		
		BatHitEventArgs hitArgs = (BatHitEventArgs)args;
		Vector2 batHitPosition = hitArgs.HitPosition;
		// _currentBonusEntry always points at the next unused entry, and it reaches Count exactly
		// when the final entry has been paid.
		BonusResultEntry resultEntry = _bonusResults [_currentBonusEntry];
		AddWinAmount((int)resultEntry.EntryValue);
		_currentBonusEntry++;
		// The win sound plays on every hit except the last, which plays the game-over sound
		// instead.
		if(_currentBonusEntry == _bonusResults.Count) {
			_pinata.SetDamageLevel(3);
			GameOver();
			return;
		}else {
			SoundManager.sharedManager().playEffect(_winSound);
		}
		
		// The counter has already been incremented here, so hits 1–4 give level 0, hits 5–14 give
		// level 1, and later hits give level 2. For example, the 10th hit leaves the counter at
		// 10, which gives level 1.
		if(_currentBonusEntry < 5) {
			InstantiateParticles(_coinsAndCandiesParticlesPrefab, batHitPosition);
			_pinata.SetDamageLevel(0);
		}else if(_currentBonusEntry < 15) {
			InstantiateParticles(_coinsAndCandiesParticlesPrefab, batHitPosition);
			_pinata.SetDamageLevel(1);
		}else {
			InstantiateParticles(_coinsAndCandiesParticlesPrefab, batHitPosition);
			_pinata.SetDamageLevel(2);
		}
	}
	
	private void OnBatHitMissed(object sender, EventArgs args) {
	}
	
	private void InstantiateParticles(GameObject particlesPrefab, Vector2 position) {
		GameObject particles = Instantiate(particlesPrefab);
		particles.transform.parent = _particlesLayer.transform;
		
		// Takes x and y from the hit point and z from the particle layer, so particles render at
		// that layer's depth.
		Vector3 particlesPosition = new Vector3(position.x, position.y, _particlesLayer.transform.position.z);
		particles.transform.position = particlesPosition;
	}
	
	private void OnDialogClose(object sender, EventArgs args) {
		_currentState = State.GamePlay;
		SetHitButtonsStatus(true);
	}
	
	private void AddWinAmount(int win) {
		_totalWinAmount += win;
		_scoreBar.SetScore(_totalWinAmount);
	}
	
	private void SetHitButtonsStatus(bool enabled) {
		_leftHitButton.enabled = enabled;
		_rightHitButton.enabled = enabled;
	}
}
