using UnityEngine;

public class WiggleAnimation : MonoBehaviour 
{

    public Vector3 rotateAngle = new Vector3(0, 0, 0.7f);
    public float rotateDuration = 0.5f;
    public int numberOfWiggles = 1;
    public float delayBetweenWiggles;
    
    SpriteRenderer goodLuckSpriteRenderer;
    private GoTweenChain rotationTweenChain;
    void Start()
    {
        goodLuckSpriteRenderer = GetComponent<SpriteRenderer>();
        rotateSprite();
    }
    
    void rotateSprite()
    {
        rotationTweenChain = new GoTweenChain(new GoTweenCollectionConfig().setIterations( -1));
        rotationTweenChain.autoRemoveOnComplete = true;
        for (int i=0; i<numberOfWiggles; i++)
        {
            rotationTweenChain.append(goodLuckSpriteRenderer.transform.localRotationTo(rotateDuration, rotateAngle, false));

            Vector3 oppositeAngle = new Vector3(0, 0, -rotateAngle.z);
            rotationTweenChain.append(goodLuckSpriteRenderer.transform.localRotationTo(rotateDuration, oppositeAngle, false));
        }
        
        rotationTweenChain.appendDelay(delayBetweenWiggles);
        rotationTweenChain.play();
    }

    void OnDestroy()
    {
        if (rotationTweenChain != null)
        {
            rotationTweenChain.destroy();
        }
        
        if (goodLuckSpriteRenderer != null)
        {
            Go.killAllTweensWithTarget(goodLuckSpriteRenderer.transform);
        }
    }
}
