/*
 * Moves this object along a spline built from the nodes of a sibling GoDummyPath, either forever
 * through an endless chain or once through a single tween. The endless chain is destroyed when the
 * object goes away.
 */
using UnityEngine;

public class GoDummyPathPlayer : MonoBehaviour {
    public float durationPerLoop;
    public bool isLoopable = true;
    public GoEaseType easeType;

    GoTweenChain tweenChain;
    GoDummyPath dummyPath;
    public bool useStrightLines;

	// Use this for initialization
	void Start () {
        dummyPath = GetComponent<GoDummyPath>();

        Vector3[] nodes = dummyPath.nodes.ToArray();
        Vector3[] splineNodes = new Vector3[nodes.Length];
        for (int i =0; i < nodes.Length; i++)
        {
            var node = nodes[i];
            // Each node keeps its x and y but takes this object's current z, so the motion stays
            // in one depth plane.
            var newNode = new Vector3(node.x, node.y, base.transform.position.z);
            splineNodes[i] = newNode;
        }

        GoSpline spline = new GoSpline(splineNodes, useStrightLines);
        spline.buildPath();

        var goTweenconfig = new GoTweenConfig();
        goTweenconfig.setEaseType(easeType);

        var positionTweenProperty = new PositionPathTweenProperty(spline);
        var pathTweenConfig = goTweenconfig.addTweenProperty(positionTweenProperty);
        var tween = new GoTween(base.transform, durationPerLoop, pathTweenConfig);

        if (isLoopable) {
            // Iterations of -1 make the chain repeat without end, and each loop lasts
            // durationPerLoop.
            tweenChain = new GoTweenChain(new GoTweenCollectionConfig().setIterations(-1));
            tweenChain.append(tween);

            tweenChain.play();
        } else {
            Go.addTween(tween);
        }
	}

	// Update is called once per frame
	void Update () {
		
	}

    void OnDestroy() {
        // Only the looping chain is destroyed here; the one-shot tween from Go.addTween is not
        // touched.
        if (tweenChain != null && isLoopable) {
            tweenChain.destroy();
        } 
    }
}
