// Stand-in for the studio SDK's gameplay recorder (TGTools.RecordGameplay, a screen-recording service): nothing is
// captured here; it records that recording was started (with the audio source to record) and stopped.
using UnityEngine;

public class TGRecordGameplay : MonoBehaviour
{
    public bool isRecording;
    public AudioSource recordedAudio;
    public int recordingsStarted;
    public int recordingsStopped;

    public void StartRecording(AudioSource audioSource)
    {
        isRecording = true;
        recordedAudio = audioSource;
        recordingsStarted++;
    }

    public void StopRecording()
    {
        if (isRecording)
            recordingsStopped++;
        isRecording = false;
    }
}
