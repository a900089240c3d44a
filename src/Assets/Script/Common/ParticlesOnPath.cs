/*
 * Spawns a particle system from a prefab at the first path node, parents it under this object and
 * moves it along a spline through the nodes with a Go tween. Start reads the prefab, nodes,
 * duration, ease and callback, so Init has to run before Start does. The path tween stops the
 * particles when the motion ends, and the chain fires the callback one second later.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

namespace MelriRia {
    public class ParticlesOnPath : MonoBehaviour {
        public GameObject _particlesPrefab;
        public List<Vector3> _motionPathNodes;
        public float _motionDuration;
        public GoEaseType _easeType;

        ParticleSystem _particles;
        Action _onComplete;

        void Start() {
            // An empty node list throws here, because index 0 is read before any spline is built.
            GameObject particlesObj = Instantiate(_particlesPrefab, _motionPathNodes[0], Quaternion.identity);
            _particles = particlesObj.GetComponent<ParticleSystem>();

            _particles.transform.parent = gameObject.transform;
            Vector3 localParticlePos = _particles.transform.localPosition;
            // Reparenting keeps the world position, so only the local z is zeroed to put the
            // particles in this object's plane.
            localParticlePos.z = 0.0f;
            _particles.transform.localPosition = localParticlePos;

            Shoot(_onComplete);
        }

        // Update is called once per frame
        void Update() {

        }

        public void Init(GameObject particlesPrefab, List<Vector3> motionPathNodes, float duration, GoEaseType easeType, Action onComplete) {
            _particlesPrefab = particlesPrefab;
            _motionPathNodes = motionPathNodes;
            _motionDuration = duration;
            _easeType = easeType;

            _onComplete = onComplete;
        }

        void Shoot(Action onComplete) {
            _particles.Play();

            GoSpline spline = new GoSpline(_motionPathNodes);
            spline.buildPath();

            GoTweenConfig goTweenConfig = new GoTweenConfig();
            
            goTweenConfig.setEaseType(_easeType);
            PositionPathTweenProperty positionPathTweenProperty = new PositionPathTweenProperty(spline);
            
            goTweenConfig.addTweenProperty(positionPathTweenProperty);
            
            GoTween tweenObj = new GoTween(_particles.transform, _motionDuration, goTweenConfig, (t)=>{
            	_particles.Stop();
            });
            
            GoTweenChain tweenChain = new GoTweenChain();
            tweenChain.append(tweenObj);
            // The callback fires one second after the path ends: with a duration of 2 it runs
            // about 3 seconds after Shoot.
            tweenChain.appendDelay(1.0f);

            tweenChain.setOnCompleteHandler((tween)=>{
            	if(onComplete != null){
            		onComplete();
            	}
            });            
            tweenChain.play();
        }
    }
}
