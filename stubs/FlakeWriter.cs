// Replacement for the CUETools FLAKE encoder (CUETools.Codecs.FLAKE), which NuGet doesn't serve:
// only the members that WaveFormatter calls. The encoding itself is done by Debian's flac program.
using System;
using System.Diagnostics;
using System.IO;

namespace CUETools.Codecs.FLAKE
{
    public class AudioPCMConfig
    {
        public AudioPCMConfig(int bitsPerSample, int channelCount, int sampleRate)
        {
            BitsPerSample = bitsPerSample;
            ChannelCount = channelCount;
            SampleRate = sampleRate;
        }

        public int BitsPerSample { get; private set; }
        public int ChannelCount { get; private set; }
        public int SampleRate { get; private set; }
    }

    public class AudioBuffer
    {
        /// <summary>
        /// Samples[sample, channel].
        /// </summary>
        public AudioBuffer(int[,] samples)
        {
            Samples = samples;
        }

        public int[,] Samples { get; private set; }
    }

    public class FlakeWriter
    {
        private readonly Stream output;
        private readonly AudioPCMConfig pcm;
        private readonly MemoryStream raw = new MemoryStream();

        public FlakeWriter(Stream output, AudioPCMConfig pcm)
        {
            this.output = output;
            this.pcm = pcm;
        }

        public void Write(AudioBuffer buffer)
        {
            // The stub only buffers the samples as little-endian 16-bit PCM. The CUETools library
            // does the encoding in managed code; here it happens in Close, through the external
            // flac program.
            BinaryWriter writer = new BinaryWriter(raw);
            for (int i = 0; i < buffer.Samples.GetLength(0); i++)
            {
                for (int c = 0; c < pcm.ChannelCount; c++)
                {
                    writer.Write((short)buffer.Samples[i, c]);
                }
            }
        }

        /// <summary>
        /// Encodes what was written and appends the FLAC stream to the output.
        /// </summary>
        public void Close()
        {
            string flacFile = Path.GetTempFileName();
            ProcessStartInfo start = new ProcessStartInfo("flac", "--silent --force --force-raw-format --endian=little --sign=signed"
                + " --channels=" + pcm.ChannelCount + " --bps=" + pcm.BitsPerSample + " --sample-rate=" + pcm.SampleRate + " -o \"" + flacFile + "\" -");
            start.RedirectStandardInput = true;
            using (Process flac = Process.Start(start))
            {
                raw.WriteTo(flac.StandardInput.BaseStream);
                flac.StandardInput.Close();
                flac.WaitForExit();
                if (flac.ExitCode != 0)
                {
                    throw new IOException("flac failed with exit code " + flac.ExitCode);
                }
            }
            byte[] encoded = File.ReadAllBytes(flacFile);
            File.Delete(flacFile);
            output.Write(encoded, 0, encoded.Length);
        }
    }
}
