/*
 * Periodically wobbles the object about its z axis: Update counts down a timer, then Rotate tweens
 * to the target angle and, once done, back to the default angle. The async flag randomises the
 * start delay, the interval and the target sign so that objects fall out of step.
 */
using System;
using DG.Tweening;
using UnityEngine;

public class ShakingObject : MonoBehaviour
{
	private void Awake()
	{
		if (this.async)
		{
			// A random first delay keeps async objects from firing together.
			this.timeleft = UnityEngine.Random.Range(0f, this.interval);
		}
		else
		{
			this.timeleft = this.interval;
		}
		this.def = new Vector3(0f, 0f, this.defaultState);
		if (this.async)
		{
			float sign = Mathf.Sign(UnityEngine.Random.Range(-10, 10));
			if (sign == 0f)
			{
				sign = 1f;
			}
			this.tar = new Vector3(0f, 0f, this.targetState * sign);
		}
		else
		{
			this.tar = new Vector3(0f, 0f, this.targetState);
		}
	}

	private void Rotate()
	{
		if (this.randomDirection)
		{
			base.transform.DORotate(this.tar * this.dir, this.timing, RotateMode.Fast).OnComplete(delegate()
			{
				base.transform.DORotate(this.def, this.timing, RotateMode.Fast);
			});
			// Flipping dir makes the next shake mirror this one, tilting to the opposite side.
			this.dir = -this.dir;
		}
		else
		{
			base.transform.DORotate(this.tar, this.timing, RotateMode.Fast).OnComplete(delegate()
			{
				base.transform.DORotate(this.def, this.timing, RotateMode.Fast);
			});
		}
	}

	private void Update()
	{
		this.timeleft -= Time.deltaTime;
		if (this.timeleft <= 0f)
		{
			if (!this.async)
			{
				this.timeleft = this.interval;
			}
			else
			{
				// The async delay is random between half and the full interval, e.g. 1 to 2
				// seconds for interval 2.
				this.timeleft = UnityEngine.Random.Range(this.interval / 2f, this.interval);
			}
			this.Rotate();
		}
	}

	public float defaultState;

	public float targetState;

	public float timing;

	public float interval;

	public bool randomDirection;

	public bool async;

	private float timeleft;

	private Vector3 def;

	private Vector3 tar;

	private int dir = 1;
}
