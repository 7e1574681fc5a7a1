/*
 * Turns single-finger touches into static gesture events (tap, tap-and-hold, hold release and
 * four-way swipes) that any subscriber can hook. Update records the touch's start point and time,
 * then on release decides between tap and swipe from travel distance and elapsed time. It does
 * nothing while Globals.FightControlType reports Joystick.
 */
using GameSparks.Core;
using UnityEngine;
using System;

public class TrackTapAndSwipe : TorriMexBehaviour
{
	private Vector3 m_startPoint = Vector3.zero;
	float SWIPE_DIST = 100.0f;
	public static Action TapAndHold;
	public static Action TapAndHoldRelease;
	public static Action Swipe;
	public static Action SwipeUp;
	public static Action SwipeDown;
	public static Action SwipeLeft;
	public static Action SwipeRight;
	public static Action Tap = null;
	float touchBeginTime;
	public static bool IsTabAndHold;
	float TimeToConsiderTap = 0.2f;

	protected override void Awake ()
	{
		base.Awake ();
	}

	// Use this for initialization
	protected override void Start ()
	{
		base.Start ();
	}

	// Update is called once per frame
	protected override void Update ()
	{
		base.Update ();

		if (Globals.FightControlType != eFightControlType.Joystick) {
			if (Input.touchCount == 1) {
				Touch touch = Input.GetTouch (0);
				if (touch.phase == TouchPhase.Began) {
					m_startPoint = touch.position;
					if (Input.touchCount == 1) {
						touchBeginTime = Time.time;
					}
				}

				// A finger held still for more than 0.2 seconds fires TapAndHold once, because
				// IsTabAndHold blocks repeats until the release clears it; the flag is set only
				// when a handler is attached.
				if (touch.phase == TouchPhase.Stationary && Time.time > touchBeginTime + TimeToConsiderTap && (!IsTabAndHold)) {
					if (TapAndHold != null) {
						IsTabAndHold = true;
						TapAndHold ();
					}
				}

				if (touch.phase == TouchPhase.Ended) {
					if (IsTabAndHold) {
						if (TapAndHoldRelease != null) {
							IsTabAndHold = false;
							TapAndHoldRelease ();
						}
					}

					Vector3 end = touch.position;
					Vector3 begin = m_startPoint;

					float dist = Vector3.Distance (begin, end);
					if (Input.touchCount == 1) {
						// A tap needs release within 0.2 seconds and under 10 pixels of travel, so
						// it can never also count as a swipe, which needs more than 100.
						if (Time.time <= touchBeginTime + TimeToConsiderTap) {
							if (dist < 10.0f) {
								if (Tap != null)
									Tap ();
							}
							touchBeginTime = 0;
						}
					}
					// Gives the angle in degrees of the vector from the end point back to the
					// start: a swipe straight up gives atan2(-d, 0) = -90, which matches _swipeUp,
					// and a swipe straight right gives 180, which matches _swipeRight.
					float angle = Mathf.Atan2 (begin.y - end.y, begin.x - end.x) * 57.30659f;

					if (_swipeUp (angle, dist)) {
						if (SwipeUp != null)
							SwipeUp ();
						if (Swipe != null)
							Swipe ();
					} else if (_swipeDown (angle, dist)) {
						if (SwipeDown != null)
							SwipeDown ();
						if (Swipe != null)
							Swipe ();
					} else if (_swipeLeft (angle, dist)) {
						if (SwipeLeft != null)
							SwipeLeft ();
						if (Swipe != null)
							Swipe ();
					} else if (_swipeRight (angle, dist)) {
						if (SwipeRight != null)
							SwipeRight ();
						if (Swipe != null)
							Swipe ();
					}

					m_startPoint = Vector3.zero;
				}
			}
		}
	}

	private bool _swipeUp (float angle, float dist)
	{
		float limitMin = -135.0f;
		float limitMax = -45.0f;

		if (angle > limitMin && angle < limitMax && dist > SWIPE_DIST)
			return true;

		return false;
	}

	private bool _swipeDown (float angle, float dist)
	{
		float limitMin = 45.0f;
		float limitMax = 135.0f;

		if (angle > limitMin && angle < limitMax && dist > SWIPE_DIST)
			return true;

		return false;
	}

	private bool _swipeLeft (float angle, float dist)
	{
		float limitMin = -45.0f;
		float limitMax = 45.0f;

		if (angle > limitMin && angle < limitMax && dist > SWIPE_DIST)
			return true;

		return false;
	}

	private bool _swipeRight (float angle, float dist)
	{
		float limitMin = 135.0f;
		float limitMax = 181.0f;

		// Right covers both sides of the plus and minus 180 wrap; angles exactly on 45, -45, 135
		// or -135 match no direction.
		if (angle > limitMin && angle < limitMax || angle > -180.0f && angle < -135.0f) {
			if (dist > SWIPE_DIST)
				return true;
		}
		return false;
	}
}
