/*
 * Tracks a timed window opened by events with a matching tag. The first matching RegisterEvent
 * opens it and returns false, later matching ones while it is open return true, and OnUpdate
 * counts it down until it closes.
 */
using UnityEngine;

public class Invincibility
{
    float timeout;
    float timer;
    string tag;
    bool active;
	
	public Invincibility(float timeout, string tag)
	{
		this.timeout = timeout;
		this.tag = tag;
	}

	public bool RegisterEvent(string tag)
	{
		if(this.tag == tag)
		{
			if(!active)
			{
				active = true;
				timer = timeout;
				return false;
			}
			
			return true;
		}
		
		return false;
	}
	
	public void Reset()
	{
		active = false;
		timer = 0;
	}

    public void OnUpdate(float value)
    {
        if (active)
        {
            // value is the elapsed time to subtract; the window closes once timer reaches 0 or
            // less.
            timer -= value;
            if (timer <= 0)
                active = false;
        }
    }

	public bool IsInvincible()
	{
		return !active;
	}
}
