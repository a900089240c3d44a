/*
 * Turns point lists into visuals for the line animator: Vectrosity polylines, closed square
 * outlines, fireball effects that circle a square, and trail effects that travel along a line.
 * Trails and fireballs are instantiated from Resources prefabs, and each trail's completion is
 * relayed through onLineAnimationEndEvent, which LineAnimator counts to know when all lines are
 * done.
 */
using UnityEngine;
using Vectrosity;

public class LineDrawer 
{
	/// <summary>
	/// Minimum width in pixels; narrower requests are raised to this.
	/// </summary>
	public const int r_DefaultLineWidth = 7;
	#region PublicMethods

	/// <summary>
	/// Handed to every fireball this drawer creates.
	/// </summary>
	private string resourceRequestTag;

	public LineDrawer(string resourceRequestTag)
	{
		this.resourceRequestTag = resourceRequestTag;
	}

	public event AnimationComplete onLineAnimationEndEvent;


	//Change line displaying method here. Currently drawn using Vectrosity line drawer
	public VectorLine DrawLine(Vector3[] i_Points, Color i_Color, float i_Width)
	{

		// The material is loaded from Resources on every call.
		Material lineMaterial = (Material) Resources.Load("Materials/NeonLineMat");
		// A request of 6 is drawn at 7, while 21 is kept.
		if (i_Width < r_DefaultLineWidth) {
			i_Width = r_DefaultLineWidth;
		}
		// A continuous, weld-joined line through the points; Draw3D draws it in world space, which
		// the callers rely on when they shift z.
		VectorLine aVectorLine = new VectorLine("line", i_Points,  i_Color, lineMaterial,  i_Width, LineType.Continuous, Joins.Weld);
		aVectorLine.continuousTexture = true;
		aVectorLine.Draw3D();
		return aVectorLine;
		
	}

	public VectorLine DrawSquare(Vector3 topLeft, Vector3 bottomRight, Color i_Color, float i_Width, bool animateSquare)
	{
		// Both derived corners take bottomRight's z, so the square stays flat even if topLeft's z
		// differs.
		Vector3 topRight = new Vector3(bottomRight.x, topLeft.y, bottomRight.z);
		Vector3 bottomLeft = new Vector3(topLeft.x, bottomRight.y, bottomRight.z);

		if (animateSquare) {
			DrawFireballAnimation(bottomLeft, topLeft, topRight, bottomRight);
			return null;
		} else {
			// Repeating bottomLeft closes the outline.
			Vector3[] points = new[] {bottomLeft, topLeft, topRight, bottomRight, bottomLeft};
			return DrawLine(points, i_Color, i_Width);
		}
	}

	//This method will make a fireball move around the position of a selected symbol. Currently positions are set in the line drawer class
	void DrawFireballAnimation(Vector3 lowerLeftCorner, Vector3 upperLeftCorner, Vector3 upperRightCorner, Vector3 lowerRightCorner){
		GameObject fireBallPrefab = (GameObject)Resources.Load("Prefabs/Effect_Fireball_trail");
		GameObject fireBall = Object.Instantiate(fireBallPrefab);
		FireBallMovement fireBallComponent = fireBall.GetComponent<FireBallMovement>();

		fireBallComponent.setResourceRequestTag(this.resourceRequestTag);
		fireBallComponent.LowerLeftCorner = lowerLeftCorner;
		fireBallComponent.UpperLeftCorner = upperLeftCorner;
		fireBallComponent.UpperRightCorner = upperRightCorner;
		fireBallComponent.LowerRightCorner = lowerRightCorner;
		fireBallComponent.startMoving ();
	}


	public FireLineMovement startLineAnimation(Vector3[] points, Color color, float animationDuration)
	{
		// Calc one segment
		float speed = animationDuration / (points.Length - 1);

		GameObject fireLineGameObj = (GameObject)Resources.Load("Prefabs/Effect/Effect_LineDraw_trail");
		GameObject fireLine = Object.Instantiate(fireLineGameObj);
		FireLineMovement fireLineComponent = fireLine.GetComponent<FireLineMovement>();
		
		// Each trail's completion is relayed through OnAnimationComplete to
		// onLineAnimationEndEvent.
		fireLineComponent.onAnimationComplete += OnAnimationComplete;
		fireLineComponent.SetMovementPoints(points);
		fireLineComponent.SetMovementSpeedPerSegment(speed);
		fireLineComponent.SetColor(color);
		fireLineComponent.startMoving (); 
		
		return fireLineComponent;
	}
	
	private void OnAnimationComplete()
	{
		if (onLineAnimationEndEvent != null)
		{
			onLineAnimationEndEvent();
		}
	}

	public void finishLineAnimationNow(FireLineMovement fireLine)
	{
		fireLine.FinishMovementNow();
	}
	
	#endregion
}
