/*
 * Runs a local speech server script as a python3 process for each test and points SpeechToText at
 * it. The tests check the flac encoding, the spoken-question flow, a late reply and transcript
 * failures. The constructor picks a free port, starts the server and waits until it accepts
 * connections. Dispose kills the server if it is still running, then deletes the temp folder. The
 * command-line tools flac and flite are used to verify and to produce audio.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Assets.Transcript;
using UnityEngine;
using Xunit;

/// <summary>
/// Runs the speech service's replacement on this machine, at a free port.
/// </summary>
public class SpeechTests : AppTest
{
    private readonly Process server;
    private readonly string folder = Directory.CreateTempSubdirectory("jade-speech").FullName;

    public SpeechTests()
    {
        // Binding to port 0 makes the system pick a free port, which is read and then released for
        // the server to use.
        TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
        probe.Start();
        int port = ((IPEndPoint)probe.LocalEndpoint).Port;
        probe.Stop();
        string root = AppContext.BaseDirectory;
        // Walks up from the build folder until it reaches the one holding stubs/speech_server.py.
        while (!File.Exists(Path.Combine(root, "stubs", "speech_server.py")))
        {
            root = Path.GetDirectoryName(root);
        }
        server = Process.Start("python3", Path.Combine(root, "stubs", "speech_server.py") + " " + port);
        SpeechToText.SPEECH_API_URL = "http://127.0.0.1:" + port + "/speech-api/v2/recognize";
        using (TcpClient client = new TcpClient())
        {
            // Up to 50 tries, 100 ms apart (about five seconds), wait for the server to accept a
            // connection. The loop ends without error if it never does.
            for (int tries = 0; !client.Connected && tries < 50; tries++)
            {
                try { client.Connect(IPAddress.Loopback, port); } catch (SocketException) { Thread.Sleep(100); }
            }
        }
    }

    private static void Run(string program, string arguments)
    {
        using (Process process = Process.Start(program, arguments))
        {
            process.WaitForExit();
            Assert.Equal(0, process.ExitCode);
        }
    }

    private static float[] Tone(int count)
    {
        // A half-amplitude sine keeps every sample within -0.5 to 0.5, well inside the 16-bit
        // range once scaled.
        return Enumerable.Range(0, count).Select(i => (float)(0.5 * Math.Sin(i * 0.05))).ToArray();
    }

    [Fact]
    public void FlacHoldsTheClipsSixteenBitSamples()
    {
        AudioClip clip = AudioClip.Create("tone", 8000, 1, 16000, false);
        clip.SetData(Tone(8000), 0);
        string flac = Path.Combine(folder, "tone.flac");
        string raw = Path.Combine(folder, "tone.raw");
        using (FileStream file = File.Create(flac))
        {
            WaveFormatter.GetAsFlac(clip).CopyTo(file);
        }
        Run("flac", "--silent --test \"" + flac + "\"");
        // Decoding to raw little-endian signed samples lets the bytes be read back two at a time
        // as shorts.
        Run("flac", "--silent --decode --force-raw-format --endian=little --sign=signed -o \"" + raw + "\" \"" + flac + "\"");
        byte[] bytes = File.ReadAllBytes(raw);
        short[] decoded = Enumerable.Range(0, bytes.Length / 2).Select(i => BitConverter.ToInt16(bytes, i * 2)).ToArray();
        // Each float scaled by short.MaxValue and cast must equal the decoded sample. For example,
        // 0.5 becomes 16383.
        Assert.Equal(Tone(8000).Select(s => (short)(s * short.MaxValue)), decoded);
    }

    [Fact]
    public void SpokenQuestionIsRecognisedAndAnswered()
    {
        string question = Path.Combine(folder, "question.wav");
        Run("flite", "-voice rms -t \"what is iron overload\" -o \"" + question + "\"");
        // The generated question file is named through MICROPHONE_WAV for this test only; finally
        // clears the variable again.
        Environment.SetEnvironmentVariable("MICROPHONE_WAV", question);
        try
        {
            Start();
            Act("tap btnMic");
            Assert.Equal("Recording...", TextOf("RecordingStatus"));
            // After 5.5 s recording is over. Up to 300 further waits of 0.05 s give the reply
            // about 15 more seconds to arrive.
            Example.Wait(5.5);
            for (int frames = 0; frames < 300 && !Shown("Description"); frames++)
            {
                Example.Wait(0.05);
            }
            Assert.Equal("what is iron overload", TextOf("SpokenText"));
            Assert.Equal(Answer("Q1"), TextOf("Description"));
            Assert.Contains("Jade speaks audio/1", output.ToString());
        }
        finally
        {
            Environment.SetEnvironmentVariable("MICROPHONE_WAV", null);
        }
    }

    [Fact]
    public void NothingRecognisedInTimeEndsOnTheErrorViewAndTheLateResultIsDropped()
    {
        // In place of the server, a speech service that answers the first question six seconds
        // late.
        server.Kill();
        server.WaitForExit();
        HttpListener late = new HttpListener();
        // The listener takes the server's address and port, which the kill above freed.
        late.Prefixes.Add(SpeechToText.SPEECH_API_URL.Replace("speech-api/v2/recognize", string.Empty));
        late.Start();
        Task.Run(async () =>
        {
            HttpListenerContext call = await late.GetContextAsync();
            await Task.Delay(6000);
            byte[] reply = Encoding.UTF8.GetBytes("{\"result\":[{\"alternative\":[{\"transcript\":\"what is iron overload\",\"confidence\":0.9}],\"final\":true}]}\n");
            call.Response.OutputStream.Write(reply, 0, reply.Length);
            call.Response.Close();
        });
        try
        {
            Start();
            Act("tap btnMic");
            Example.Wait(5.5);
            // At 5.5 s recording is over and the request waits on the delayed reply. By 11 s the
            // app has given up and shows the error view.
            Assert.Equal("Translating...", TextOf("RecordingStatus"));
            Example.Wait(5.5);
            Assert.True(Shown("ErrorView"));
            Assert.False(Shown("RecordingView"));
            Example.Wait(5.5);
            // The listener serves only the first request, so this second recording is expected to
            // stay at Translating. By now the first, late reply has also arrived, and no answer
            // may be shown for it.
            Act("tap btnMic");
            Example.Wait(6);
            Assert.False(Shown("Description"));
            Assert.Equal("Translating...", TextOf("RecordingStatus"));
        }
        finally
        {
            late.Close();
        }
    }

    [Theory]
    [InlineData(true, 2)]
    [InlineData(false, 1)]
    public void TranscriptFailsWithoutAlternativesOrWithoutAServer(bool serverUp, int expected)
    {
        if (!serverUp)
        {
            server.Kill();
            server.WaitForExit();
        }
        SpeechToText speech = new SpeechToText();
        int failure = 0;
        // failure stays 0 unless the event fires, so the assertion also proves that it fired.
        speech.OnTranscriptFailed += (code, message) => failure = code;
        speech.PerformTranscription(WaveFormatter.GetAsFlac(AudioClip.Create("silence", 16000, 1, 16000, false)));
        Assert.Equal(expected, failure);
    }

    public override void Dispose()
    {
        // Some tests kill the server themselves, so Kill runs only while it is still running.
        if (!server.HasExited)
        {
            server.Kill();
        }
        Directory.Delete(folder, true);
        base.Dispose();
    }
}
