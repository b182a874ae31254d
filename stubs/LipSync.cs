// Stand-in for the LipSync asset (RogoDigital.Lipsync), which animates Jade's face as she speaks:
// Play prints which clip Jade speaks.
using System;
using UnityEngine;
using UnityEngine.Events;

namespace RogoDigital.Lipsync
{
    public class LipSyncData : UnityEngine.Object
    {
    }

    public class LipSync : MonoBehaviour
    {
        public AudioSource audioSource;
        public bool playOnAwake;
        public UnityEvent onFinishedPlaying = new UnityEvent();

        /// <summary>
        /// The clips here are blank, so each finishes as soon as it starts.
        /// </summary>
        public void Play(LipSyncData data)
        {
            Console.WriteLine("Jade speaks " + (data == null ? "nothing (no clip)" : data.name));
            onFinishedPlaying.Invoke();
        }

        public void Stop(bool stopAudio)
        {
            Console.WriteLine("Jade stops speaking");
        }
    }
}
