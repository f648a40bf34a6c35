/*
 * Blinks an island at random times: Update ticks a TimeMachine seeded with a random 0 to 3 value
 * and calls Play when it arrives, and Play retargets the timer to this instance's fixed interval,
 * drawn once from 2 to 3.
 */
using System;
using UnityEngine;

public class RandomIslandBlink : AnimatorDesire 
{
	private TimeMachine blinkTimer;
	private float interval;

	protected override void Awake ()
	{
		base.Awake ();
		blinkTimer = new TimeMachine (0f, UnityEngine.Random.Range (0f, 3f));
		interval = UnityEngine.Random.Range (2f, 3f);
	}

	protected override void Play ()
	{
		animtor.SetTrigger ("Play");
		blinkTimer.ResetWorkTarget (interval);
		blinkTimer.ReCalWorkRate (true);
	}

    void Update () 
	{
		blinkTimer.ManualClick ();
		if (blinkTimer.IsTimeArrive)
		{
			Play ();
		}
	}
}
