/*
 * Shows Jade's spoken answer to a query. When a query matches several questions or the user asks
 * for help, it shows a list of questions to choose from instead. A single answer goes straight to
 * the transcript text and its lip-sync clip, while several matches or the help catalogue become
 * cloned option buttons named by question id. Picking an option marks it with the checked sprite
 * and stores it. Submitting looks the answer up by that id, in the help catalogue when isHelp is
 * set and otherwise in the stored matches. Closing raises OnTranscriptClose and leaves help mode.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using Assets.Transcript;
using SentenceSelector;
using RogoDigital.Lipsync;
using CUETools.Codecs.FLAKE;
using UnityEngine.EventSystems;
namespace Views
{
    public class TranscriptView : View
    {
        private GameObject transcriptView;
        private GameObject questionListView;
     
        private GameObject SelectOptionErrorMessage;
        private Image TranscriptImg;
        private Text Transcript;
        private Button btnTransClose;
        private AudioSource audioSource;
        private LipSync lipSync;
        private GameObject jade;
        private GameObject Options;
        private Text SpokenText;
        private Button questionPrototype;
        private GameObject questionHeaderPrototype;
        private GameObject InputQueryView;
        private Sprite checkedActive;
        private Sprite checkedInactive;
        private Button btnSubmitChoice;
        /// <summary>
        /// Help questions grouped by heading, filled by ShowHelp and searched on submit while
        /// isHelp is set.
        /// </summary>
        private Dictionary<string, List<FAQ>> helpQuestions;
        /// <summary>
        /// The matches from the last multi-match SetTranscript, searched on submit when not in help
        /// mode.
        /// </summary>
        private List<MatchReport> conflict;
        private List<Button> optionButtonList = new List<Button>();
        /// <summary>
        /// The option last clicked, read by OnChoiceSubmit; its name is the question id.
        /// </summary>
        private Button _activeChoice;
        /// <summary>
        /// Chooses where OnChoiceSubmit looks up the answer; ShowHelp sets it and both close paths
        /// clear it.
        /// </summary>
        private bool isHelp;
        private ScrollRect transcriptContainer;
        private ScrollRect questionContainer;
        public event UnityAction OnTranscriptClose;

        public TranscriptView()
        {
            SelectOptionErrorMessage = GameObject.Find("SelectOptionErrorMessage");
            SelectOptionErrorMessage.SetActive(false);
            // The checkbox sprites come from the Registration component, so options share its
            // checked and unchecked look.
            Registration registration = GameObject.Find("Registration").GetComponent<Registration>();
            transcriptContainer = GameObject.Find("TranscriptContainer").GetComponent<ScrollRect>();
            questionContainer = GameObject.Find("QuestionList").GetComponent<ScrollRect>();
            checkedActive = registration.CheckedActive;
            checkedInactive = registration.CheckedInactive;
            transcriptView = GameObject.Find("Transcript");
            questionListView = GameObject.Find("QuestionListPanel");
            questionPrototype = GameObject.Find("QuestionModel").GetComponent<Button>();
            questionHeaderPrototype = GameObject.Find("QuestionHeaderModel");
            // The question and header objects are templates that get cloned for each option, so
            // they are hidden and never shown themselves.
            questionHeaderPrototype.SetActive(false);
            btnSubmitChoice = GameObject.Find("btnSubmitChoice").GetComponent<Button>();
            questionPrototype.gameObject.SetActive(false);
            btnSubmitChoice.onClick.AddListener(OnChoiceSubmit);
            GameObject.Find("OptionClose").GetComponent<Button>().onClick.AddListener(onOptionClose);
            Options = GameObject.Find("Options");
            Options.SetActive(false);
            InputQueryView = GameObject.Find("txtSpoken");
            SpokenText = GameObject.Find("SpokenText").GetComponent<Text>();
            Transcript = GameObject.Find("Description").GetComponent<Text>();
            Transcript.gameObject.SetActive(false);
            TranscriptImg = GameObject.Find("TranscriptView").GetComponent<Image>();
            btnTransClose = GameObject.Find("btnTransClose").GetComponent<Button>();
            audioSource = GameObject.Find("Audio").GetComponent<AudioSource>();
            btnTransClose.onClick.AddListener(OnClose);
            jade = GameObject.Find("Jade");
            lipSync = jade.GetComponent<LipSync>();
            lipSync.onFinishedPlaying.AddListener(OnSpeechComplete);
            Hide();
        }
        /// <summary>
        /// Raises the close event before leaving help mode, in the same order as OnClose but
        /// without stopping the speech.
        /// </summary>
        private void onOptionClose()
        {
            OnTranscriptClose();
            isHelp = false;
        }
        private void OnChoiceSubmit()
        {
            // Both a current UI selection and a stored choice are required; without them the error
            // message is shown and nothing plays.
            GameObject currentSelectedButton = EventSystem.current.currentSelectedGameObject;
            if (currentSelectedButton == null || _activeChoice == null || string.IsNullOrEmpty(_activeChoice.name))
            {
                SelectOptionErrorMessage.SetActive(true);
                return;
            }
            TranscriptImg.gameObject.SetActive(true);
            if (isHelp)
            {
                InputQueryView.SetActive(false);
            }
            this.Transcript.gameObject.SetActive(true);
            Options.SetActive(false);
            // Every "Q" is removed from the id to form the clip name, so choice "Q12" plays
            // "audio/12".
            string audioid = _activeChoice.name.Replace("Q", string.Empty);
            Debug.Log("Audio id :" + audioid);
            string answer = string.Empty;
            if (isHelp)
            {
                // Each heading's list is searched in turn, and the first FAQ whose QID matches
                // supplies the answer; if none matches, the answer stays empty.
                foreach (var heading in helpQuestions.Keys)
                {
                    var report = helpQuestions[heading].Find(x => x.QID == _activeChoice.name);
                    if (report != null)
                    {
                        answer = report.Answer;
                        break;
                    }
                }
            }
            else
            {
                answer = conflict.Find(x => x.QID == _activeChoice.name).Answer;
            }
            Transcript.text = answer;
            // A normalized position of 1 scrolls the answer back to its top.
            transcriptContainer.verticalNormalizedPosition = 1;
            LipSyncData data = Resources.Load<LipSyncData>("audio/" + audioid);
            if (data == null)
            {
                Debug.Log("Clip is null");
            }
            lipSync.Play(data);
        }

        void OnSpeechComplete()
        {
            lipSync.playOnAwake = false;
        }
        public void Show()
        {
            jade.SetActive(true);
            TranscriptImg.gameObject.SetActive(true);
            transcriptView.SetActive(true);
        }
        /// <summary>
        /// Hide also closes the option list, while Show opens only the transcript and Jade.
        /// </summary>
        public void Hide()
        {
            Options.SetActive(false);
            TranscriptImg.gameObject.SetActive(false);
            transcriptView.SetActive(false);
        }
        /// <summary>
        /// Stops the current speech first so it does not continue after the panel is closed.
        /// </summary>
        private void OnClose()
        {
            lipSync.Stop(true);
            OnTranscriptClose();
            isHelp = false;
        }

        /// <summary>
        /// Plays one known answer. The id loses its "Q" letters to name the clip, as in
        /// OnChoiceSubmit, and the text and clip are set without changing which panels are visible.
        /// </summary>
        public void SetTranscript(string Question, string Answer, string id, string spokenText)
        {
            SpokenText.text = spokenText;
            id = id.Replace("Q", string.Empty);
            Debug.Log("Audio id :" + id);
            Transcript.text = Answer;
            LipSyncData data = Resources.Load<LipSyncData>("audio/" + id);
            if (data == null)
            {
                Debug.Log("Clip is null");
            }
            lipSync.Play(data);
        }

        public void SetTranscript(List<MatchReport> reports, string spokenText)
        {
            SpokenText.text = spokenText;
            // One match is answered directly, more than one opens the option list, and an empty
            // list only updates the spoken text.
            if (reports.Count == 1)
            {
                InputQueryView.SetActive(true);
                transcriptContainer.verticalNormalizedPosition = 1;
                this.Transcript.gameObject.SetActive(true);
                Options.SetActive(false);
                string id = reports[0].QID;
                id = id.Replace("Q", string.Empty);
                Transcript.text = reports[0].Answer;                
                 LipSyncData data = Resources.Load<LipSyncData>("audio/" + id);
                lipSync.Play(data);

            }
            else if (reports.Count > 1)
            {
                // The same list object is stored and then sorted in place, so the stored matches
                // share the sorted order.
                conflict = reports;
                DeleteChild(questionListView);
                optionButtonList.Clear();
                TranscriptImg.gameObject.SetActive(false);
                InputQueryView.SetActive(false);
                this.Transcript.gameObject.SetActive(false);
                Options.SetActive(true);
                // Sorted by ascending Score, so matches scored 0.9 and 0.4 are listed with 0.4
                // first.
                reports.Sort((x, y) => x.Score.CompareTo(y.Score));
                foreach (var report in reports)
                {
                    var option = GameObject.Instantiate(questionPrototype.gameObject);
                    Button btn = option.GetComponent<Button>();
                    btn.onClick.AddListener(OnOptionSelected);
                    optionButtonList.Add(btn);
                    // The button's name carries the question id that OnOptionSelected stores and
                    // OnChoiceSubmit looks up.
                    option.name = report.QID;
                    option.GetComponentInChildren<Text>(true).text = report.Question;
                    option.gameObject.transform.parent = questionListView.transform;
                    option.gameObject.SetActive(true);
                    // Setting the parent keeps the clone's world scale, so the local scale is
                    // reset to 1 to match the list.
                    option.transform.localScale = new Vector3(1, 1, 1);
                }
                questionContainer.verticalNormalizedPosition = 1;
                // Forces the layout to rebuild now, so the list is sized before it is shown.
                Canvas.ForceUpdateCanvases();
            }
           
        }
        public void ShowHelp()
        {
            SelectOptionErrorMessage.SetActive(false);
            isHelp = true;
            // The help catalogue is fetched anew from the Selector instance on each call.
            helpQuestions = SentenceSelector.Selector.Instance(string.Empty).GetHelp();
            DeleteChild(questionListView);
            optionButtonList.Clear();
            TranscriptImg.gameObject.SetActive(false);
            InputQueryView.SetActive(false);
            this.Transcript.gameObject.SetActive(false);
            Options.SetActive(true);
            foreach (var heading in helpQuestions.Keys)
            {
                var option = GameObject.Instantiate(questionHeaderPrototype.gameObject);
                // Headers are named "H", get no click listener and are not added to
                // optionButtonList, so they cannot be chosen or checked.
                option.name = "H";
                // The heading text comes from the first FAQ in the group, so each group must hold
                // at least one entry.
                option.GetComponentInChildren<Text>(true).text = helpQuestions[heading][0].Heading;
                option.GetComponentInChildren<Text>(true).GetComponent<RectTransform>().sizeDelta = new Vector2(555, 30);
                option.gameObject.transform.SetParent( questionListView.transform);
                option.gameObject.SetActive(true);
                option.transform.localScale = new Vector3(1, 1, 1);
                foreach (var faq in helpQuestions[heading])
                {
                    option = GameObject.Instantiate(questionPrototype.gameObject);
                  
                     Button btn = option.GetComponent<Button>();
                    btn.onClick.AddListener(OnOptionSelected);
                    optionButtonList.Add(btn);
                    option.name = faq.QID;
                    // Only the first phrasing of each FAQ is shown as the option label.
                    option.GetComponentInChildren<Text>(true).text = faq.Questions[0];
                    option.gameObject.transform.parent = questionListView.transform;
                    option.gameObject.SetActive(true);
                    option.transform.localScale = new Vector3(1, 1, 1);
                }
            }
            questionContainer.verticalNormalizedPosition = 1;
            Canvas.ForceUpdateCanvases();
        }

        /// <summary>
        /// Button click listeners get no arguments, so the clicked button is read from the
        /// EventSystem's current selection. Every option is reset to the unchecked sprite before
        /// the clicked one is checked.
        /// </summary>
        private void OnOptionSelected()
        {
            foreach (Button btn in optionButtonList)
            {
                btn.transform.FindChild("Image").GetComponent<Image>().sprite = checkedInactive;
            }
            EventSystem.current.currentSelectedGameObject.transform.FindChild("Image").GetComponent<Image>().sprite = checkedActive;
            _activeChoice = EventSystem.current.currentSelectedGameObject.GetComponent<Button>();
        }

        /// <summary>
        /// Removes all children from the last one down to index 2, keeping the first two; with five
        /// children, indices 4, 3 and 2 are destroyed.
        /// </summary>
        public void DeleteChild(GameObject parent)
        {
            for (int i = parent.transform.childCount - 1; i >= 2; i--)
            {
                var child = parent.transform.GetChild(i).gameObject;
                GameObject.DestroyObject(child);
            }
        }
    }
}
