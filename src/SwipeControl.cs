/*
 * Classifies a swipe inside the control's area into one of four directions and fires action when
 * one direction clearly dominates. Each move delta, from a tracked touch or from the mouse between
 * frames, is binned by GetDirection and counted in dirs. When the touch or mouse is released or
 * leaves the area, GetDirectionResult turns the counts into Result. reset then clears the tracking
 * for the next swipe.
 */
using UnityEngine;

public class SwipeControl : BaseControl {

	Vector2 mousePos;
	int trackedId = -1;
	/// <summary>
	/// Move counts per direction, stored at index direction minus one.
	/// </summary>
	int[] dirs= new int[4];
	int result = -1;


	/// <summary>
	/// Losing directions may reach this count, and the winning direction needs at least this count.
	/// </summary>
	static int limit = 1;
	
	public int Result
	{
		get
		{
			return result;
		}
	}

	public int GetDirection(Vector2 change) {
		// Codes are 1 down, 2 up, 3 left, 4 right, and 0 for an exact diagonal or no movement; (1,
		// 3) gives 2 and (2, 2) gives 0.
		if (change.y > Mathf.Abs(change.x))
			return 2;
		else if (change.x < -Mathf.Abs(change.y))
			return 3;
		else if (change.x > Mathf.Abs(change.y))
			return 4;
		else if (change.y < -Mathf.Abs(change.x))
			return 1;
		else return 0;
	}

	public int GetDirectionResult() {
		int direction = -1;
		int max = 0;
		for (int i = 0; i < dirs.Length; i++) {
			if (dirs[i] > max) {
				max = dirs[i];
				direction = i;
			}
		}
		// The first maximum wins. dirs {0, 5, 1, 0} gives 2, but {0, 5, 2, 0} gives 0, and all
		// zeros give 0.
		for (int i = 0; i < dirs.Length; i++) {
			if (i != direction && dirs[i] > limit) {
				return 0;
			} else if (i == direction && dirs[i] < limit) {
				return 0;
			}
		}
		return direction + 1;
	}

	public void reset() {
        BonusInfo.Instance.HideInfo();
		trackedId = -1;
		result = -1;
        for (int i = 0; i < dirs.Length; i++)
            dirs[i] = 0;
	}

    Vector2 GetMouseDelta() {
        Vector2 lastMouse = mousePos;
        mousePos = Input.mousePosition;
        return mousePos - lastMouse;
    }

    void Update()
    {
        if(!Active)
        {
            return;
        }
		if (Input.touchCount > 0) {
			Touch t = new Touch();
			// A new touch is tracked only if it is inside the area; a touch first seen already
			// ended or cancelled is dropped.
			if (trackedId == -1) {
				bool found = false;
				foreach (Touch touch in Input.touches) {
					if (isTouched(touch.position)) {
						t = touch;
						found = true;
                        BonusInfo.Instance.ShowInfo(Camera.main.ScreenToWorldPoint(touch.position));
                        break;
					}
				}
				if (!found)
					return;
				trackedId = t.fingerId;
				switch (t.phase) {
					case TouchPhase.Canceled:
						reset();
						break;
					case TouchPhase.Ended:
						reset();
						break;
				}
			} else {
				foreach (Touch touch in Input.touches) {
					if (touch.fingerId == trackedId) {
						if (isTouched (touch.position)) {
							t = touch;
							switch (t.phase) {
								case TouchPhase.Moved:
									int touchDirection = GetDirection (t.deltaPosition);
									if (touchDirection != 0)
										dirs [touchDirection - 1]++;
									break;
								case TouchPhase.Canceled:
									reset ();
									break;
								case TouchPhase.Ended:
									result = GetDirectionResult ();
									if (result != 0)
										action ();
									reset ();
									break;	
							} 
						} else {
							// Sliding out of the area finishes the swipe as if the finger were
							// released.
							result = GetDirectionResult ();
							if (result != 0)
								action ();
							reset ();
						}
					break;
					}
				}
			}
		} else if (trackedId == -1 && Input.GetMouseButtonDown(0) && isTouched(Input.mousePosition)) {
            // The mouse uses 1 as its tracked id, and mousePos is primed so the first delta starts
            // at the press.
            trackedId = 1;
            mousePos = Input.mousePosition;
            BonusInfo.Instance.ShowInfo(Camera.main.ScreenToWorldPoint(Input.mousePosition));
		} else {
            // Whenever the pointer is outside the area, any gathered counts are evaluated and
            // tracking is cleared.
            if (!isTouched(Input.mousePosition))
            {
                 result = GetDirectionResult();
                if (result != 0)
                    action();
                reset();
            }
            else
            {
                if (Input.GetMouseButton(0))
                {
                    int direction = GetDirection(GetMouseDelta());
                    if(direction!=0)
                    dirs[direction-1]++;
                }
                else if (Input.GetMouseButtonUp(0))
                {
                    result = GetDirectionResult();
                    if (result != 0)
                        action();
                    reset();
                }
            }
		}
	}
}
