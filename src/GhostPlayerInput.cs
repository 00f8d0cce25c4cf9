/*
 * Records the player's jumps as timed touches and later replays them as a ghost. Each jump event
 * is stored with its time since startTime and the player's position. Save turns a non-empty
 * recording into recordedTouches. Restart resets startTime and copies the recording into
 * replayedTouches. While replay is set, Update plays each touch once its time has passed.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class GhostPlayerInput : PlayerInput
{
	public float startTime;

	public bool replay = false;

	public struct TouchInfo
	{
		public float time;
		public Vector2 position;
		public Side touchSide;

		public TouchInfo( float time, Vector2 position, Side side )
		{
			this.time = time;
			this.touchSide = side;
			this.position = position;
		}
	}

	public Queue<TouchInfo> replayedTouches = new Queue<TouchInfo>();
	public Queue<TouchInfo> recordedTouches = new Queue<TouchInfo>();
	public Queue<TouchInfo> currentTouches = new Queue<GhostPlayerInput.TouchInfo>();

	private void Start()
	{
		inputManager.OnInputJump += OnInputJump;
	}

	private void Update()
	{
		if( !replay )
			return;

		if( replayedTouches.Count <= 0 )
			return;

		TouchInfo touchInfo = replayedTouches.Peek();
		// At most one touch is played per frame, so touches that fall due together are spread over
		// the next frames.
		if( touchInfo.time < ( Time.time - startTime ) )
		{
			playerController.setPosition( touchInfo.position );
			playerController.jump( touchInfo.touchSide );
			replayedTouches.Dequeue();
		}
	}

	protected void OnInputJump( Side side )
	{
		// Zero means no start time yet, so the first jump starts the clock.
		if( startTime == 0 )
		{
			startTime = Time.time;
		}
		currentTouches.Enqueue( new GhostPlayerInput.TouchInfo( Time.time - startTime, gameObject.transform.position, side ) );
	}

	public void Save()
	{
		if( currentTouches.Count <= 0 )
			return;

		recordedTouches.Clear();
		recordedTouches = currentTouches;
		// A fresh queue keeps new jumps from changing the saved recording.
		currentTouches = new Queue<TouchInfo>();
	}

	public void Restart()
	{
		startTime = Time.time;
		replayedTouches = new Queue<GhostPlayerInput.TouchInfo>();
		// Copying leaves recordedTouches whole, so the same run can be replayed after every
		// restart.
		foreach( GhostPlayerInput.TouchInfo actualTouch in recordedTouches )
		{
			replayedTouches.Enqueue( actualTouch );
		}
	}
}
