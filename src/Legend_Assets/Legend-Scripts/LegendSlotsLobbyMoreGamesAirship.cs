/*
 * Moves a decorative airship in the lobby. It rocks back and forth without end, and after a
 * 10-second delay it crosses the screen horizontally, forever, between two off-screen points. Each
 * tween's completion callback starts the next one, which keeps the rocking and the flight looping.
 * The flight direction sets which sprite and which particle group are shown.
 */
using System.Collections;
using UnityEngine;

namespace MelriRia.GUI {
	public class LegendSlotsLobbyMoreGamesAirship : MonoBehaviour {
		public GameObject _leftParticlesGroup;
		public GameObject _rightParticlesGroup;

		private Vector3 onScreenMotionStartPosition;
		private Vector3 onScreenMotionEndPosition;

		private tk2dSprite airshipSprite;

		// Use this for initialization
		void Start ()
		{
			airshipSprite = GetComponent<tk2dSprite>();

			StartRotateTween(RotationDirection.CW);

			onScreenMotionStartPosition = transform.position;
			// Assumes a screen 1024 units wide. With a sprite 200 wide, the start point is x 1224
			// and the end point is x -200, so the ship begins and ends fully off-screen.
			onScreenMotionStartPosition.x = 1024f + GetComponent<Renderer>().bounds.size.x;
			onScreenMotionEndPosition = transform.position;
			onScreenMotionEndPosition.x = -1f * GetComponent<Renderer>().bounds.size.x;

			// Keeps the ship hidden off-screen to the right during the first 10 seconds.
			transform.position = onScreenMotionStartPosition;
			StartCoroutine(AirshipFlightCoroutine());
		}
		
		// Update is called once per frame
		void Update ()
		{
		
		}

		private enum RotationDirection
		{
			CW,
			CCW
		}

		private void StartRotateTween(RotationDirection direction)
		{
			float angle;
			if(direction == RotationDirection.CW)
			{
				angle = 5.0f;
			}else
			{
				angle = -5.0f;
			}

			GoTweenConfig tweenConfig = new GoTweenConfig();
			RotationTweenProperty tweenProperty = new RotationTweenProperty(new Vector3(0,0,angle), false, true);
			tweenConfig.addTweenProperty(tweenProperty);
			tweenConfig.setEaseType(GoEaseType.SineInOut);
			// Each 5-second swing, eased by SineInOut, starts the swing in the other direction
			// when it ends, which makes the endless rocking.
			GoTween tween = new GoTween(transform, 5.0f, tweenConfig, t => StartRotateTween((direction == RotationDirection.CCW)?(RotationDirection.CW):(RotationDirection.CCW)));
			Go.addTween(tween);
		}

		private IEnumerator AirshipFlightCoroutine()
		{
			yield return new WaitForSeconds(10);
			
			MoveInDirection(MotionDirection.RightToLeft, 30.0f);
		}

		enum MotionDirection{
			LeftToRight,
			RightToLeft,
		}

		private void Move(MotionDirection direction, float duration)
		{
			// Passing LeftToRight makes the ship fly right to left, and the reverse.
			MotionDirection oppositeDirection = (direction == MotionDirection.LeftToRight) ? MotionDirection.RightToLeft : MotionDirection.LeftToRight;
			MoveInDirection(oppositeDirection, duration);
		}

		private void MoveInDirection(MotionDirection direction, float duration)
		{
			Vector3 destination;

			// Left to right snaps the ship to the left-hand point and flies it to the right-hand
			// point, using the right-facing sprite and the right particle group.
			if(direction == MotionDirection.LeftToRight)
			{
				transform.position = onScreenMotionEndPosition;
				destination = onScreenMotionStartPosition;

				airshipSprite.SetSprite("airship_right");

				_leftParticlesGroup.SetActive(false);
				_rightParticlesGroup.SetActive(true);
			}else
			{
				transform.position = onScreenMotionStartPosition;
				destination = onScreenMotionEndPosition;

				airshipSprite.SetSprite("airship_left");

				_leftParticlesGroup.SetActive(true);
				_rightParticlesGroup.SetActive(false);
			}
		
		    GoTweenConfig tweenConfig = new GoTweenConfig();
		    PositionTweenProperty tweenProperty = new PositionTweenProperty(destination, false, false);
		    tweenConfig.addTweenProperty(tweenProperty);
		    tweenConfig.setEaseType(GoEaseType.Linear);
		    // Each pass starts the reverse pass with the same duration, so the ship crosses back
		    // and forth without end, 30 seconds per crossing.
		    GoTween tween = new GoTween(transform, duration, tweenConfig, t => MoveInDirection((direction == MotionDirection.LeftToRight)?(MotionDirection.RightToLeft):(MotionDirection.LeftToRight), duration));
		    Go.addTween(tween);
		}
	}
}
