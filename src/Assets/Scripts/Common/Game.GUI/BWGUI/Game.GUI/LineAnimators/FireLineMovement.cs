/*
 * Draws a fire line along a list of points by spawning a fresh copy of p_SelfReferance for each
 * segment and tweening it from one point to the next. SetMovementPoints must run before
 * startMoving, which needs at least two points, tints the child particle systems and starts the
 * chain at segment 0. Each segment's completion handler stops its particles after 0.2 s and starts
 * the next segment, unless finishing was requested. The last segment runs in 0.001 s and then
 * raises onAnimationComplete. FinishMovementNow jumps straight to that last segment, and Destroy
 * removes all spawned copies and this object.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;


public class FireLineMovement : MonoBehaviour 
{
    public GameObject p_SelfReferance;
    public GameObject o_TrailParticleObject;
    /// <summary>
    /// Starts empty, so startMoving throws its ArgumentException rather than failing on null if no
    /// points were ever set.
    /// </summary>
    private List<Vector3> Segments = new List<Vector3>();

	#region	[[COLOR SYSTEM]]	
    Color m_particleColor;
    //Function that sets the color of the particle
    public void SetColor(Color i_Color)
    {
        m_particleColor = i_Color;
    }
	#endregion	[[COLOR SYSTEM]]		
	
	#region		[[TIME TO MOVE BETWEEN SYSTEM]]
    /// <summary>
    /// Duration in seconds of every segment except the last one, which always takes 0.001 s.
    /// </summary>
    float m_secondsPerMove;
    public void SetMovementSpeedPerSegment(float i_Speed)
    {
        m_secondsPerMove = i_Speed;
    }
	#endregion	[[TIME TO MOVE BETWEEN SYSTEM]]	
	
	private ParticleSystem ParticleSystem;
    
    
	#region		[[PARTICLE VARIABLES]]
    private int m_currentPoint;
    private bool m_FinishMoving;
    private List<GameObject> ParticleObjects;
	#endregion	[[PARTICLE VARIABLES]]	


	#region	[[FINISH EVENT]]	
	public event AnimationComplete onAnimationComplete;
	#endregion	[[FINISH EVENT]]		


	#region		[[LIFE CYCLES FUNCTIONS]]
    // Use this for initialization
    void Start () 
    {
	
	}
	// Update is called once per frame
	void Update () 
    {
        
	}
	#endregion	[[LIFE CYCLES FUNCTIONS]]

	
	#region		[[METHOD CALLS]]
    //Function That takes an array of Vector3f's and creates a FireLine out of them
    public void SetMovementPoints(Vector3[] i_Segments)
    {
        //Fire line starts on the first Vector3, and moves to the next
        m_currentPoint = 1;
        
        // Completion handlers look up ParticleObjects by segment id, so the list restarts empty
        // with each new set of points.
        ParticleObjects = new List<GameObject>();
        Segments = new List<Vector3>();
        if (i_Segments != null)
        {
            foreach (Vector3 i_Point in i_Segments)
            {
                Segments.Add(i_Point);
            }
        }
    }

	//Function that forces an immediate ending for the FireLineMovment  
    public void FinishMovementNow()
    {
        // The guard stops a second call from spawning another final segment. Setting the flag
        // first also stops any running segment from chaining on.
        if (!m_FinishMoving)
        {
            m_FinishMoving = true;
            startMovementChain(Segments.Count - 2);
        }
    }	
	#endregion	[[METHOD CALLS]]



	#region		[[
	void Awake()
    {
        ParticleSystem = GetComponent<ParticleSystem>();
    }
	#endregion	[[]]
    
    public void startMoving()
    {
        if (Segments.Count < 2)
            throw new System.ArgumentException("Segment must have at least two points");
        //Set the color of the particle effects to the desired collor
        foreach (ParticleSystem PS in ParticleSystem.GetComponentsInChildren<ParticleSystem>() )
        {
            PS.startColor = m_particleColor;
        }
        startMovementChain(0);

        
    }
    private void startMovementChain(int fromSegment)
    {
        moveToNextPosition(fromSegment);
    }

    private void moveToNextPosition(int startSegment)
    {
        
        GoTween goTween;
        GoTweenConfig goTweenConfig;
        // Each segment gets its own copy. It is kept stopped until it has been moved to the
        // segment start, so it does not emit at its spawn position.
        GameObject ParticleObject = Instantiate(p_SelfReferance);
        ParticleObject.GetComponent<ParticleSystem>().Stop();
        // No point follows the last one, so there is nothing to draw: the copy is destroyed and no
        // tween is added.
        if (startSegment == Segments.Count-1)
        {
            MelriRia.LogManager.sharedManager.LogWarnning("tried to draw a segment past the end");
            Destroy(ParticleObject);
            return;
        }
        // This is to stop the forever move
        else if(Segments.Count - 2 <= startSegment)
        {
            ParticleObject.transform.position = Segments[startSegment];
            ParticleObjects.Add(ParticleObject);
            ParticleObject.GetComponent<ParticleSystem>().Play();
            goTweenConfig = new GoTweenConfig();
            goTweenConfig.id = startSegment;
            PositionTweenProperty positionTweenProperty = new PositionTweenProperty(Segments[startSegment + 1], false, false);
            goTweenConfig.addTweenProperty(positionTweenProperty);
            goTweenConfig.setEaseType(GoEaseType.Linear);
            goTween = new GoTween(ParticleObject.transform, 0.001f, goTweenConfig);
            goTween.setOnCompleteHandler((c) =>
            {
                m_currentPoint++;
                m_FinishMoving = true;
                ParticleObject.GetComponent<ParticleSystem>().Stop();

                //Notify the system that the animation is complete
                onAnimationCompletion();
                
            });

        }
        else
        {
            Vector3 currentVector = Segments[startSegment];
            Vector3 targetVector = Segments[startSegment + 1];

            ParticleObjects.Add(ParticleObject);
            ParticleObject.transform.position = currentVector;
            ParticleObject.GetComponent<ParticleSystem>().Play();

            
            goTweenConfig = new GoTweenConfig();
            goTweenConfig.id = startSegment;
            PositionTweenProperty positionTweenProperty = new PositionTweenProperty(targetVector, false, false);
            goTweenConfig.addTweenProperty(positionTweenProperty);
            goTweenConfig.setEaseType(GoEaseType.Linear);
            goTween = new GoTween(ParticleObject.transform, m_secondsPerMove, goTweenConfig);
            goTween.setOnCompleteHandler((cw) =>
            {
                // cw.id is the segment index, and copies are appended in segment order starting at
                // 0, so id 2 finds the copy made for segment 2.
                ParticleSystem PS = ParticleObjects[cw.id].GetComponent<ParticleSystem>();
                // The 0.2 s delay lets the finished segment's particles trail off while the next
                // segment begins.
                StartCoroutine(delayStopCoroutine(PS, 0.2f));
                m_currentPoint++;
                if (!m_FinishMoving)
                    moveToNextPosition(startSegment + 1);
            });

        }
        Go.addTween(goTween);
    }

    IEnumerator delayStopCoroutine(ParticleSystem particleSystem, float waitDuration)
    {
        yield return new WaitForSeconds(waitDuration);
        particleSystem.Stop(); 
    }

    private void onAnimationCompletion()
    {
        if (onAnimationComplete != null)
        {
            onAnimationComplete();
        }
    }
    
    public void Destroy()
    {
        // Requires SetMovementPoints to have created the list. Every spawned copy is destroyed
        // before this object itself.
        for (int i = 0; i < ParticleObjects.Count; ++i)
            Destroy(ParticleObjects[i]);
        ParticleObjects.Clear();

        Destroy(this.gameObject);
    }
}
