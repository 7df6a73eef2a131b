/*
 * Applies four kinds of engine failure (damage, oil leak, fire and piston failure) to an
 * aircraft's engines and replays them. Each kind is active on at most one engine, held as an
 * engine index or -1. Setting a kind plays or stops that engine's particles, adjusts its throttle
 * scale through AddDamageMultiplier and notifies the instruments. On a live player flight it also
 * appends a snapshot of all four indices to replayData. For playback, SetReplayTime seeks to a
 * time and UpdateReplayTime applies later snapshots as the replay clock passes them.
 */
using UnityEngine;
using System.Collections.Generic;

public class TGEngineDamageManager {
	TGAircraft aircraft;
	
	/// <summary>
	/// Subtracted from an engine's throttle scale of 1 when a failure starts and added back when it
	/// ends. At 0, Damage shows its effect without cutting throttle.
	/// </summary>
	const float engineDamageMultiplier = 0f;
	const float engineFireMultiplier = 0.25f;
	const float engineOilLeakMultiplier = 0.5f;
	const float enginePistonFailureMultiplier = 0.75f;
	
	/// <summary>
	/// Kept in time order. eventData holds the damaged, oil leak, fire and piston indices in that
	/// order, with -1 meaning none. The constructor seeds an all-clear entry at time 0.
	/// </summary>
	List<TGReplayData> replayData;
	/// <summary>
	/// The snapshot UpdateReplayTime will apply next, or -1 when none remain.
	/// </summary>
	int nextReplayIndex;
	
	int engineOnFire = -1;
	int engineDamaged = -1;
	int engineOilLeaking = -1;
	int enginePistonFailing = -1;
	
	public enum EngineDamageTypes {
		None, Fire, Damage, OilLeak, PistonFailure
	}
	
	public TGEngineDamageManager (TGAircraft aircraft){
		this.aircraft = aircraft;
		
		replayData = new List<TGReplayData>(){
			new TGReplayData(){
				time = 0f,
				eventData = new int[]{-1, -1, -1, -1}
			}
		};
	}
	
	/// <summary>
	/// Toggle: if no engine is burning, a random engine catches fire (the integer Range excludes
	/// its upper bound, so any index can come up). Otherwise the burning engine is put out.
	/// </summary>
	public void SwitchEngineFire (){
		//not engine
		if (engineOnFire == -1){
			SetEngineFire(UnityEngine.Random.Range(0, aircraft.aircraftEngines.Length), true);
		} else {
			SetEngineFire(engineOnFire, false);
		}
	}
	
	/// <summary>
	/// Enabling the engine already on fire returns early, so the penalty is never applied twice.
	/// Enabling a different engine first clears the current one, which records its own snapshot, so
	/// a move adds two entries.
	/// </summary>
	public void SetEngineFire (int index, bool enable, bool clearParticles = false){
		if (enable && index == engineOnFire)
			return;
			
		if (enable && engineOnFire != -1){
			SetEngineFire (engineOnFire, false);
		}
			
		// Out-of-range indices are clamped, e.g. 7 with four engines becomes 3. The field is reset
		// to -1 after a disable.
		engineOnFire = Mathf.Clamp(index, 0, aircraft.aircraftEngines.Length - 1);
		
		if (enable){
			aircraft.aircraftEngines[engineOnFire].engineFire.Play(aircraft.aircraftEngines[engineOnFire].myTransform.position);
			aircraft.aircraftEngines[engineOnFire].AddDamageMultiplier(-engineFireMultiplier);
			aircraft.instrumentsManager.EngineDamageChanged(EngineDamageTypes.Fire, engineOnFire, true);
		} else {
			// Clearing removes particles already emitted, which replay seeking uses. Otherwise the
			// existing smoke fades out.
			if (clearParticles){
				aircraft.aircraftEngines[engineOnFire].engineFire.Stop(ParticleSystemStopBehavior.StopEmittingAndClear);
			} else {
				aircraft.aircraftEngines[engineOnFire].engineFire.Stop(ParticleSystemStopBehavior.StopEmitting);
			}
			aircraft.aircraftEngines[engineOnFire].AddDamageMultiplier(engineFireMultiplier);
			aircraft.instrumentsManager.EngineDamageChanged(EngineDamageTypes.Fire, engineOnFire, false);
		
			engineOnFire = -1;
		}
		
		// Replay aircraft record nothing, so applying snapshots never grows the list.
		if (aircraft.isPlayer && !aircraft.isReplay){
			replayData.Add(new TGReplayData(){
				time = aircraft.flightUpdateTime,
				eventData = new int[]{engineDamaged, engineOilLeaking, engineOnFire, enginePistonFailing}
			});
		}
	}
	
	/// <summary>
	/// Same toggle as SwitchEngineFire, for the damage effect.
	/// </summary>
	public void SwitchEngineDamage (){
		//not engine
		if (engineDamaged == -1){
			SetEngineDamage(UnityEngine.Random.Range(0, aircraft.aircraftEngines.Length), true);
		} else {
			SetEngineDamage(engineDamaged, false);
		}
	}
	
	/// <summary>
	/// Same rules as SetEngineFire, with a throttle penalty of 0.
	/// </summary>
	public void SetEngineDamage (int index, bool enable, bool clearParticles = false){
		if (enable && index == engineDamaged)
			return;
			
		if (enable && engineDamaged != -1){
			SetEngineDamage (engineDamaged, false);
		}
		
		engineDamaged = Mathf.Clamp(index, 0, aircraft.aircraftEngines.Length - 1);
		
		if (enable){
			aircraft.aircraftEngines[engineDamaged].engineDamage.Play(aircraft.aircraftEngines[engineDamaged].myTransform.position);
			aircraft.aircraftEngines[engineDamaged].AddDamageMultiplier(-engineDamageMultiplier);
			aircraft.instrumentsManager.EngineDamageChanged(EngineDamageTypes.Damage, engineDamaged, true);
		} else {
			if (clearParticles){
				aircraft.aircraftEngines[engineDamaged].engineDamage.Stop(ParticleSystemStopBehavior.StopEmittingAndClear);
			} else {
				aircraft.aircraftEngines[engineDamaged].engineDamage.Stop(ParticleSystemStopBehavior.StopEmitting);
			}
			aircraft.aircraftEngines[engineDamaged].AddDamageMultiplier(engineDamageMultiplier);
			aircraft.instrumentsManager.EngineDamageChanged(EngineDamageTypes.Damage, engineDamaged, false);
			
			engineDamaged = -1;
		}
		
		if (aircraft.isPlayer && !aircraft.isReplay){
			replayData.Add(new TGReplayData(){
				time = aircraft.flightUpdateTime,
				eventData = new int[]{engineDamaged, engineOilLeaking, engineOnFire, enginePistonFailing}
			});
		}
	}
	
	public void SwitchEngineOilLeak (){
		//not engine
		if (engineOilLeaking == -1){
			SetEngineOilLeak(UnityEngine.Random.Range(0, aircraft.aircraftEngines.Length), true);
		} else {
			SetEngineOilLeak(engineOilLeaking, false);
		}
	}
	
	/// <summary>
	/// Same rules as SetEngineFire, with a 0.5 penalty.
	/// </summary>
	public void SetEngineOilLeak (int index, bool enable, bool clearParticles = false){
		if (enable && index == engineOilLeaking)
			return;
			
		if (enable && engineOilLeaking != -1){
			SetEngineOilLeak (engineOilLeaking, false);
		}
			
		engineOilLeaking = Mathf.Clamp(index, 0, aircraft.aircraftEngines.Length - 1);
		
		if (enable){
			aircraft.aircraftEngines[engineOilLeaking].engineOilLeak.Play(aircraft.aircraftEngines[engineOilLeaking].myTransform.position);
			aircraft.aircraftEngines[engineOilLeaking].AddDamageMultiplier(-engineOilLeakMultiplier);
			aircraft.instrumentsManager.EngineDamageChanged(EngineDamageTypes.OilLeak, engineOilLeaking, true);
		} else {
			if (clearParticles){
				aircraft.aircraftEngines[engineOilLeaking].engineOilLeak.Stop(ParticleSystemStopBehavior.StopEmittingAndClear);
			} else {
				aircraft.aircraftEngines[engineOilLeaking].engineOilLeak.Stop(ParticleSystemStopBehavior.StopEmitting);
			}
			aircraft.aircraftEngines[engineOilLeaking].AddDamageMultiplier(engineOilLeakMultiplier);
			aircraft.instrumentsManager.EngineDamageChanged(EngineDamageTypes.OilLeak, engineOilLeaking, false);
			
			engineOilLeaking = -1;
		}
		
		if (aircraft.isPlayer && !aircraft.isReplay){
			replayData.Add(new TGReplayData(){
				time = aircraft.flightUpdateTime,
				eventData = new int[]{engineDamaged, engineOilLeaking, engineOnFire, enginePistonFailing}
			});
		}
	}
	
	public void SwitchPistonFailure (){
		//not engine
		if (enginePistonFailing == -1){
			SetEnginePistonFailure(UnityEngine.Random.Range(0, aircraft.aircraftEngines.Length), true);
		} else {
			SetEnginePistonFailure(enginePistonFailing, false);
		}
	}
	
	/// <summary>
	/// Same rules as SetEngineFire, with a 0.75 penalty, the largest of the four.
	/// </summary>
	public void SetEnginePistonFailure (int index, bool enable, bool clearParticles = false){
		if (enable && index == enginePistonFailing)
			return;
			
		if (enable && enginePistonFailing != -1){
			SetEnginePistonFailure (enginePistonFailing, false);
		}
			
		enginePistonFailing = Mathf.Clamp(index, 0, aircraft.aircraftEngines.Length - 1);
		
		if (enable){
			aircraft.aircraftEngines[enginePistonFailing].pistonFailure.Play(aircraft.aircraftEngines[enginePistonFailing].myTransform.position);
			aircraft.aircraftEngines[enginePistonFailing].AddDamageMultiplier(-enginePistonFailureMultiplier);
			aircraft.instrumentsManager.EngineDamageChanged(EngineDamageTypes.PistonFailure, enginePistonFailing, true);
		} else {
			if (clearParticles){
				aircraft.aircraftEngines[enginePistonFailing].pistonFailure.Stop(ParticleSystemStopBehavior.StopEmittingAndClear);
			} else {
				aircraft.aircraftEngines[enginePistonFailing].pistonFailure.Stop(ParticleSystemStopBehavior.StopEmitting);
			}
			aircraft.aircraftEngines[enginePistonFailing].AddDamageMultiplier(enginePistonFailureMultiplier);
			aircraft.instrumentsManager.EngineDamageChanged(EngineDamageTypes.PistonFailure, enginePistonFailing, false);
			
			enginePistonFailing = -1;
		}
		
		if (aircraft.isPlayer && !aircraft.isReplay){
			replayData.Add(new TGReplayData(){
				time = aircraft.flightUpdateTime,
				eventData = new int[]{engineDamaged, engineOilLeaking, engineOnFire, enginePistonFailing}
			});
		}
	}
	
	/// <summary>
	/// Applies the snapshot at the index that FindPreviousEvent returns, clearing particles so a
	/// jump leaves no leftover effects. It then queues the entry that follows.
	/// </summary>
	public void SetReplayTime (){
		int roughIndex = TGReplayData.FindPreviousEvent(replayData, aircraft.replayTime);
		if (replayData.Count > (roughIndex + 1)){
			nextReplayIndex = roughIndex + 1;
		} else {
			nextReplayIndex = -1;
		}
		AnalyzeEventDataAndApply(roughIndex, true);
	}
	
	/// <summary>
	/// Brings each kind to the snapshot's state. -1 clears any active failure; an index enables it
	/// there, moving it off another engine first. Throttle scales change only for a player aircraft
	/// with isReplay false.
	/// </summary>
	void AnalyzeEventDataAndApply(int index, bool clear){
		if (replayData[index].eventData[0] == -1){
			if (engineDamaged != -1){
				SetEngineDamage(engineDamaged, false, clear);
			}
		} else {
			SetEngineDamage(replayData[index].eventData[0], true);
		}
		
		if (replayData[index].eventData[1] == -1){
			if (engineOilLeaking != -1){
				SetEngineOilLeak(engineOilLeaking, false, clear);
			}
		} else {
			SetEngineOilLeak(replayData[index].eventData[1], true);
		}
		
		if (replayData[index].eventData[2] == -1){
			if (engineOnFire != -1){
				SetEngineFire(engineOnFire, false, clear);
			}
		} else {
			SetEngineFire(replayData[index].eventData[2], true);
		}
		
		if (replayData[index].eventData[3] == -1){
			if (enginePistonFailing != -1){
				SetEnginePistonFailure(enginePistonFailing, false, clear);
			}
		} else {
			SetEnginePistonFailure(replayData[index].eventData[3], true);
		}
	}
	
	/// <summary>
	/// Applies at most one snapshot per call, once its time is before replayTime. With the next
	/// entry at 10 s and replayTime at 10.5, it is applied and the index advances, so several
	/// overdue entries take several calls.
	/// </summary>
	public void UpdateReplayTime (){
		if (nextReplayIndex != -1){
			if (replayData[nextReplayIndex].time < aircraft.replayTime){
				AnalyzeEventDataAndApply(nextReplayIndex, false);
				if (replayData.Count > (nextReplayIndex + 1)){
					nextReplayIndex++;
				} else {
					nextReplayIndex = -1;
				}
			}
		}
	}
}
