/*
 * Shows a spoken apology with matching text when a query is not understood, alternating between a
 * random general apology and a fixed hint to type the query instead. Show picks the message, plays
 * the lip-sync clip whose number matches it and stamps the start time. Callers poll IsError and
 * IsElapsed to decide when to Hide, and Reset restarts the alternation.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using RogoDigital.Lipsync;
namespace Views
{
    public class ErrorView : View
    {
        private UnityEngine.UI.Image ErrorImg;
        private Text ErrorText;
        private DateTime timeStarted;
        private bool IsErrorShown;
        /// <summary>
        /// Flips on each Show, so the first call picks one of the first three messages and the next
        /// picks the fourth, until Reset clears it.
        /// </summary>
        private bool IsSecondTime;
        private string[] errorMessages = new string[] {"I am sorry I did not get that.  Could you please repeat your query?",
            "Pardon me!  Could you please say that once again?","Apologies!  I could not follow you.  May I request you to repeat that query a bit more slowly?",
            "Could you please try again? Otherwise, you can always type your query by tapping on the message icon"};
        private UnityEngine.Random random = new UnityEngine.Random();
        private LipSync lipsync;
        public ErrorView()
        {
            lipsync = GameObject.Find("Jade").GetComponent<LipSync>();
            ErrorImg = GameObject.Find("ErrorView").GetComponent<UnityEngine.UI.Image>();
            ErrorText = GameObject.Find("ErrorView/Text").GetComponent<Text>();
            IsErrorShown = false;
            Hide();
        }

        public void Show()
        {
            int messageIndex = -1;
            if (IsSecondTime)
            {
                messageIndex = 3;
            }
            else
            {
                // The upper bound is exclusive, so one of the first three messages is picked here.
                messageIndex = UnityEngine.Random.Range(0, 3);
            }
            
            ErrorText.text = errorMessages[messageIndex];
            // Clip names are numbered from one, so message index 2 loads "audio/sorry3".
            LipSyncData lipdata = Resources.Load<LipSyncData>("audio/sorry" + (messageIndex + 1));
            lipsync.Play(lipdata);
            ErrorImg.gameObject.SetActive(true);
            timeStarted = DateTime.Now;
            IsErrorShown = true;
            IsSecondTime = !IsSecondTime;
        }
        public void Reset()
        {
            IsSecondTime = false;
        }
        public void Hide()
        {
            ErrorImg.gameObject.SetActive(false);
            IsErrorShown = false;
        }

        /// <summary>
        /// Before the first Show the start time holds the default DateTime value, so the difference
        /// is huge and this reports true.
        /// </summary>
        public bool IsElapsed()
        {
            return (DateTime.Now - timeStarted).TotalSeconds > 6;
        }
        public bool IsError()
        {
            return IsErrorShown;
        }
    }
}
