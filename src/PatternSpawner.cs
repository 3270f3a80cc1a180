/*
 * Spawns pooled objects in patterns: after a one-time Delay it spawns once, then again each time
 * the Step interval runs out. Each spawn places Quantity objects in a row centred on Position and
 * spaced by Offset, then modify shifts position, offset, speed, interval and quantity by the
 * StepModifier amounts, clamping or bouncing them at configured limits. All timing and pattern
 * state is read and written on the clone in Instance, while the object pool is read from this
 * object itself. CreateInstance must run before OnUpdate, because OnUpdate and spawn dereference
 * Instance without a check.
 */
using UnityEngine;
using pelrarix;

[System.Serializable]
public class PatternSpawner : Spawner{
	/// <summary>
	/// Wait before the first spawn; armed once and used only while delay is true.
	/// </summary>
	public GenerationInterval	Delay;
	public GenerationPosition	Position;
	public ObjectQuantity		Quantity;
	public GenerationPosition	Offset;

	/// <summary>
	/// Interval between later spawns; re-armed after every spawn and shifted by the interval
	/// modifier.
	/// </summary>
	public GenerationInterval 	Step;

	public Speed				Speed;
	public StepModifier			Modifier;

	/// <summary>
	/// Runtime clone that spawn, modify and OnUpdate change, so the drifting values build up on the
	/// clone rather than on this object's fields.
	/// </summary>
	[HideInInspector]
	public PatternSpawner		Instance;
	/// <summary>
	/// False until the first OnUpdate has armed Delay; that update only arms the timer and does not
	/// step it.
	/// </summary>
	[HideInInspector]
	public bool					delayInited;
	/// <summary>
	/// True during the initial delay phase; cleared after the first spawn so later updates use
	/// Step.
	/// </summary>
	[HideInInspector]
	public bool					delay = true;

	/// <summary>
	/// Creates the clone that holds all runtime state and puts it back into the delay phase.
	/// </summary>
	public void CreateInstance(){
		Instance = Instantiate<PatternSpawner>(this);
		Instance.delay = true;
	}

	/// <summary>
	/// Spawns one pattern and then applies the step modifiers, so the next spawn uses the changed
	/// values.
	/// </summary>
	void spawn(){
		
		int n = Instance.Quantity.Get();
		// A single object goes at Position with no offset; a quantity of zero or less spawns
		// nothing, but modify still runs below.
		if(n == 1){
			Pool.Spawn(Instance.Position.get());
		}
		else if(n > 1){
			// Position and Offset are sampled once per spawn, so every object in the row shares
			// them.
			Vector3 pos = Instance.Position.get(), offset = Instance.Offset.get();
			for(int i = 0; i < n; i++){
				
				// The multiplier centres the row on pos: for n = 3 it is -1, 0, 1, and for n = 4
				// it is -1.5, -0.5, 0.5, 1.5.
				Pool.Spawn(pos + offset * (i - ((float)n - 1) / 2f));
			}
		}

		modify();
	}
	
	/// <summary>
	/// Applies one bound to value. less = true treats limit as a lower bound and false as an upper
	/// bound. Out of range with invert, the value is mirrored across the limit and the method
	/// returns true so the caller reverses the change direction. Without invert, the value is
	/// clamped to the limit and the method returns false. In range, nothing changes and it returns
	/// false.
	/// </summary>
	bool getLimitedValue(ref float value, float limit, bool invert, bool less){
		if(value < limit && less || value > limit && !less){
			if(invert){
				// Mirroring example: upper limit 5 and value 6 give 6 + 2 * (5 - 6) = 4.
				value += 2 * (limit - value);
				return true;
			}
			value = limit;
			return false;
		}
		return false;
	}
	bool getLimitedValue(ref int value, int limit, bool invert, bool less){
		if(value < limit && less || value > limit && !less){
			if(invert){
				value += 2 * (limit - value);
				return true;
			}
			value = limit;
			return false;
		}
		return false;
	}
	/// <summary>
	/// Reverses the x direction of a position change. For a random range it negates and swaps the
	/// ends, so start 1, final 3 becomes start -3, final -1 and the order is kept. A fixed change
	/// only negates start.
	/// </summary>
	void invertPositionChangeX(ref GenerationPosition pos){
		if(pos.randomized){
			float temp = - pos.start.x;
			pos.start.x = - pos.final.x;
			pos.final.x = temp;
		}
		else{
			pos.start.x = - pos.start.x;
		}
	}
	/// <summary>
	/// Same reversal as the position helpers, applied to an integer min/max range.
	/// </summary>
	void invertQuantityChange(ref ObjectQuantity quantity){
		if(quantity.randomized){
			int temp = - quantity.min;
			quantity.min = - quantity.max;
			quantity.max = temp;
		}
		else{
			quantity.min = - quantity.min;
		}
	}
	/// <summary>
	/// Same reversal, applied to a float interval range.
	/// </summary>
	void invertIntervalChange(ref GenerationInterval interval){
		if(interval.randomized){
			float temp = - interval.min;
			interval.min = - interval.max;
			interval.max = temp;
		}
		else{
			interval.min = - interval.min;
		}
	}
	void invertPositionChangeY(ref GenerationPosition pos){
		if(pos.randomized){
			float temp = - pos.start.y;
			pos.start.y = - pos.final.y;
			pos.final.y = temp;
		}
		else{
			pos.start.y = - pos.start.y;
		}
	}

	/// <summary>
	/// Adds each enabled modifier's sampled change to the matching value in Instance, applying both
	/// ends of the range when it is randomized. Limited values are then bounded per axis. When any
	/// bound mirrors a value, the modifier's own change is reversed in place, so later steps move
	/// the other way. Blocks run in a fixed order: position, offset, speed, interval, quantity.
	/// </summary>
	void modify(){
		if(Instance.Modifier.PositionModified){
			Vector3 change = Instance.Modifier.PModifier.PositionChange.get();
			Instance.Position.start += change;
			if(Instance.Position.randomized)Instance.Position.final += change;
			if(Instance.Modifier.PModifier.PositionLimited){
				// The non-short-circuit | makes all four bound checks run, so every end is clamped
				// or mirrored even after an earlier check returned true. The && inside each group
				// skips the final end when the range is not randomized.
				if(getLimitedValue(ref Instance.Position.start.x, Instance.Modifier.PModifier.XPositionLimits.x, Instance.Modifier.PModifier.InvertOnLimitReach, true) |
					getLimitedValue(ref Instance.Position.start.x, Instance.Modifier.PModifier.XPositionLimits.y, Instance.Modifier.PModifier.InvertOnLimitReach, false) |
					(Instance.Position.randomized && getLimitedValue(ref Instance.Position.final.x, Instance.Modifier.PModifier.XPositionLimits.x, Instance.Modifier.PModifier.InvertOnLimitReach, true)) |
					(Instance.Position.randomized && getLimitedValue(ref Instance.Position.final.x, Instance.Modifier.PModifier.XPositionLimits.y, Instance.Modifier.PModifier.InvertOnLimitReach, false))){
					invertPositionChangeX(ref Instance.Modifier.PModifier.PositionChange);
				}
				if(getLimitedValue(ref Instance.Position.start.y, Instance.Modifier.PModifier.YPositionLimits.x, Instance.Modifier.PModifier.InvertOnLimitReach, true) |
					getLimitedValue(ref Instance.Position.start.y, Instance.Modifier.PModifier.YPositionLimits.y, Instance.Modifier.PModifier.InvertOnLimitReach, false) |
					(Instance.Position.randomized && getLimitedValue(ref Instance.Position.final.y, Instance.Modifier.PModifier.YPositionLimits.x, Instance.Modifier.PModifier.InvertOnLimitReach, true)) |
					(Instance.Position.randomized && getLimitedValue(ref Instance.Position.final.y, Instance.Modifier.PModifier.YPositionLimits.y, Instance.Modifier.PModifier.InvertOnLimitReach, false))){
					invertPositionChangeY(ref Instance.Modifier.PModifier.PositionChange);
				}
			}
		}
		if(Instance.Modifier.OffsetModified){
			Vector3 change = Instance.Modifier.OModifier.PositionChange.get();
			Instance.Offset.start += change;
			if(Instance.Offset.randomized)Instance.Offset.final += change;
			if(Instance.Modifier.OModifier.PositionLimited){
				if(getLimitedValue(ref Instance.Offset.start.x, Instance.Modifier.OModifier.XPositionLimits.x, Instance.Modifier.OModifier.InvertOnLimitReach, true) |
					getLimitedValue(ref Instance.Offset.start.x, Instance.Modifier.OModifier.XPositionLimits.y, Instance.Modifier.OModifier.InvertOnLimitReach, false) |
					(Instance.Offset.randomized && getLimitedValue(ref Instance.Offset.final.x, Instance.Modifier.OModifier.XPositionLimits.x, Instance.Modifier.OModifier.InvertOnLimitReach, true)) |
					(Instance.Offset.randomized && getLimitedValue(ref Instance.Offset.final.x, Instance.Modifier.OModifier.XPositionLimits.y, Instance.Modifier.OModifier.InvertOnLimitReach, false))){
					invertPositionChangeX(ref Instance.Modifier.OModifier.PositionChange);
				}
				if(getLimitedValue(ref Instance.Offset.start.y, Instance.Modifier.OModifier.YPositionLimits.x, Instance.Modifier.OModifier.InvertOnLimitReach, true) |
					getLimitedValue(ref Instance.Offset.start.y, Instance.Modifier.OModifier.YPositionLimits.y, Instance.Modifier.OModifier.InvertOnLimitReach, false) |
					(Instance.Offset.randomized && getLimitedValue(ref Instance.Offset.final.y, Instance.Modifier.OModifier.YPositionLimits.x, Instance.Modifier.OModifier.InvertOnLimitReach, true)) |
					(Instance.Offset.randomized && getLimitedValue(ref Instance.Offset.final.y, Instance.Modifier.OModifier.YPositionLimits.y, Instance.Modifier.OModifier.InvertOnLimitReach, false))){
					invertPositionChangeY(ref Instance.Modifier.OModifier.PositionChange);
				}
			}
		}
		// Speed reuses the position modifier type and treats the min and max velocity vectors like
		// positions.
		if(Instance.Modifier.SpeedModified){
			Vector3 change = Instance.Modifier.SModifier.PositionChange.get();
			Instance.Speed.min += change;
			if(Instance.Speed.randomized)Instance.Speed.max += change;
			if(Instance.Modifier.SModifier.PositionLimited){
				if(getLimitedValue(ref Instance.Speed.min.x, Instance.Modifier.SModifier.XPositionLimits.x, Instance.Modifier.SModifier.InvertOnLimitReach, true) |
					getLimitedValue(ref Instance.Speed.min.x, Instance.Modifier.SModifier.XPositionLimits.y, Instance.Modifier.SModifier.InvertOnLimitReach, false) |
					(Instance.Speed.randomized && getLimitedValue(ref Instance.Speed.max.x, Instance.Modifier.SModifier.XPositionLimits.x, Instance.Modifier.SModifier.InvertOnLimitReach, true)) |
					(Instance.Speed.randomized && getLimitedValue(ref Instance.Speed.max.x, Instance.Modifier.SModifier.XPositionLimits.y, Instance.Modifier.SModifier.InvertOnLimitReach, false))){
					invertPositionChangeX(ref Instance.Modifier.SModifier.PositionChange);
				}
				if(getLimitedValue(ref Instance.Speed.min.y, Instance.Modifier.SModifier.YPositionLimits.x, Instance.Modifier.SModifier.InvertOnLimitReach, true) |
					getLimitedValue(ref Instance.Speed.min.y, Instance.Modifier.SModifier.YPositionLimits.y, Instance.Modifier.SModifier.InvertOnLimitReach, false) |
					(Instance.Speed.randomized && getLimitedValue(ref Instance.Speed.max.y, Instance.Modifier.SModifier.YPositionLimits.x, Instance.Modifier.SModifier.InvertOnLimitReach, true)) |
					(Instance.Speed.randomized && getLimitedValue(ref Instance.Speed.max.y, Instance.Modifier.SModifier.YPositionLimits.y, Instance.Modifier.SModifier.InvertOnLimitReach, false))){
					invertPositionChangeY(ref Instance.Modifier.SModifier.PositionChange);
				}
			}
		}
		// Shifts the spawn interval; its limits come from the x and y of IntervalLimits, used as
		// lower and upper bounds.
		if(Instance.Modifier.IntervalModified){
			float change = Instance.Modifier.IModifier.IntervalChange.get();
			Instance.Step.min += change;
			if(Instance.Step.randomized)Instance.Step.max += change;
			if(Instance.Modifier.IModifier.IntervalLimited){
				if(getLimitedValue(ref Instance.Step.min, Instance.Modifier.IModifier.IntervalLimits.x, Instance.Modifier.IModifier.InvertOnLimitReach, true) |
					getLimitedValue(ref Instance.Step.min, Instance.Modifier.IModifier.IntervalLimits.y, Instance.Modifier.IModifier.InvertOnLimitReach, false) |
					(Instance.Step.randomized && getLimitedValue(ref Instance.Step.max, Instance.Modifier.IModifier.IntervalLimits.x, Instance.Modifier.IModifier.InvertOnLimitReach, true)) |
					(Instance.Step.randomized && getLimitedValue(ref Instance.Step.max, Instance.Modifier.IModifier.IntervalLimits.y, Instance.Modifier.IModifier.InvertOnLimitReach, false))){
					invertIntervalChange(ref Instance.Modifier.IModifier.IntervalChange);
				}
			}
		}
		if(Instance.Modifier.QuantityModified){
			int change = Instance.Modifier.QModifier.QuantityChange.Get();
			Instance.Quantity.min += change;
			if(Instance.Quantity.randomized)Instance.Quantity.max += change;
			if(Instance.Modifier.QModifier.QuantityLimited){
				// Quantity limits are float vector components truncated to int, so a limit of 2.7
				// acts as 2.
				if(getLimitedValue(ref Instance.Quantity.min, (int)Instance.Modifier.QModifier.QuantityLimits.x, Instance.Modifier.QModifier.InvertOnLimitReach, true) |
					getLimitedValue(ref Instance.Quantity.min, (int)Instance.Modifier.QModifier.QuantityLimits.y, Instance.Modifier.QModifier.InvertOnLimitReach, false) |
					(Instance.Quantity.randomized && getLimitedValue(ref Instance.Quantity.max, (int)Instance.Modifier.QModifier.QuantityLimits.x, Instance.Modifier.QModifier.InvertOnLimitReach, true)) |
					(Instance.Quantity.randomized && getLimitedValue(ref Instance.Quantity.max, (int)Instance.Modifier.QModifier.QuantityLimits.y, Instance.Modifier.QModifier.InvertOnLimitReach, false))){
					invertQuantityChange(ref Instance.Modifier.QModifier.QuantityChange);
				}
			}
		}
	}

	/// <summary>
	/// Runs every spawned object's movement first, then advances the spawn timers. Pooled objects
	/// are taken from this object's Pool, not from Instance.
	/// </summary>
	public override void OnUpdate(){
		for(int i = 0; i < Pool.Pooled.Length; i++){
			// Pooled entries that are not PatternSpawnerObject are skipped.
			PatternSpawnerObject spawnedObject = Pool.Pooled[i] as PatternSpawnerObject;
			if(spawnedObject != null){
				spawnedObject.OnSpawnerUpdate();
			}
		}
		
		// On the first call the delay timer is only armed, so stepping starts on the next call.
		if(!Instance.delayInited){
			Instance.Delay.set();
			Instance.delayInited = true;
		}
		else if(Instance.delay){
			Instance.Delay.step();
			if(Instance.Delay.isReady()){
				// The first spawn ends the delay phase and arms Step for the spawns that follow.
				spawn();
				Instance.Step.set();
				Instance.delay = false;
			}
		}
		else{
			Instance.Step.step();
			if(Instance.Step.isReady()){
				spawn();
				Instance.Step.set();
			}
		}
	}
}
