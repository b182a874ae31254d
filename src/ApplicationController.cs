/*
 * Drives the app's main screen by wiring events from the ViewManager's views, the side menu and
 * two buttons to handlers that switch which named view is shown, logging analytics events along
 * the way. Questions arrive in two ways: typed text goes straight to FindFAQ, while a microphone
 * session starts InteractiveController, whose recognition callback stores its matches and sets
 * waitEvent. Update polls that event each frame and times out recording and translation through
 * the RecordView flags, falling back to the error view and then to home. Start must run before any
 * handler, since it creates the manager and caches every view.
 */
using RogoDigital.Lipsync;
using System;
using System.Collections.Generic;
using System.Threading;
using UnityEngine;
using UnityEngine.UI;
using Views;

public class ApplicationController : MonoBehaviour
{
    private Animator menuAnimator;

    private MenuController menu;
    private Button btnMenu;
    private Button btnHelp;
    private GameObject HomeObject;
    private InteractiveController interactiveController;
    private AudioSource audioSource;
    /// <summary>
    /// Signalled by the speech callback and polled in Update. It starts unsignalled and must be
    /// Reset after each result is consumed, or a later frame would treat the same result as new.
    /// </summary>
    private ManualResetEvent waitEvent = new ManualResetEvent(false);
    /// <summary>
    /// Matches from the last recognition. They are set back to null once shown, and a null at
    /// signal time sends Update to the error view instead of the transcript.
    /// </summary>
    private List<SentenceSelector.MatchReport> matchedQueries;
    private string spokenText = string.Empty;

    Views.ViewManager _viewManager;
    TranscriptView transView;
    HomeView homeView;
    KeyboardView keyView;
    ErrorView errorView;
    RecordView recordView;
    ChatView chatView;
    ReminderView reminderView;
    public GameObject RegistrationView;
    void Start()
    {
         
		GA.GoogleAnalytics.LogGAEvent("page", "home", "view");

        // The character's LipSync component owns this AudioSource, so the welcome clip played at
        // the end of Start goes through it. Clearing playOnAwake keeps it from playing on awake.
        audioSource = GameObject.Find("Jade").gameObject.GetComponent<LipSync>().audioSource;
        audioSource.playOnAwake = false;
        // Recognition gets its own AudioSource from the object named Audio, separate from the
        // character's.
        interactiveController = new InteractiveController(GameObject.Find("Audio").gameObject.GetComponent<AudioSource>());
        interactiveController.OnSpeechRecognized += (interactiveController_OnSpeechRecognized);
        _viewManager= new ViewManager();
        _viewManager.Show("home");

        // Each cast assumes the manager registers that name with that view type, and a mismatched
        // type throws InvalidCastException here.
        transView = (TranscriptView)_viewManager.GetView("transcript");
        transView.OnTranscriptClose += (TransView_OnTranscriptClose);
        homeView = (HomeView)_viewManager.GetView("home");
        homeView.OnKeyboard += (HomeView_OnKeyboard);
        homeView.OnMicrophone += (HomeView_OnMicrophone);
        keyView = (KeyboardView)_viewManager.GetView("keyboard");
        keyView.OnKeyboardQuery += (KeyView_OnKeyboardQuery);
        keyView.OnClose += (keyView_OnClose);
        errorView = (ErrorView)_viewManager.GetView("error");
        recordView = (RecordView)_viewManager.GetView("record");
        chatView = (ChatView)_viewManager.GetView("chat");
        chatView.OnChatClose += (chatView_OnChatClose);
        reminderView = (ReminderView)_viewManager.GetView("reminder");
        reminderView.OnClose += (reminderView_OnClose);

        PrivacyView privacyView = (PrivacyView)_viewManager.GetView("privacy");
        privacyView.OnClose += (privacyView_OnClose);

        TermsView termsView = (TermsView)_viewManager.GetView("terms");
        termsView.OnClose += (termsView_OnClose);

        ContactView contactView = (ContactView)_viewManager.GetView("contact");
        contactView.OnClose += (contactView_OnClose);


        btnMenu = GameObject.Find("btnMenu").GetComponent<Button>();
        btnMenu.onClick.AddListener(onMenu);
        btnHelp = GameObject.Find("btnHelp").GetComponent<Button>();
        btnHelp.onClick.AddListener(OnHelp);
        HomeObject = GameObject.Find("Home");
        menuAnimator = GameObject.Find("Home/Menu/Panel").GetComponent<Animator>();
        menu = GameObject.Find("Menu").GetComponent<MenuController>();
        menu.OnMenuChoice += menu_OnMenuChoice;
        // The greeting plays only for a registered user, and the flag reads as 0 when it was never
        // set.
        if(PlayerPrefs.GetInt("registered",0) == 1)
        {
            // Random.Range with int arguments excludes the upper bound, so this loads welcome1 or
            // welcome2.
            LipSyncData data = Resources.Load<LipSyncData>("audio/welcome"+ UnityEngine.Random.Range(1,3));
            GameObject.Find("Jade").GetComponent<LipSync>().Play(data);
        }
        

    }
    
    private void keyView_OnClose()
    {
        _viewManager.Show("home");
    }

    private void OnHelp()
    {
        _viewManager.HideActiveView();
        _viewManager.Show("transcript");
        transView.ShowHelp();
    }

    private void contactView_OnClose()
    {
        _viewManager.Show("home");
    }

    private void termsView_OnClose()
    {
        _viewManager.Show("home");
    }

    private void privacyView_OnClose()
    {
        _viewManager.Show("home");
    }

    private void reminderView_OnClose()
    {
        _viewManager.Show("home");
    }

    private void chatView_OnChatClose()
    {
        _viewManager.Show("home");
    }

    private void menu_OnMenuChoice(Menu choice)
    {

        // The active view is hidden before the switch. Exit and unknown choices show it again, so
        // closing the menu returns to the previous screen.
        _viewManager.HideActiveView();
        switch (choice)
        {
            case Menu.EditProfile:
                // Profile editing uses a scene object assigned in the inspector, not a view held
                // by the manager.
                RegistrationView.GetComponent<Registration>().SetEditing();
                RegistrationView.SetActive(true);
              
                break;
            case Menu.Chat:
				GA.GoogleAnalytics.LogGAEvent("page", "chat", "click");
                _viewManager.Show("chat");
                break;
            case Menu.Medicine:
				GA.GoogleAnalytics.LogGAEvent("page", "reminder", "click");
                _viewManager.Show("reminder");
                break;
                case Menu.Privacy:
					GA.GoogleAnalytics.LogGAEvent("page", "privacy", "click");
                    _viewManager.Show("privacy");
                break;
                case Menu.Terms:
					GA.GoogleAnalytics.LogGAEvent("page", "terms", "click");
                    _viewManager.Show("terms");
                break;
                case Menu.Exit:
                    _viewManager.ShowActiveView();
                break;
                case Menu.Contact:
					GA.GoogleAnalytics.LogGAEvent("page", "contact", "click");
                _viewManager.Show("contact");
                break;
            default:
                _viewManager.ShowActiveView();
                break;
        }
    }
    /// <summary>
    /// Opening sets isHidden to true and hides the current view, while MenuController's close
    /// handler sets isHidden back to false.
    /// </summary>
    void onMenu()
    {
        menuAnimator.enabled = true;
        menuAnimator.SetBool("isHidden", true);
        _viewManager.HideActiveView();
    }

    private void KeyView_OnKeyboardQuery(string query)
    {
		GA.GoogleAnalytics.LogGAEvent("query", "question", query);
        FindFAQ(query);
    }

    private void HomeView_OnMicrophone()
    {
        GA.GoogleAnalytics.LogGAEvent("page", "audio", "click");
        // HideAll followed by Show leaves the record view as the only visible view before
        // recognition starts.
        _viewManager.HideAll();
        _viewManager.Show("record");
        interactiveController.Start();
    }

    private void HomeView_OnKeyboard()
    {
        GA.GoogleAnalytics.LogGAEvent("page", "keyboard", "click");
        _viewManager.HideAll();
        _viewManager.Show("keyboard");

    }

    private void TransView_OnTranscriptClose()
    {
        _viewManager.HideAll();
        _viewManager.Show("home");
    }
    /// <summary>
    /// This callback only stores the results and signals the event. All view changes happen in
    /// Update, which reads these two fields after the signal.
    /// </summary>
    void interactiveController_OnSpeechRecognized(List<SentenceSelector.MatchReport> list, string spokenText)
    {
        matchedQueries = list;
        this.spokenText = spokenText;
        waitEvent.Set();
    }
    void Update()
    {
        // A result is used only if it arrives before the translating time limit. After that limit,
        // the branch further down shows the error view instead, and a late result is dropped so
        // that the next recording does not show it.
        if (recordView.IsTranslatingElapsed)
        {
            waitEvent.Reset();
        }
        // WaitOne(10) blocks the frame for up to 10 ms when nothing is pending. A result that
        // arrives in time clears IsTranslating, so the timeout branch below cannot show the error
        // for the same session.
        if (waitEvent.WaitOne(10) && !recordView.IsTranslatingElapsed)
        {
            recordView.IsTranslating = false;
            waitEvent.Reset();
            if (matchedQueries != null)
            {
                
            // Recognition is stopped and every view is replaced by the transcript, filled with the
            // matches and the recognised text.
            interactiveController.Stop();
            _viewManager.HideAll();
            errorView.Reset();
            transView.Show();
                transView.SetTranscript(matchedQueries,spokenText);
                matchedQueries = null;
            }
            else
            {
                _viewManager.HideAll();
                errorView.Show();
            }
        }

        // These three branches are exclusive. An expired error returns home first, and only
        // otherwise is recording animated or translation timed out.
        if(errorView != null && errorView.IsError() && errorView.IsElapsed())
        {
            _viewManager.HideAll();
            _viewManager.Show("home");
        }    
        else if (recordView != null && recordView.IsRecording)
        {
           recordView.Animate();
          
           // When recording time runs out, recognition stops and the record view enters its
           // translating phase. A result then has until IsTranslatingElapsed to arrive.
           if(recordView.IsRecordingElapsed)
            {
                interactiveController.Stop();
                recordView.TranslationStarted();
            }
        }
        else if(recordView != null && recordView.IsTranslating && recordView.IsTranslatingElapsed)
        {
            // Translation timed out with no result. Clearing IsTranslating makes this error show
            // only once.
            recordView.IsTranslating = false;
            _viewManager.HideAll();
            errorView.Show();
        }


    }

    /// <summary>
    /// Typed queries take the same display path as a spoken result, with the query itself passed as
    /// the transcript text. A null report list counts as no match and shows the error view.
    /// </summary>
    public void FindFAQ(string query)
    {
        var reports = interactiveController.FindMatchingFAQ(query);

        if (reports != null)
        {
            interactiveController.Stop();
            _viewManager.HideAll();
            errorView.Reset();
            transView.Show();
            transView.SetTranscript(reports, query);
        }
        else
        {
            _viewManager.HideAll();
            errorView.Show();
        }
    }

        /// <summary>
        /// Hides every view, then fills the reminder view from the JSON string and shows only that
        /// view.
        /// </summary>
        public void ShowReminder(string json)
        {
                _viewManager.HideAll();
                reminderView.SetReminder(json);
                reminderView.Show();
        }
}
