/*
 * Turns an AudioClip into text through a speech recognition web service. GetTranscript encodes the
 * clip as a FLAC stream and starts a new thread on PerformTranscription. That method posts the
 * bytes, parses each reply line into the serializable Alternate, Result and GoogleResult shapes,
 * and flattens them into Transcript objects. Callers learn the outcome only through the
 * OnTranscriptComplete and OnTranscriptFailed events, which are raised on that worker thread
 * rather than on Unity's main thread.
 */
using UnityEngine;
using System;
using System.IO;
using System.Net;
using System.Threading;
using System.Collections.Generic;
using Assets.Transcript;

[Serializable]
public class Alternate
{
    public string transcript = string.Empty;
    public double confidence;
}
[Serializable]
public class Result
{
    /// <summary>
    /// JsonUtility matches fields to JSON keys by name, so renaming alternative, final or result
    /// stops those values from being read.
    /// </summary>
    public List<Alternate> alternative = new List<Alternate>();
    public bool final;
}
[Serializable]
public class GoogleResult
{
    public List<Result> result = new List<Result>();
}

/// <summary>
/// This is the flattened form handed to OnTranscriptComplete: one entry per alternative, across all
/// results and lines, in response order.
/// </summary>
public class Transcript
{
    public string transcript;
    public double confidence;

}

public class SpeechToText
{
    public static readonly int TRANSLATION_PERIOD = 5;
    public static readonly string ACCESS_GOOGLE_SPEECH_KEY = "YOUR_GOOGLE_SPEECH_API_KEY";
    /// <summary>
    /// The speech service's address; a host may point it elsewhere.
    /// </summary>
    public static string SPEECH_API_URL = "https://www.google.com/speech-api/v2/recognize";

    public delegate void TranscriptSuccess(List<Transcript> transcripts);
    /// <summary>
    /// errorCode is 1 when an exception was thrown, with the exception's message, and 2 when the
    /// reply parsed to no alternatives.
    /// </summary>
    public delegate void Error(int errorCode, string message);

    public event TranscriptSuccess OnTranscriptComplete;
    public event Error OnTranscriptFailed;
    
    public SpeechToText()
    {
    }

    public void GetTranscript(AudioClip source)
    {
        Stream flacStream = WaveFormatter.GetAsFlac(source);
        // GetResponse blocks until the service answers. Running it on a separate thread keeps that
        // wait off the caller's thread.
        Thread transcriptionThread = new Thread(PerformTranscription);
        transcriptionThread.Start(flacStream);
    }
    public void PerformTranscription(object audio)
    {
        try
        { 
            Stream audioStream = (Stream)audio;
            // Rewinding makes the read start at the first byte, wherever the stream's position was
            // left.
            audioStream.Seek(0, SeekOrigin.Begin);
            byte[] byteArray = new byte[audioStream.Length];
            audioStream.Read(byteArray, 0, (int)audioStream.Length);

            // ServicePointManager's callback is process-wide, so every later HTTPS request in the
            // process also goes through RemoteCertificateValidationCallback.
            ServicePointManager.ServerCertificateValidationCallback = RemoteCertificateValidationCallback;

            // The key travels in the query string, and lang selects US English recognition.
            HttpWebRequest request = (HttpWebRequest)WebRequest.Create(
                SPEECH_API_URL + "?output=json&lang=en-us&key=" + ACCESS_GOOGLE_SPEECH_KEY);
            request.Credentials = CredentialCache.DefaultCredentials;
            request.ProtocolVersion = HttpVersion.Version11;
            request.Method = "POST";
            // The declared 16000 Hz matches the rate MicrophoneController records at.
            request.ContentType = "audio/x-flac; rate=16000";
            request.ContentLength = audioStream.Length;

            Stream stream = request.GetRequestStream();
            stream.Write(byteArray, 0, byteArray.Length); //write bytearry to httprequest
            stream.Close();
            request.ServicePoint.Expect100Continue = false;
            HttpWebResponse response = (HttpWebResponse)request.GetResponse();
            //get response stream 
            StreamReader responseStream = new StreamReader(response.GetResponseStream());
            string rawResponse = responseStream.ReadToEnd();
            responseStream.Close();
            response.Close();
            // The reply is treated as one JSON object per line, each parsed on its own. Blank
            // lines, such as the one after a trailing newline, are skipped.
            string[] lines = rawResponse.Split('\n');

            List<Transcript> transcriptions = new List<Transcript>();

            foreach (string line in lines)
            {
                if (String.IsNullOrEmpty(line))
                    continue;
                Debug.Log(line);
                GoogleResult result = JsonUtility.FromJson<GoogleResult>(line);
                // For example, two lines whose results hold two and one alternatives yield three
                // Transcript entries.
                foreach (Result t in result.result)
                {
                    foreach (Alternate a in t.alternative)
                    {
                        Transcript transcript = new Transcript();
                        transcript.transcript = a.transcript;
                        transcript.confidence = a.confidence;
                        transcriptions.Add(transcript);
                    }
                }

            }
            // When nothing was parsed, control skips both the success event and the return, leaves
            // the try, and reports error code 2.
            if (transcriptions.Count > 0)
            {
                OnTranscriptComplete(transcriptions);
            }
            if (audioStream != null)
                audioStream.Close();  
            if (transcriptions.Count > 0)
                return;
        }
        catch (Exception e)
        {
            (audio as Stream)?.Close();
            // Any exception, from the network, the stream or parsing, ends here as error code 1.
            OnTranscriptFailed(1, e.Message);
            return;
        }
        OnTranscriptFailed(2, "Failed get response from server.");
    }

    /// <summary>
    /// A certificate with no policy errors is accepted. A missing certificate is rejected without
    /// checking the name or the chain, and a name mismatch also rejects. Chain errors reject only
    /// for statuses other than RevocationStatusUnknown and OfflineRevocation, so an unreachable
    /// revocation check alone still passes. On rejection the reasons are logged as a warning, and
    /// the pending request then throws, which PerformTranscription reports as code 1.
    /// </summary>
    private static bool RemoteCertificateValidationCallback(object sender, System.Security.Cryptography.X509Certificates.X509Certificate certificate, System.Security.Cryptography.X509Certificates.X509Chain chain, System.Net.Security.SslPolicyErrors sslPolicyErrors){
    if (sslPolicyErrors == System.Net.Security.SslPolicyErrors.None){
       return true;
    }
    // Set default validity to true
    bool isOk = true;

    string errorMessage = "The server could not be validated for the following reason(s):\r\n";


    if ((sslPolicyErrors & System.Net.Security.SslPolicyErrors.RemoteCertificateNotAvailable) == System.Net.Security.SslPolicyErrors.RemoteCertificateNotAvailable){
       errorMessage += "\r\n    -The server did not present a certificate.\r\n";           
       isOk = false;
    } else {
       if ((sslPolicyErrors & System.Net.Security.SslPolicyErrors.RemoteCertificateNameMismatch) == System.Net.Security.SslPolicyErrors.RemoteCertificateNameMismatch){
          errorMessage += "\r\n    -The certificate name does not match the authenticated name.\r\n";
          isOk = false;
       }

       if ((sslPolicyErrors & System.Net.Security.SslPolicyErrors.RemoteCertificateChainErrors) == System.Net.Security.SslPolicyErrors.RemoteCertificateChainErrors){
          
         
          // Example: a chain whose only status is OfflineRevocation leaves isOk true.
          foreach (System.Security.Cryptography.X509Certificates.X509ChainStatus chainStatus in chain.ChainStatus){
             if ((chainStatus.Status == System.Security.Cryptography.X509Certificates.X509ChainStatusFlags.RevocationStatusUnknown) || (chainStatus.Status == System.Security.Cryptography.X509Certificates.X509ChainStatusFlags.OfflineRevocation)) {
                continue;
             }

             if (chainStatus.Status != System.Security.Cryptography.X509Certificates.X509ChainStatusFlags.NoError){
                errorMessage += "\r\n    -" + chainStatus.StatusInformation;
                isOk = false;
             }
          }
       }
    }

    // If validation failed, report it
    if (!isOk){
       Debug.LogWarning(errorMessage);
    }

    return isOk;
    }
}
