// The example: it does the Unity engine's part for the app's scripts, and no more. It builds the
// scene objects that the scripts find by name, with the fields a scene would set, runs Start and
// Update in real time as Unity does, and takes a user's taps and typing from standard input.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text.RegularExpressions;
using System.Threading;
using RogoDigital.Lipsync;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public static class Example
{
    /// <summary>
    /// One frame every 33 ms gives about 30 frames a second; Main sleeps only for what is left of
    /// that time after the frame's work.
    /// </summary>
    private const int FrameMilliseconds = 33;
    /// <summary>
    /// Behaviours whose Start has already run, compared by reference. Frame adds each one on the
    /// first frame it is active, and Build clears the set for the new scene.
    /// </summary>
    private static readonly HashSet<MonoBehaviour> started = new HashSet<MonoBehaviour>();

    /// <summary>
    /// Set by Build; the phone verb in Act sends its messages to this object.
    /// </summary>
    public static ApplicationController App { get; private set; }

    public static void Main()
    {
        // Set before Build and before the first frame, so every Start sees Android instead of the
        // stub's default, LinuxPlayer.
        Application.platform = RuntimePlatform.Android;
        // An unset variable keeps the URL that SpeechToText already holds.
        SpeechToText.SPEECH_API_URL = Environment.GetEnvironmentVariable("SPEECH_API_URL") ?? SpeechToText.SPEECH_API_URL;
        Build();
        Console.WriteLine("Jade is ready. One action a line: tap BUTTON | type FIELD TEXT | wait SECONDS | look"
            + " | page URL | script RESULT | phone ShowReminder JSON | quit");
        BlockingCollection<string> lines = new BlockingCollection<string>();
        // Console.ReadLine blocks, so it runs on its own thread and frames keep running while no
        // input comes. CompleteAdding at the end of input lets the main loop finish once the queue
        // is empty.
        Thread reader = new Thread(() =>
        {
            string line;
            while ((line = Console.ReadLine()) != null)
            {
                lines.Add(line);
            }
            lines.CompleteAdding();
        });
        // A background thread that is still blocked in ReadLine does not keep the process alive
        // after quit.
        reader.IsBackground = true;
        reader.Start();
        // IsCompleted is true only when adding is finished and the queue is empty, so every line
        // queued before end of input is still carried out, one per frame.
        while (!lines.IsCompleted)
        {
            Stopwatch frame = Stopwatch.StartNew();
            Frame();
            // One action a frame, as Unity takes input between frames.
            if (lines.TryTake(out string line))
            {
                // With piped input, echoing each line places the command in the output beside the
                // text it causes.
                if (Console.IsInputRedirected)
                {
                    Console.WriteLine("> " + line);
                }
                if (!Act(line))
                {
                    return;
                }
            }
            // For example, a frame and action that took 10 ms sleep for 23 ms. Math.Max turns an
            // overrun into 0, because Thread.Sleep throws ArgumentOutOfRangeException for negative
            // values other than -1.
            Thread.Sleep(Math.Max(0, FrameMilliseconds - (int)frame.ElapsedMilliseconds));
        }
    }

    /// <summary>
    /// The scene, in the order Unity would start it: ApplicationController first, so ChatView is
    /// hidden before ChatController's turn and starts only when the chat first shows.
    /// </summary>
    public static void Build()
    {
        // This must come first: each new GameObject joins the active scene, and started is cleared
        // because the old behaviours are not in this scene.
        SceneManager.CreateScene("Main");
        started.Clear();
        // Act's tap selects its target through EventSystem.current, so it is set here rather than
        // in a Start.
        EventSystem.current = Make("EventSystem", null).AddComponent<EventSystem>();
        // Roots are kept in creation order and Frame walks them depth first, so the order of these
        // Make calls is the order of Start calls in a frame.
        App = Make("App", null).AddComponent<ApplicationController>();
        GameObject jade = Make("Jade", null);
        // LipSync plays through the AudioSource on the same object.
        jade.AddComponent<LipSync>().audioSource = jade.AddComponent<AudioSource>();
        Make("Audio", null).AddComponent<AudioSource>();

        GameObject home = Make("Home", null);
        MakeButton("btnMenu", home, "Menu");
        MakeButton("btnHelp", home, "Help");
        MakeButton("btnKeyboard", home, "Type a question");
        MakeButton("btnMic", home, "Ask by voice");
        GameObject menu = Make("Menu", home);
        menu.AddComponent<MenuController>();
        GameObject panel = Make("Panel", menu);
        panel.AddComponent<Animator>();
        MakeButton("EditProfile", panel, "Edit profile");
        MakeButton("Chat", panel, "Chat with Jade");
        MakeButton("Medicines", panel, "Medicines");
        MakeButton("Privacy", panel, "Privacy");
        MakeButton("Terms", panel, "Terms");
        MakeButton("ContactUs", panel, "Contact us");
        MakeButton("Close", panel, "Close");

        GameObject transcript = Make("Transcript", null);
        GameObject transcriptView = Make("TranscriptView", transcript);
        transcriptView.AddComponent<Image>();
        // The Text object is named SpokenText while its parent is txtSpoken, so Look prints it as
        // SpokenText.
        MakeText("SpokenText", Make("txtSpoken", transcriptView), string.Empty);
        GameObject transcriptContainer = Make("TranscriptContainer", transcriptView);
        transcriptContainer.AddComponent<ScrollRect>();
        MakeText("Description", transcriptContainer, string.Empty);
        MakeButton("btnTransClose", transcriptView, "Close");
        GameObject options = Make("Options", transcript);
        GameObject questionList = Make("QuestionList", options);
        questionList.AddComponent<ScrollRect>();
        GameObject questionListPanel = Make("QuestionListPanel", questionList);
        GameObject questionModel = MakeButton("QuestionModel", questionListPanel, string.Empty);
        Make("Image", questionModel).AddComponent<Image>();
        MakeText("Text", Make("QuestionHeaderModel", questionListPanel), string.Empty);
        MakeButton("btnSubmitChoice", options, "Submit");
        MakeButton("OptionClose", options, "Close");
        MakeText("SelectOptionErrorMessage", options, "Please choose a question");

        GameObject keyboardView = Make("KeyboardView", null);
        keyboardView.AddComponent<Image>();
        Make("inputQuery", keyboardView).AddComponent<InputField>();
        MakeButton("btnClose", keyboardView, "Ask");
        // The Back buttons are roots, not children of their views, so deactivating a view leaves
        // them active and findable.
        MakeButton("btnKeyboardBack", null, "Back");

        GameObject errorView = Make("ErrorView", null);
        errorView.AddComponent<Image>();
        MakeText("Text", errorView, string.Empty);

        GameObject recordingView = Make("RecordingView", null);
        recordingView.AddComponent<AudioSource>();
        Make("wave", recordingView).AddComponent<Image>();
        MakeText("RecordingStatus", recordingView, string.Empty);

        GameObject chatView = Make("ChatView", null);
        chatView.AddComponent<ChatController>();
        GameObject chatScroll = Make("ChatScrollContent", chatView);
        // The scroll view's bar is a Scrollbar on a child object, wired the way a scene would wire
        // it.
        chatScroll.AddComponent<ScrollRect>().verticalScrollbar = Make("Scrollbar", chatScroll).AddComponent<Scrollbar>();
        GameObject chatPanel = Make("ChatPanel", chatScroll);
        MakeText("Text", Make("Bot", chatPanel), string.Empty);
        MakeText("Text", Make("User", chatPanel), string.Empty);
        Make("chatInputQuery", chatView).AddComponent<InputField>();
        MakeButton("chatSubmit", chatView, "Send");
        MakeButton("btnChatBack", null, "Back");

        Make("Reminder", null).AddComponent<UniWebView>();
        MakeButton("btnReminderBack", null, "Back");
        Make("WebPrivacy", null).AddComponent<UniWebView>();
        MakeButton("btnPrivacyBack", null, "Back");
        Make("WebTerms", null).AddComponent<UniWebView>();
        MakeButton("btnTermsBack", null, "Back");
        Make("WebContact", null).AddComponent<UniWebView>();

        GameObject registration = Make("Registration", null);
        Registration form = registration.AddComponent<Registration>();
        // The sprites are plain named objects and are given by hand, the way the Inspector would
        // assign them.
        form.CheckedActive = new Sprite { name = "checked_active" };
        form.CheckedInactive = new Sprite { name = "checked_inactive" };
        MakeText("RegistrationTitle", registration, "Your profile: enter your name");
        Make("inputName", registration).AddComponent<InputField>();
        MakeButton("btnRegister", registration, "Register");
        App.RegistrationView = registration;
    }

    /// <summary>
    /// The new object starts as a scene root; SetParent takes it out of the roots and adds it to
    /// the parent's children.
    /// </summary>
    private static GameObject Make(string name, GameObject parent)
    {
        GameObject made = new GameObject(name);
        if (parent != null)
        {
            made.transform.SetParent(parent.transform);
        }
        return made;
    }

    /// <summary>
    /// The label is a child Text named Text, which Look prints under the button's name, for example
    /// "btnHelp: Help".
    /// </summary>
    private static GameObject MakeButton(string name, GameObject parent, string label)
    {
        GameObject button = Make(name, parent);
        button.AddComponent<Button>();
        MakeText("Text", button, label);
        return button;
    }

    private static void MakeText(string name, GameObject parent, string text)
    {
        Make(name, parent).AddComponent<Text>().text = text;
    }

    /// <summary>
    /// Depth first, parent before children, and inactive objects included; callers apply their own
    /// filters.
    /// </summary>
    private static IEnumerable<GameObject> All(GameObject from)
    {
        yield return from;
        for (int i = 0; i < from.transform.childCount; i++)
        {
            foreach (GameObject child in All(from.transform.GetChild(i).gameObject))
            {
                yield return child;
            }
        }
    }

    private static IEnumerable<GameObject> All()
    {
        return SceneManager.GetActiveScene().GetRootGameObjects().SelectMany(All);
    }

    /// <summary>
    /// One frame: Start for each behaviour that is active for the first time, then Update.
    /// </summary>
    public static void Frame()
    {
        // The array is taken before any call, so objects that a Start or Update creates join only
        // from the next frame. Animator is a Behaviour but not a MonoBehaviour, so it gets no
        // calls.
        MonoBehaviour[] behaviours = All().SelectMany(o => o.GetComponents<MonoBehaviour>()).ToArray();
        foreach (MonoBehaviour behaviour in behaviours)
        {
            // started.Add returns false for a known behaviour, so Start runs once. A behaviour
            // that is inactive at first gets Start on the first frame it is active, and every
            // Start in a frame comes before any Update.
            if (behaviour.gameObject.activeInHierarchy && behaviour.enabled && started.Add(behaviour))
            {
                Call(behaviour, "Start");
            }
        }
        foreach (MonoBehaviour behaviour in behaviours)
        {
            // A behaviour that a later Start activates, if it comes earlier in the array, missed
            // this frame's Start pass; it skips Update here and starts in the next frame.
            if (behaviour.gameObject.activeInHierarchy && behaviour.enabled && started.Contains(behaviour))
            {
                Call(behaviour, "Update");
            }
        }
    }

    /// <summary>
    /// Runs frames in real time for the given seconds.
    /// </summary>
    public static void Wait(double seconds)
    {
        // Zero or negative seconds runs no frame. The sleep does not subtract the frame's own
        // time, and input lines are not taken while waiting; they wait in the queue.
        Stopwatch clock = Stopwatch.StartNew();
        while (clock.Elapsed.TotalSeconds < seconds)
        {
            Frame();
            Thread.Sleep(FrameMilliseconds);
        }
    }

    /// <summary>
    /// Calls a message on a behaviour as Unity does; an exception is logged and the app goes on.
    /// </summary>
    public static void Call(object target, string method, params object[] args)
    {
        // The flags include non-public methods, so private Start and Update are found.
        MethodInfo found = target.GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
        try
        {
            // A behaviour that lacks the method is skipped, as Unity skips it.
            found?.Invoke(target, args);
        }
        catch (TargetInvocationException e)
        {
            // Invoke wraps the script's exception, so the inner exception is logged to standard
            // error, and the frame moves on to the next behaviour.
            UnityEngine.Debug.LogError(e.InnerException);
        }
    }

    /// <summary>
    /// Carries out one line of input; false for quit.
    /// </summary>
    public static bool Act(string line)
    {
        // The count of 3 keeps everything after the second word as one string: "type inputQuery
        // how are you" splits into type, inputQuery and "how are you".
        string[] words = line.Trim().Split(' ', 3, StringSplitOptions.RemoveEmptyEntries);
        string verb = words.Length > 0 ? words[0] : string.Empty;
        // Everything after the verb, trimmed, spaces included; wait, page and script use it.
        string rest = line.Trim().Length > verb.Length ? line.Trim().Substring(verb.Length).Trim() : string.Empty;
        // Find reaches only active objects, and it also accepts a path such as Home/Menu/Panel.
        GameObject target = words.Length > 1 ? GameObject.Find(words[1]) : null;
        // The first active object, in scene order, whose UniWebView is shown; page and script need
        // one, and without it the line falls through to "Can't do that here".
        UniWebView page = All().Where(o => o.activeInHierarchy).Select(o => o.GetComponent<UniWebView>()).FirstOrDefault(w => w != null && w.isShown);
        if (verb == "tap" && target != null && target.GetComponent<Button>() != null)
        {
            // Selecting first means a click handler that reads
            // EventSystem.current.currentSelectedGameObject sees the tapped button.
            EventSystem.current.SetSelectedGameObject(target);
            target.GetComponent<Button>().onClick.Invoke();
        }
        else if (verb == "type" && target != null && target.GetComponent<InputField>() != null)
        {
            InputField field = target.GetComponent<InputField>();
            // "type FIELD" with no text clears the field, and onEndEdit then reports the empty
            // string.
            field.text = words.Length > 2 ? words[2] : string.Empty;
            field.onEndEdit.Invoke(field.text);
        }
        else if (verb == "wait" && double.TryParse(rest, out double seconds))
        {
            Wait(seconds);
        }
        else if (verb == "look")
        {
            Look();
        }
        else if (verb == "page" && page != null)
        {
            page.ReceivedMessage(rest);
        }
        else if (verb == "script" && page != null)
        {
            page.EvalJavaScriptFinished(rest);
        }
        else if (verb == "phone" && words.Length > 2)
        {
            // The second word names an ApplicationController method, public or private, which gets
            // the rest of the line as one string argument; an unknown name does nothing.
            Call(App, words[1], words[2]);
        }
        else if (verb == "quit")
        {
            return false;
        }
        else if (verb.Length > 0)
        {
            Console.WriteLine("Can't do that here: " + line);
        }
        return true;
    }

    /// <summary>
    /// Prints what a user sees: the texts and fields of the active objects in scene order, and the
    /// shown web page. A panel whose Animator has not slid it in (isHidden) is off the screen.
    /// </summary>
    public static void Look()
    {
        Console.WriteLine("-- screen --");
        foreach (GameObject root in SceneManager.GetActiveScene().GetRootGameObjects())
        {
            Look(root);
        }
        Console.WriteLine("------------");
    }

    private static void Look(GameObject shown)
    {
        Animator slide = shown.GetComponent<Animator>();
        // An inactive object hides its whole subtree. An object with an Animator is printed only
        // while its isHidden bool is true, and an unset key reads false, so the menu's Panel and
        // its buttons stay unprinted until something sets it.
        if (!shown.activeSelf || (slide != null && !slide.GetBool("isHidden")))
        {
            return;
        }
        // A label named Text takes its parent's name, so the Text under btnMenu prints as
        // "btnMenu: Menu".
        string name = shown.name == "Text" && shown.transform.parent != null ? shown.transform.parent.gameObject.name : shown.name;
        Text text = shown.GetComponent<Text>();
        InputField field = shown.GetComponent<InputField>();
        UniWebView page = shown.GetComponent<UniWebView>();
        // Empty texts are skipped, but a field always prints, for example "inputQuery: []".
        if (text != null && text.text.Length > 0)
        {
            Console.WriteLine(name + ": " + text.text);
        }
        if (field != null)
        {
            Console.WriteLine(name + ": [" + field.text + "]");
        }
        if (page != null && page.isShown)
        {
            // The title is read afresh from the bundled file at each look; with no <title> in it,
            // the group is empty and an empty title prints.
            Match title = Regex.Match(File.ReadAllText(page.PagePath), "<title>(.*?)</title>");
            Console.WriteLine("page " + page.url + ": " + title.Groups[1].Value);
        }
        for (int i = 0; i < shown.transform.childCount; i++)
        {
            Look(shown.transform.GetChild(i).gameObject);
        }
    }
}
