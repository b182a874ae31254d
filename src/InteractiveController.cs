/*
 * Connects spoken input to FAQ matching. The constructor creates a MicrophoneController for the
 * given AudioSource, subscribes to its translator's completion and failure events, and takes the
 * shared Selector; after that, callers start, stop or toggle recording. Each finished batch of
 * transcripts is matched in order, and the first one that yields reports is raised through
 * OnSpeechRecognized together with its text. FindMatchingFAQ runs the same matching on typed text.
 */
using System.Collections.Generic;
using Assets.Transcript;
using UnityEngine;
using SentenceSelector;



public class InteractiveController
{
    public delegate void SpeechRecognized(List<MatchReport> matchedQuestions, string spokenText);
    [HideInInspector]
    public event SpeechRecognized OnSpeechRecognized;

    SentenceSelector.Selector selector;

    [HideInInspector] 
    private MicrophoneController microphoneController;


    public InteractiveController(AudioSource source)
    {
        microphoneController = new MicrophoneController(source);
        // Subscribed before any recording can start, so every transcript completed later reaches
        // this object.
        microphoneController.Translator.OnTranscriptComplete += Translator_OnTranscriptComplete;
        microphoneController.Translator.OnTranscriptFailed += Translator_OnTranscriptFailed;
        selector = Selector.Instance();
    }

    void Translator_OnTranscriptFailed(int errorCode, string message)
    {
    }

    void Translator_OnTranscriptComplete(List<Transcript> transcripts)
    {
        foreach (var transcript in transcripts)
        {
            MatchResult result = selector.FindMatchingQuestion(transcript.transcript);
            // Stops at the first transcript whose match has reports; later alternatives in the
            // batch are not tried.
            if (result.Status != MatchStatus.NoMatch && result.Reports.Count > 0)
            {
                OnSpeechRecognized(result.Reports, transcript.transcript);
                break;
            }
        }
    }
    
    public List<MatchReport> FindMatchingFAQ(string query)
    {
        MatchResult result = selector.FindMatchingQuestion(query);
        // Gives null rather than an empty list when no FAQ matched.
        if (result.Status != MatchStatus.NoMatch)
        {
            return result.Reports;
        }
        return null;
    }

    public void Search(string newQuery)
    {
        Debug.Log("Detected word " + newQuery);
    }

    public void Stop()
    {
        if (microphoneController.IsRecording)
        {
            microphoneController.StopRecording();
        }
    }

    public void Start()
    {
        microphoneController.StartRecording();
    }

    public void onMicrophone()
    {
        if (microphoneController.IsRecording)
        {
            microphoneController.StopRecording();
        }
        else
        {
            microphoneController.StartRecording();
        }

        Debug.Log("Clicked on microphone");
    }

    public void Readout(string text)
    {

    }

    void Update()
    {
        
    }
}
