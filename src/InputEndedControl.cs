/*
 * Accepts an ended touch or a left-button release as input, except the finger BonusInterface
 * tracks or a mouse release while its moving object is active; with no BonusInterface any such
 * release counts.
 */
using UnityEngine;

public class InputEndedControl : BaseControl {
	protected override bool touchInputCondition (Touch t) {
		return
		(
		 t.phase == TouchPhase.Ended
		 && (BonusInterface.Instance == null || (BonusInterface.Instance != null && t.fingerId != BonusInterface.Instance.TrackedId))
		 );
	}
	protected override bool mouseInputCondition () {
		return
		(
		 Input.GetMouseButtonUp(0) && (BonusInterface.Instance == null || (BonusInterface.Instance != null && !BonusInterface.Instance.MovingObjectActive)));
	}
}
