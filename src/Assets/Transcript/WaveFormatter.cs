/*
 * Turns an AudioClip into an in-memory FLAC stream. The clip's interleaved float samples become a
 * [sample, channel] grid of integers in the 16-bit range, which FlakeWriter encodes into a
 * MemoryStream that is rewound for the caller.
 */
using System;
using System.IO;
using CUETools.Codecs.FLAKE;
using UnityEngine;

namespace Assets.Transcript
{
    class WaveFormatter
    {
        /// <summary>
        /// Encodes the clip as 16-bit FLAC at the clip's rate; the stream is rewound.
        /// </summary>
        public static Stream GetAsFlac(AudioClip clip)
        {
            float[] data = new float[clip.samples * clip.channels];
            clip.GetData(data, 0);
            int[,] samples = new int[clip.samples, clip.channels];
            for (int i = 0; i < data.Length; i++)
            {
                // Index i goes to frame i / channels and channel i % channels, so stereo index 5
                // lands at [2, 1]; 0.5 becomes 16383, and values beyond ±1 are clamped first.
                samples[i / clip.channels, i % clip.channels] = (int)(Math.Clamp(data[i], -1f, 1f) * short.MaxValue);
            }
            AudioPCMConfig pcm = new AudioPCMConfig(16, clip.channels, clip.frequency);
            MemoryStream stream = new MemoryStream();
            FlakeWriter writer = new FlakeWriter(stream, pcm);
            writer.Write(new AudioBuffer(samples));
            writer.Close();
            stream.Seek(0, SeekOrigin.Begin);
            return stream;
        }
    }
}
