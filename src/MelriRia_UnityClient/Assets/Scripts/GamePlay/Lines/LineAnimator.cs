/*
 * Draws the win presentation for slot lines: trail effects that travel along a win's line path,
 * outlined squares around winning symbols joined by connector lines, or fireballs circling those
 * symbols, plus coin-fall and pay-table blink effects run as coroutines on a caller's
 * MonoBehaviour. Each trail is started through LineDrawer and stored in m_CurrentWinningLines.
 * LineDrawer's end event calls back here, and once the number of finished trails equals the number
 * stored, onAnimationComplete fires and f_isDuringLineAnimation is cleared. Static VectorLines
 * collect in m_MachineLines, and clearLine destroys both collections and resets the counter, so
 * old trails stop counting toward the next completion.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using Vectrosity;
using MelriRia;

/*
 * This class is responsible for displaying lines graphics upon a win in a game
 * */ 

public class LineAnimator
{
	public const float LINE_ANIMATION_DURATION = 0.7f;
	public const float AUTO_SPIN_LINE_ANIMATION_DURATION = 0.5f;
	/// <summary>
	/// Tied to the line animation length, so changing LINE_ANIMATION_DURATION also changes how long
	/// a win is displayed.
	/// </summary>
	public const float DISPLAY_WIN_TIME = LINE_ANIMATION_DURATION;
	/// <summary>
	/// Screen.width is an int, so the division truncates before becoming a float, e.g. 1080 px
	/// gives 21. It is computed once, when the type is first used.
	/// </summary>
	public static readonly float k_LineWidth = UnityEngine.Screen.width/50;
	/// <summary>
	/// Subtracted from z for squares, connectors and trail points so the lines sit apart from the
	/// symbols in depth; square objects get this shift a second time.
	/// </summary>
	private readonly int k_DefaultOrderInLayer = 2;

	private LineDefinitions m_LineDefinitions;
	
	private LineDrawer m_LineDrawer;
	/// <summary>
	/// Static VectorLines from squares, connectors and tails; they are destroyed only in clearLine.
	/// </summary>
	private List<VectorLine> m_MachineLines = new List<VectorLine>();
	/// <summary>
	/// Trail components started by activateLine; the list's count is the target OnLineEndAnimation
	/// waits for.
	/// </summary>
	private List<FireLineMovement> m_CurrentWinningLines = new List<FireLineMovement>();

	private int m_FinishedLines = 0;

	/// <summary>
	/// Goes down by 0.001 on every activateLine call and is reset only in showAllLines, so each
	/// line shown in one batch gets its own depth.
	/// </summary>
	private float orderInLayerOffsetToAvoidFlickers = 0f;
	
	/// <summary>
	/// Set when any trail starts and cleared only after all stored trails report completion.
	/// </summary>
	public bool f_isDuringLineAnimation = false;

	private ReelSystem reelSystem;

	public LineAnimator(ReelSystem reelSystem, MachineSettings machineSettings)
	{
		this.reelSystem = reelSystem;
		m_LineDefinitions = new LineDefinitions(machineSettings.MACHINE_TABLE_TYPE);

		m_LineDrawer = new LineDrawer(machineSettings.MACHINE_TAG);
		// Every trail's completion reaches OnLineEndAnimation through this subscription.
		m_LineDrawer.onLineAnimationEndEvent += OnLineEndAnimation;

		m_FinishedLines = 0;
		f_isDuringLineAnimation = false;

		machineTableDimensions = machineSettings.GetMachineTableDimensions();
	}

	public delegate void lineShownCallback(LineWinData lineWin);
	public event lineShownCallback onLineShown;
	public event AnimationComplete onAnimationComplete;
	private bool soundOn;
	private MachineTableDimensions machineTableDimensions;

	#region PublicMethods
	/// <summary>
	/// Collects, without starting them, each winning symbol's ON_LINE_DISPLAY_WIN animation and
	/// skips symbols that have none; the caller decides how to run the returned coroutines.
	/// </summary>
	public List<IEnumerator> showAnimationForLineWin(LineWinData lineWin)
	{
		List<IEnumerator> animations = new List<IEnumerator>();
		List<Vector2> winningSymbols = lineWin.winningSymbols;
		for (int i = 0; i < winningSymbols.Count; i++)
		{
			// x holds the reel index and y the index into that reel's symbol list.
			Reel reel = reelSystem.reelsList[(int) winningSymbols[i].x];
			Symbol symbol = reel.symbolList[(int) winningSymbols[i].y];
			IEnumerator animation = symbol.getAnimationForEvent(SymbolAnimationEvents.ON_LINE_DISPLAY_WIN, reel.reelNumber);
			if (animation != null)
			{
				animations.Add(animation);
			}
		}
		return animations;
	}

	public void showLine(LineWinData lineWin, float duration)
	{
		activateLine(lineWin.winningLine, lineWin.winningSymbols, duration);
		onLineShown(lineWin);
	}
	
	/// <summary>
	/// Resetting the offset here means three wins get z shifts of 1.999, 1.998 and 1.997.
	/// </summary>
	public void showAllLines(List<LineWinData> i_WinningLines, float duration)
	{
		orderInLayerOffsetToAvoidFlickers = 0f;
		foreach (var currentWin in i_WinningLines)
		{
			showLine(currentWin, duration);
		}
	}
	
	/// <summary>
	/// Destroys the trail objects and all stored VectorLines and zeroes the finish counter, leaving
	/// the animator ready for a new batch.
	/// </summary>
	public void clearLine() {
		foreach (var item in this.m_CurrentWinningLines) {
			if (item != null)
			{
				item.Destroy();
			}
		}
		this.m_CurrentWinningLines.Clear();
		m_FinishedLines = 0;
		
		// Destroy the objects
		VectorLine.Destroy(m_MachineLines);
		// Clear the array for next use
		m_MachineLines.Clear();
	}

	public void showLineWithSquares(LineWinData i_WinLine)
	{
		showLineWithSquares (i_WinLine, true);
	}

	/// <summary>
	/// With connectSquares true, draws a static outline around each winning symbol and joins them
	/// with lines. With false, a fireball circles each symbol instead and no line objects are
	/// stored.
	/// </summary>
	public void showLineWithSquares(LineWinData i_WinLine, bool connectSquares)
	{
		List<Vector2> winSymbols = i_WinLine.winningSymbols;
		Color color = this.m_LineDefinitions.m_LineColors[i_WinLine.winningLine];
		
		// Calculate line width for line adapter
		float calculatedWidth = getAdaptedLineWidth();

		for (int j = 0; j < winSymbols.Count; j++)
		{
			Reel reel = reelSystem.reelsList[(int) winSymbols[j].x];
			Symbol symbol = reel.symbolList[(int) winSymbols[j].y];

			Bounds bounds = reel.getViewportBounds();
			Vector3 symbolBounds = symbol.getSymbolBounds();
			Vector3 symbolPosition = symbol.getSymbolPosition();
			Vector2 symbolSize = new Vector2(reel.getSymbolWidth(), reel.getSymbolHeight());
			// Corners come from the symbol position plus or minus half the reel's symbol size; the
			// next steps clamp them to the reel viewport in y, so a symbol partly scrolled out
			// gets a square cut at the window edge.
			Vector3 tl = new Vector3(symbolPosition.x - symbolSize.x / 2f,
				symbolPosition.y + symbolSize.y / 2f, symbolPosition.z - k_DefaultOrderInLayer);
			
			float maxLimit = bounds.center.y + bounds.extents.y;
			if (maxLimit < tl.y) 
			{
				tl.Set(tl.x, maxLimit, tl.z);
			}
			
			float minLimit = bounds.center.y - bounds.extents.y;
			Vector3 br = new Vector3(symbolPosition.x + symbolSize.x / 2f,
				symbolPosition.y - symbolSize.y / 2f, symbolPosition.z - k_DefaultOrderInLayer);
			
			if (br.y < minLimit)
			{
				br.Set(br.x, minLimit, br.z);
			}
			
			VectorLine newLine;
			// DrawSquare returns null when it starts a fireball, so only outline squares are
			// stored.
			if ((newLine = m_LineDrawer.DrawSquare(tl, br, color, calculatedWidth, !connectSquares)) != null)
			{
				// Change Z-axis, so that line will appear on Canvas
				newLine.vectorObject.transform.position += new Vector3(0f, 0f, -k_DefaultOrderInLayer);
				
				m_MachineLines.Add(newLine);
			}
		}
		
		// Draw squares connector
		if (connectSquares) {		
			connectSquaresWithLine(winSymbols, i_WinLine.winningLine, color, calculatedWidth);		
		}

		onLineShown(i_WinLine);
	}

	private void connectSquaresWithLine(List<Vector2> winSymbols, int l_index, Color color, float width)
	{
		Vector3[] points = new Vector3[2];
		Vector2 symbolSize = new Vector2(this.reelSystem.symbolWidth, this.reelSystem.symbolHeight);
		
		Vector3 startPosition = reelSystem.reelsList[(int) winSymbols[0].x].symbolList[(int)winSymbols[0].y].sprite.transform.position;
		Vector3 endPosition = startPosition;

		//Left line extender
		float lineStartXPos = startPosition.x - ((this.reelSystem.symbolWidth/2f + 20));
		// The left extender runs from 20 units past the first square's left edge to that edge, at
		// the first symbol's own z.
		points[0] = new Vector3(lineStartXPos, startPosition.y, startPosition.z);
		points[1] = new Vector3(startPosition.x - symbolSize.x / 2f, startPosition.y, startPosition.z);
		
		m_MachineLines.Add(m_LineDrawer.DrawLine(points, color, width));
		
		// Each connector goes from the right edge of one winning square to the left edge of the
		// next.
		for (int i = 0; i < winSymbols.Count - 1; i++)
		{
			startPosition = reelSystem.reelsList[(int) winSymbols[i].x].symbolList[(int)  winSymbols[i].y].sprite.transform.position;
			endPosition = reelSystem.reelsList[(int)  winSymbols[i + 1].x].symbolList[(int) winSymbols[i + 1].y].sprite.transform.position;
			points[0] = new Vector3(startPosition.x + symbolSize.x / 2f, startPosition.y, startPosition.z);
			points[1] = new Vector3(endPosition.x - symbolSize.x / 2f, endPosition.y, endPosition.z);
			
			points[0].z -= k_DefaultOrderInLayer;
			points[1].z -= k_DefaultOrderInLayer;
			
			m_MachineLines.Add(m_LineDrawer.DrawLine(points, color, width));
		}

		//draw the line to the end of the reels
		int additionalReelNum = machineTableDimensions.numOfColumns - winSymbols.Count;
		// Worked example with 5 columns and 3 wins: additionalReelNum is 2, j starts at 3 and 4
		// tail points are built, namely the last win's right edge, the line's column 3 symbol, its
		// column 4 symbol, and column 4 extended 20 units past its right edge. If all 5 win, j is
		// clamped to 4 and the tail is just the right edge plus the extender.
		int j = winSymbols.Count;
		j = Mathf.Clamp(j, 0, machineTableDimensions.numOfColumns - 1);
		int numOfSquaressToAdd = additionalReelNum + 2;
		List<Vector3> tailPoints = new List<Vector3> ();
		Vector2[] lineToUse = m_LineDefinitions.lines [l_index];
		//Get the points to draw the line from the sequence of symbols used
		for(int k = 0; k < numOfSquaressToAdd; k++){
			// Tail points follow the line definition, not the winning symbols, and use a z shift
			// of 3 rather than 2.
			startPosition = reelSystem.reelsList [(int)lineToUse [j].x].symbolList [(int)lineToUse [j].y].sprite.transform.position;
			if(k == 0) {tailPoints.Add(new Vector3(endPosition.x + symbolSize.x / 2f, endPosition.y, endPosition.z - 3));
				} else if(k == (numOfSquaressToAdd - 1)) {
					float lineEndXPos = startPosition.x + ((this.reelSystem.symbolWidth/2f + 20));
					Vector3 endPoint = new Vector3(lineEndXPos, startPosition.y, startPosition.z - 3);
					tailPoints.Add(endPoint);
				} else {
					if(additionalReelNum == 0){
						startPosition = endPosition;
					}
					startPosition.z -= 3f;
					tailPoints.Add(startPosition);
					if(k < (numOfSquaressToAdd - 2)){
						j++;
					}
				}
		}
		// When three consecutive line rows differ by 2 at the ends with row 1 in the middle, the
		// middle vertex is removed so that stretch is drawn as one straight segment. Which index
		// is dropped depends on where that pattern falls among the tail points.
		if(additionalReelNum == 3){
			if((Math.Abs(lineToUse[1].y - lineToUse[3].y) == 2 && lineToUse[2].y == 1)){
				tailPoints.RemoveAt(1);
			}else if ((Math.Abs(lineToUse[2].y - lineToUse[4].y) == 2 && lineToUse[3].y == 1)){
				tailPoints.RemoveAt(2);
			}
		}else if(additionalReelNum == 2){
			if((Math.Abs(winSymbols[2].y - lineToUse[4].y) == 2 && lineToUse[3].y == 1)){
				tailPoints.RemoveAt(1);
			}
		}
		m_MachineLines.Add(m_LineDrawer.DrawLine(tailPoints.ToArray(), color, width));
	}

	/// <summary>
	/// Both drawing paths call this, so it is the single place where width is decided; it currently
	/// returns the screen-based constant.
	/// </summary>
	private float getAdaptedLineWidth()
	{
		return k_LineWidth;
	}

	// This is the method that do it all
	private void activateLine(int lineIndex, List<Vector2> symbols, float duration)
	{
		// Builds numOfColumns + 2 points: one per column at the line's symbol sprite position,
		// plus one extender on each side, then hands them to LineDrawer as one trail.
		orderInLayerOffsetToAvoidFlickers -= 0.001f;

		Color color = m_LineDefinitions.m_LineColors[lineIndex];
		// Trails are drawn at 0.8 alpha, while squares and connectors keep the color's own alpha.
		color.a = 0.8f;
		// Calculate line width for line adapter
		float calculatedWidth = getAdaptedLineWidth();
		
		// Build the first point
		Vector2[] lineCoordinates = m_LineDefinitions.lines[lineIndex];
		
		// Last point is from where the symbols in last reel starts
		Vector3[] points = new Vector3[machineTableDimensions.numOfColumns + 2];
		// lineCoordinates[j] gives the reel and row for column j, filling points 1 to numOfColumns
		// and leaving both ends for the extenders.
		for (int j = 0; j < machineTableDimensions.numOfColumns; j++)
		{
			Reel reel = reelSystem.reelsList[(int) lineCoordinates[j].x];
			Symbol symbol = reel.symbolList[(int) lineCoordinates[j].y];
			points[j + 1] = symbol.sprite.transform.position;
		}
		
		//Pre-Line extender
		int begining = 0;
		int end = machineTableDimensions.numOfColumns + 1;
		
		// Each extender reaches half a symbol width plus 20 units beyond the outer symbol centers,
		// at the same y and z.
		float lineStartXPos = points[begining + 1].x - ((reelSystem.symbolWidth/2f + 20));
		float lineEndXPos = points[end - 1].x + ((reelSystem.symbolWidth/2f + 20));
		points[begining] = new Vector3(lineStartXPos, points[begining + 1].y, points[begining + 1].z);
		points[end] = new Vector3(lineEndXPos, points[end - 1].y, points[end - 1].z);
		// Every point, extenders included, gets the same depth shift, including the per-line
		// flicker offset.
		for (int k = 0; k < points.Length; k++) {
			points[k].z -= k_DefaultOrderInLayer + orderInLayerOffsetToAvoidFlickers;
		}
		
		m_CurrentWinningLines.Add(m_LineDrawer.startLineAnimation(points, color, duration));
		f_isDuringLineAnimation = true;
	}
	
	/// <summary>
	/// With three trails stored, the third completion event fires onAnimationComplete and resets
	/// the counter. Events from trails added after a reset count toward the new total.
	/// </summary>
	private void OnLineEndAnimation() 
	{
		m_FinishedLines++;
		if (m_FinishedLines == m_CurrentWinningLines.Count)
		{
			if (onAnimationComplete != null)
			{
				onAnimationComplete();
			}
			f_isDuringLineAnimation = false;
			m_FinishedLines = 0;
		}
	}

	/// <summary>
	/// Asks each stored trail to jump to the end of its movement.
	/// </summary>
	public void finishLineAminationNow()
	{
		foreach (var item in m_CurrentWinningLines)
		{
			m_LineDrawer.finishLineAnimationNow(item);
		}
	}

	/// <summary>
	/// soundOn is an instance field, so the stop step in ShootCoins reads whatever the latest call
	/// set.
	/// </summary>
	public void ShootCoinsFromClassicMachine(float duration,MonoBehaviour caller, bool withSound)
    {
        soundOn = withSound;
		caller.StartCoroutine (ShootCoins(duration));
	}

	IEnumerator ShootCoins(float duration)
	{
		GameObject comp = GameObject.Find ("coin_fall");
		Animator animatorComp= comp.GetComponent<Animator> ();
		AudioSource audioSource = comp.GetComponent<AudioSource> ();


		string coinTypeString = "showCoins_";

		float durationToWait = 0;
		// Duration picks the nearest longer preset, e.g. 3 seconds triggers showCoins_4sec and
		// waits 4 seconds; anything over 4 uses the 6-second preset.
		if (duration <= 2)
        {
			coinTypeString = coinTypeString + "2sec";
			durationToWait = 2;
		}else if (duration <= 4)
        {
			coinTypeString = coinTypeString + "4sec";
			durationToWait = 4;
		}else {
			coinTypeString = coinTypeString + "6sec";
			durationToWait = 6;
		}

        if (this.soundOn)
        {
            audioSource.Play();
        }

        animatorComp.SetTrigger (coinTypeString);

		yield return new WaitForSeconds (durationToWait);

		// Audio is stopped only after the preset's full wait, not after the requested duration.
		if (this.soundOn) {
			audioSource.Stop();
		}
	}


		
	/// <summary>
	/// Runs the blink on the caller, so it stops if that MonoBehaviour is disabled or destroyed.
	/// </summary>
	public void BlinkPayTable(float duration,MonoBehaviour caller){
		caller.StartCoroutine (BlinkPayButton (duration));
	}

	IEnumerator BlinkPayButton(float duration)
    {
		GameObject payTable = GameObject.Find ("fg_pay_table");
		SpriteRenderer sprite = payTable.GetComponent<SpriteRenderer> ();

		const int NUMBER_OF_BLINKS_PER_SECOND = 1;
		// The cast applies before multiplying, so 2.9 seconds gives 2 blinks and anything below 1
		// second gives none.
		int totalBlinks = (int)duration * NUMBER_OF_BLINKS_PER_SECOND;
		float currentBlinkDuration = 0.5f;

		//Start blinking
		for (int i = 0; i < totalBlinks; i++) {
			//Go out
			GoTweenConfig tweenGoOutDescription = new GoTweenConfig();
			tweenGoOutDescription.setEaseType(GoEaseType.SineIn);
			tweenGoOutDescription.addTweenProperty(new ColorTweenProperty("color", new Color(1, 1, 1, 0), false)); //If we need a delay we need to do it here
			var tweenGoOut = new GoTween(sprite.material, currentBlinkDuration, tweenGoOutDescription);
			Go.addTween(tweenGoOut);
			
			// Each blink is a 0.5 s fade to transparent and a 0.5 s fade back, so one blink takes
			// a second.
			yield return new WaitForSeconds(currentBlinkDuration);
			
			//Go back
			GoTweenConfig tweenBackDescription = new GoTweenConfig();
			tweenBackDescription.setEaseType(GoEaseType.SineIn);
			tweenBackDescription.addTweenProperty(new ColorTweenProperty("color", new Color(1, 1, 1, 1), false)); //If we need a delay we need to do it here
			var tweenBack = new GoTween(sprite.material, currentBlinkDuration, tweenBackDescription);
			Go.addTween(tweenBack);

			yield return new WaitForSeconds(currentBlinkDuration);
		}
	}

	#endregion

}
