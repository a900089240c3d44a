/*
 * Moves this object once around a rectangle of four corners using tweens. startMoving snaps the
 * particle system's transform to the lower-left corner and starts the first leg. Each leg's
 * completion handler starts the next, going upper-left, upper-right, lower-right and back to
 * lower-left. Every leg but the last plays a woosh sound loaded with m_resourceRequestTag. The
 * corners must be set through their properties before startMoving, and each leg lasts my_speed
 * seconds, which Awake sets to 0.2.
 */
using UnityEngine;

public class FireBallMovement : MonoBehaviour 
{

	/// <summary>
	/// Tag passed to ResourceManager.LoadSound for the woosh effect; it stays empty until
	/// setResourceRequestTag is called.
	/// </summary>
	private string m_resourceRequestTag = string.Empty;
	
	public void setResourceRequestTag(string resourceRequestTag)
	{
		m_resourceRequestTag = resourceRequestTag;
	}

    ParticleSystem ParticleSystem;

    Vector3 upperLeftCorner;
    Vector3 upperRightCorner;
    Vector3 lowerRightCorner;
    Vector3 lowerLeftCorner;
    float my_speed;

    public Vector3 LowerLeftCorner
    {
        get { return lowerLeftCorner; }
        set { lowerLeftCorner = value; }
    }
    public Vector3 LowerRightCorner
    {
        get { return lowerRightCorner; }
        set { lowerRightCorner = value; }
    }
    public Vector3 UpperRightCorner
    {
        get { return upperRightCorner; }
        set { upperRightCorner = value; }
    }
    public Vector3 UpperLeftCorner
    {
        get { return upperLeftCorner; }
        set { upperLeftCorner = value; }
    }

    
	#region		[[GAME SPEED MANAGER]]	
	/// <summary>
	/// Duration in seconds of each corner-to-corner tween. The setter throws for zero as well as
	/// for negative values, and Awake bypasses it by writing my_speed directly.
	/// </summary>
	float Speed
    {
        get { return my_speed; }
        set 
        {
            if (value <= 0.0f)
                throw new System.ArgumentException("Speed cannot be negative");
            else
                my_speed = value; 
        }
    }
	#endregion	[[GAME SPEED MANAGER]]	
	
    void Awake ()
    {
        // Cached so startMoving can place the particle system's transform, which is this object's
        // own transform, at the first corner.
        ParticleSystem = GetComponent<ParticleSystem>();

        my_speed = 0.2f;
   
    }
	
	void Start () 
    {
        
	}
	
	void Update () 
    {
	}

    void moveUpLeft()
    {
		MelriRia.SoundManager.sharedManager().playEffect(ResourceManager.sharedManager.LoadSound("fireBallWoosh", m_resourceRequestTag));

        GoTweenConfig goTweenConfig = new GoTweenConfig();
        goTweenConfig.setEaseType(GoEaseType.BounceIn);
        // Both flags are false, so the target is the corner itself rather than an offset, and the
        // leg ends at that corner wherever the object starts.
        PositionTweenProperty positionTweenProperty = new PositionTweenProperty(upperLeftCorner, false, false);
        goTweenConfig.addTweenProperty(positionTweenProperty);
        goTweenConfig.setEaseType(GoEaseType.Linear);
        GoTween goTween = new GoTween(transform, Speed, goTweenConfig);
		goTween.setOnCompleteHandler((tween) => { moveUpRight();});
		Go.addTween(goTween);
    }
    void moveUpRight()
    {
		MelriRia.SoundManager.sharedManager().playEffect(ResourceManager.sharedManager.LoadSound("fireBallWoosh", m_resourceRequestTag));

		GoTweenConfig goTweenConfig = new GoTweenConfig();
        goTweenConfig.setEaseType(GoEaseType.BounceIn);
        PositionTweenProperty positionTweenProperty = new PositionTweenProperty(upperRightCorner, false, false);
        goTweenConfig.addTweenProperty(positionTweenProperty);
        goTweenConfig.setEaseType(GoEaseType.Linear);
        GoTween goTween = new GoTween(transform, Speed, goTweenConfig);
        goTween.setOnCompleteHandler((tween) => { moveDownRight(); });
        Go.addTween(goTween);
    }

    void moveDownRight()
    {
		MelriRia.SoundManager.sharedManager().playEffect(ResourceManager.sharedManager.LoadSound("fireBallWoosh", m_resourceRequestTag));

		GoTweenConfig goTweenConfig = new GoTweenConfig();
        goTweenConfig.setEaseType(GoEaseType.BounceIn);
        PositionTweenProperty positionTweenProperty = new PositionTweenProperty(lowerRightCorner, false, false);
        goTweenConfig.addTweenProperty(positionTweenProperty);
        goTweenConfig.setEaseType(GoEaseType.Linear);
        GoTween goTween = new GoTween(transform, Speed, goTweenConfig);
        goTween.setOnCompleteHandler((tween) => { moveDownLeft(); });
        Go.addTween(goTween);
    }

    /// <summary>
    /// Without a completion handler nothing restarts the loop, so the object stays at the
    /// lower-left corner.
    /// </summary>
    void moveDownLeft()
    {
        GoTweenConfig goTweenConfig = new GoTweenConfig();
        goTweenConfig.setEaseType(GoEaseType.BounceIn);
        PositionTweenProperty positionTweenProperty = new PositionTweenProperty(lowerLeftCorner, false, false);
        goTweenConfig.addTweenProperty(positionTweenProperty);
        goTweenConfig.setEaseType(GoEaseType.Linear);
        GoTween goTween = new GoTween(transform, Speed, goTweenConfig);
        Go.addTween(goTween);
    }

    /// <summary>
    /// Corners never assigned keep the Vector3 default of zero, so the object would tween to the
    /// world origin for those legs.
    /// </summary>
    public void startMoving()
    {
        ParticleSystem.transform.position = lowerLeftCorner;
        moveUpLeft();
    }
}
