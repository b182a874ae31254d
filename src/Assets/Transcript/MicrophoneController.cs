/*
 * Wraps Unity's default microphone: recording goes into the AudioSource's clip, and stopping hands
 * that clip to a SpeechToText instance, whose events, reachable through Translator, deliver the
 * result. StartRecording must come before StopRecording, because stopping transcribes the clip
 * that starting assigned.
 */
using Assets.Transcript;
using UnityEngine;

namespace Assets.Transcript
{
    class MicrophoneController
    {
        public static readonly int LISTEN_PERIOD = 5;

        public SpeechToText Translator { get { return speechToText; } }

        private AudioSource audioSource;
        private SpeechToText speechToText;
        private bool isMicrophoneAvailable;
        int minFreq;
        int maxFreq;

        public MicrophoneController(AudioSource source)
        {
            speechToText = new SpeechToText();
            audioSource = source;
            if (Microphone.devices.Length <= 0)
            {
                isMicrophoneAvailable = false;
                Debug.LogWarning("Microphone not connected!");
            }
            else
            {
                isMicrophoneAvailable = true;
                // The null device name selects the default microphone. After this branch maxFreq
                // is 16000 whatever the device reports, matching the rate the transcription
                // request declares.
                Microphone.GetDeviceCaps(null, out minFreq, out maxFreq);
                if(minFreq == 0 && maxFreq == 0)
                {
                    maxFreq = 16000;
                }
                maxFreq = 16000;
            }
        }

        public void StartRecording()
        {
            // Looping is on, so the clip is a LISTEN_PERIOD-second ring buffer that overwrites
            // itself while recording continues.
            audioSource.clip = Microphone.Start(null, true, LISTEN_PERIOD, maxFreq);
        }

        public void StopRecording()
        {
            Microphone.End(null);
            speechToText.GetTranscript(audioSource.clip);
        }

        public bool IsRecording
        {
            get
            {
                return Microphone.IsRecording(null);
            }
        }
    }
    
}
