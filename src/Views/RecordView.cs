/*
 * Drives the recording panel through two phases, recording and then translating, each with its own
 * start time that IsRecordingElapsed and IsTranslatingElapsed compare with a fixed period. Show
 * starts recording, plays the panel's audio source and sets the status text. TranslationStarted
 * switches phase with the same sound, and SetTranslationEnded closes it. Animate is called
 * repeatedly to step the wave sprite.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using Assets.Transcript;
namespace Views
{
    public class RecordView : View
    {
      
        private GameObject RecordingView;
        private float speed = 1.03f;
        private Text RecordingStatus;
        private DateTime RecordingTimeStarted;
        private DateTime TranslationTimeStarted;
        private AudioSource micState;
        Image RecordingWaveImage;
        /// <summary>
        /// Grows geometrically in Animate, and its truncated value selects sprites 1 to 37.
        /// </summary>
        float imageid = 1;
        public RecordView()
        {
            RecordingWaveImage = GameObject.Find("wave").GetComponent<Image>();
            RecordingView = GameObject.Find("RecordingView");
            micState = RecordingView.GetComponent<AudioSource>();
            RecordingStatus = GameObject.Find("RecordingStatus").GetComponent<Text>();
           
            IsRecording = false;
            IsTranslating = false;
            Hide();
        }

        public bool IsRecording { get; set; }
        public bool IsTranslating { get; set; }

    

        /// <summary>
        /// Only the recording flag is cleared here; IsTranslating stays as it is until
        /// SetTranslationEnded.
        /// </summary>
        public void Hide()
        {
            RecordingView.gameObject.SetActive(false);
            IsRecording = false;
        }

        public void Show()
        {
            RecordingView.gameObject.SetActive(true);
            RecordingTimeStarted = DateTime.Now;
            IsRecording = true;
            micState.Play();
            RecordingStatus.text = "Recording...";
        }

        public bool IsRecordingElapsed { get { return (DateTime.Now - RecordingTimeStarted).TotalSeconds > MicrophoneController.LISTEN_PERIOD; } }
        public bool IsTranslatingElapsed { get { return (DateTime.Now - TranslationTimeStarted).TotalSeconds > SpeechToText.TRANSLATION_PERIOD; } }

        public void SetSpokenText(string text)
        {
        }
        public void Animate()
        {
            RecordingWaveImage.sprite = Resources.Load<Sprite>("wave/mic_wave_"+ (int)imageid);
            // Multiplying by 1.03 keeps frame 1 for the first 24 calls and then advances faster as
            // the value grows; starting from 1, it passes 38 on the 124th call and wraps back to
            // 1.
            imageid = imageid * speed;
            if (imageid >= 38)
            {
                imageid = 1;
            }
            
        }
        public void TranslationStarted()
        {
            micState.Play();
            IsRecording = false;
            IsTranslating = true;
            TranslationTimeStarted = DateTime.Now;
            RecordingStatus.text = "Translating...";
        }
        public void SetTranslationEnded()
        {
            IsTranslating = false;
        }
    }
}
