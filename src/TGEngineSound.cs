/*
 * Drives one engine sound source. StartCustom caches the main camera and turns a zero maximum
 * volume into 1. PlaySound starts a random clip or stops playback. UpdateCustom sets volume and
 * pitch from RPM curves, a direction cone and the cockpit view.
 */
using UnityEngine;

[System.Serializable]
public class TGEngineSound{
	public AudioSource audioSource;
	public AudioClip[] audioClips;
	public AnimationCurve volumeCurve, pitchCurve;
	public bool insideCockpitSound;
	public float insideConeAngle;
	public float outsideConeAngle;
	public Quaternion soundDirection;
	public float outsideConeVolume;
	public float maximumVolume;
	public Transform myTransform;
	Transform cameraTransform;
	
	bool hasCurve;
	
	public void StartCustom (){
		hasCurve = (volumeCurve != null && volumeCurve.length > 0);
		cameraTransform = Camera.main.transform;
		if (Mathf.Approximately(maximumVolume, 0f)){
			maximumVolume = 1f;
		}
	}
	
	public void UpdateCustom (float rpmRatio, float volume){
		if (audioSource.isPlaying){
			// A sound meant for the other view is muted. Without a volume curve, volume and pitch
			// are left unchanged.
			if (insideCockpitSound == TGAircraftSoundManager.isInsideCockpit){
				if (hasCurve){
					audioSource.volume = volumeCurve.Evaluate(rpmRatio) * FindVolumeByAngle() * volume;
					audioSource.pitch = pitchCurve.Evaluate(rpmRatio);
				}
			} else {
				audioSource.volume = 0f;
			}
		}
	}
	
	public void PlaySound (bool turnOn){
		if (turnOn){
			audioSource.clip = audioClips[Random.Range(0, audioClips.Length)];
			audioSource.Play();
		} else if (!turnOn){
			audioSource.Stop();
		}
	}
	
	/// <summary>
	/// Cones of 0 or 360 give full volume. Otherwise volume falls from the maximum to
	/// outsideConeVolume across the inner cone, then to 0 at the outer one. With an inner cone of
	/// 60, an outer of 120 and an angle of 90, it is half of outsideConeVolume.
	/// </summary>
	float FindVolumeByAngle (){
		if (insideConeAngle == outsideConeAngle){
			if (Mathf.Approximately(insideConeAngle, 360f) || Mathf.Approximately(insideConeAngle, 0f)){
				return maximumVolume;
			}
		}
		
		float angle = Vector3.Angle((cameraTransform.position - myTransform.position), myTransform.rotation * soundDirection * Vector3.forward);
		
		if (angle <= insideConeAngle){
			return Mathf.Lerp(maximumVolume, outsideConeVolume, (angle / insideConeAngle));
		} else if (angle >= outsideConeAngle){
			return 0f;
		} else {
			return Mathf.Lerp(outsideConeVolume, 0f, (angle - insideConeAngle) / (outsideConeAngle - insideConeAngle));
		}
	}
}
