/*
 * Drives the whole app through the shared base class. Each test starts it with fresh preferences
 * in a temporary folder, feeds it taps and typed lines, and checks the console output, which
 * objects are found in the scene and what text they hold. Start builds the example and runs one
 * frame. Act clears the captured output before each batch, so the string it returns holds only
 * what that batch printed, while output.ToString() holds everything printed since the last clear.
 * A few tests call views or the app directly after Example.Build, without going through the scene
 * flow.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Views;
using Xunit;

public class AppTests : AppTest
{
    [Fact]
    public void StartShowsHomeLogsThePageViewAndWelcomesARegisteredUser()
    {
        Start();
        // Start never clears output, so the page-view log line and the welcome audio printed
        // during build and the first frame are read straight from output.
        Assert.Contains("UnityPlayerActivity.LogGAEvent(View, home, view)", output.ToString());
        // The welcome is one of two clips, so the pattern accepts either number.
        Assert.Matches("Jade speaks audio/welcome[12]", output.ToString());
        Assert.True(Shown("btnKeyboard") && Shown("btnMic"));
        Assert.False(Shown("Registration"));
    }

    [Fact]
    public void FirstStartShowsTheProfileFormAndNoWelcome()
    {
        Start(registered: false);
        Assert.True(Shown("Registration"));
        // Without the registered preference at 1, no welcome audio is printed while the profile
        // form is up.
        Assert.DoesNotContain("welcome", output.ToString());
    }

    [Fact]
    public void TypedQuestionShowsAndSpeaksItsAnswer()
    {
        Start();
        // The type line alone gets an answer here, with no separate submit tap, so one Act both
        // opens the keyboard and asks.
        string said = Act("tap btnKeyboard", "type inputQuery What are the signs of iron overload?");
        Assert.Equal("What are the signs of iron overload?", TextOf("SpokenText"));
        // Answer reads the expected text from the same FAQ list the app uses, so the test follows
        // the data and does not copy it.
        Assert.Equal(Answer("Q3"), TextOf("Description"));
        Assert.Contains("Jade speaks audio/3", said);
        Assert.Contains("LogGAEvent(View, question, What are the signs of iron overload?)", said);
    }

    [Fact]
    public void UnknownQuestionApologisesThenHomeReturnsAfterSixSeconds()
    {
        Start();
        string said = Act("tap btnKeyboard", "type inputQuery hello there");
        Assert.Matches("Jade speaks audio/sorry[123]", said);
        Assert.True(Shown("ErrorView"));
        // The error view must still be up at 5 seconds and gone by 6.5, which brackets the
        // six-second return to home.
        Example.Wait(5);
        Assert.True(Shown("ErrorView"));
        Example.Wait(1.5);
        Assert.False(Shown("ErrorView"));
        Assert.True(Shown("btnKeyboard"));
    }

    [Fact]
    public void EverySecondFailureInARowGivesTheKeyboardHint()
    {
        Start();
        string said = Act("tap btnKeyboard", "type inputQuery hello there");
        // The typed query was the first failure in a row and this direct call is the second. The
        // hint clip sorry4 therefore lands in output but not in the string Act returned earlier.
        Example.App.FindFAQ("hello there");
        Assert.DoesNotContain("sorry4", said);
        Assert.Contains("sorry4", output.ToString());
        Example.App.FindFAQ("hello there");
        // A matched question between failures ends the run, so the next failure counts as the
        // first again and gives no hint.
        Example.App.FindFAQ("What is iron overload?");
        // Clearing here leaves in output only what the last call prints.
        output.GetStringBuilder().Clear();
        Example.App.FindFAQ("hello there");
        Assert.DoesNotContain("sorry4", output.ToString());
    }

    [Fact]
    public void ApologiesUseAllThreeMessages()
    {
        Example.Build();
        // ErrorView is built right after Example.Build, so no Start or frame is needed. Sixty
        // rounds give each apology clip room to appear, and the test expects Reset between rounds
        // to keep the run from ever reaching sorry4.
        ErrorView errorView = new ErrorView();
        for (int i = 0; i < 60; i++)
        {
            errorView.Show();
            errorView.Reset();
        }
        Assert.Contains("sorry1", output.ToString());
        Assert.Contains("sorry2", output.ToString());
        Assert.Contains("sorry3", output.ToString());
        Assert.DoesNotContain("sorry4", output.ToString());
    }

    [Fact]
    public void EnterOnAnEmptyFieldSendsNothingButAskingWithItApologises()
    {
        Start();
        // An empty line sends no question and leaves the field open. Closing with btnClose
        // afterwards is expected to show the apology view.
        string said = Act("tap btnKeyboard", "type inputQuery");
        Assert.DoesNotContain("question", said);
        Assert.True(Shown("inputQuery"));
        Act("tap btnClose");
        Assert.True(Shown("ErrorView"));
    }

    [Fact]
    public void SeveralMatchesNeedAChoiceBeforeTheAnswer()
    {
        Start();
        Act("tap btnKeyboard", "type inputQuery How is iron overload treated?");
        // Q5 and Q6 both match, so options appear and no answer is shown until one is chosen.
        // Submitting with none picked shows an error message instead.
        Assert.True(Shown("Q5") && Shown("Q6"));
        Assert.False(Shown("Description"));
        Act("tap btnSubmitChoice");
        Assert.True(Shown("SelectOptionErrorMessage"));
        Act("tap Q6");
        // After Q6 is picked, only the chosen option carries the active checkbox sprite.
        Assert.Equal("checked_active", GameObject.Find("Q6/Image").GetComponent<Image>().sprite.name);
        Assert.Equal("checked_inactive", GameObject.Find("Q5/Image").GetComponent<Image>().sprite.name);
        Assert.Contains("Jade speaks audio/6", Act("tap btnSubmitChoice"));
        Assert.Equal(Answer("Q6"), TextOf("Description"));
        Assert.False(Shown("Options"));
    }

    [Fact]
    public void HelpListsTopicsUnderTheirHeadingsAndAnswersTheChosenOne()
    {
        Start();
        Act("tap btnHelp");
        Transform list = GameObject.Find("QuestionListPanel").transform;
        // The first two children of the list panel are skipped, so the range starts at 2 and holds
        // childCount minus 2 names. Each H is a heading row.
        string[] shown = Enumerable.Range(2, list.childCount - 2).Select(i => list.GetChild(i).gameObject.name).ToArray();
        Assert.Equal(new[] { "H", "Q1", "Q2", "H", "Q3", "Q4", "H", "Q5", "Q6", "H", "Q7", "Q8" }, shown);
        // Child 8 is shown[6], the heading just before Q5 and Q6.
        Assert.Equal("Treatment", list.GetChild(8).GetComponentInChildren<Text>().text);
        Assert.Contains("Jade speaks audio/7", Act("tap Q7", "tap btnSubmitChoice"));
        Assert.Equal(Answer("Q7"), TextOf("Description"));
        Act("tap btnTransClose");
        Assert.True(Shown("btnKeyboard"));
    }

    [Fact]
    public void ChatAnswersEachMessageAndSendsNothingWhenEmpty()
    {
        Start();
        Act("tap btnMenu", "tap Chat");
        Assert.Equal("Hi!! I am Jadebot\nType in your message to chat with me on iron overload", TextOf("Bot/Text"));
        Act("type chatInputQuery What causes iron overload?", "type chatInputQuery hello", "type chatInputQuery", "tap chatSubmit");
        Transform panel = GameObject.Find("ChatPanel").transform;
        // Only active children past the first two are read. The empty line and the chatSubmit tap
        // must add no bubble, since the expected list ends with the reply to hello.
        string[] bubbles = Enumerable.Range(2, panel.childCount - 2).Where(i => panel.GetChild(i).gameObject.activeSelf)
            .Select(i => panel.GetChild(i).gameObject.name + ": " + panel.GetChild(i).GetComponentInChildren<Text>().text).ToArray();
        Assert.Equal(new[]
        {
            "Bot: Hi!! I am Jadebot\nType in your message to chat with me on iron overload",
            "User: What causes iron overload?", "Bot: " + Answer("Q2"),
            "User: hello", "Bot: Sorry, I am not sure I understand. I can only answer your queries related to Iron Overload."
        }, bubbles);
        Act("tap btnChatBack");
        Assert.False(Shown("ChatView"));
        Assert.True(Shown("btnKeyboard"));
    }

    [Fact]
    public void PrivacyTermsAndContactShowTheirPagesAndClose()
    {
        Start();
        Assert.Contains("LogGAEvent(View, privacy, click)", Act("tap btnMenu", "tap Privacy"));
        // look prints the open page's address and title. Once the page sends the close address, it
        // prints no page line at all.
        Assert.Contains("page file:///android_asset/privacy.html: Privacy policy", Act("look"));
        Act("tap btnPrivacyBack");
        Assert.True(Shown("btnKeyboard"));
        Assert.Contains("LogGAEvent(View, terms, click)", Act("tap btnMenu", "tap Terms"));
        Assert.Contains("page file:///android_asset/terms.html: Terms of use", Act("look"));
        Act("tap btnTermsBack");
        Assert.True(Shown("btnKeyboard"));
        Assert.Contains("LogGAEvent(View, contact, click)", Act("tap btnMenu", "tap ContactUs"));
        Assert.Contains("page file:///android_asset/contact.html: Contact us", Act("look"));
        Act("page uniwebview://close");
        Assert.DoesNotContain("page ", Act("look"));
        Assert.True(Shown("btnKeyboard"));
    }

    [Fact]
    public void RegistrationStoresTheNameAndEditProfileShowsIt()
    {
        Start(registered: false);
        // A name of only whitespace is refused and the form stays. With a real name, the form
        // closes and the registered preference becomes 1.
        Act("type inputName  ", "tap btnRegister");
        Assert.True(Shown("Registration"));
        Act("type inputName Sam", "tap btnRegister");
        Assert.False(Shown("Registration"));
        Assert.Equal(1, PlayerPrefs.GetInt("registered", 0));
        // A second Start reuses the preferences folder the constructor set for this test, which is
        // how the saved name reaches the edit form.
        Start();
        Act("tap btnMenu", "tap EditProfile");
        Assert.Equal("Sam", GameObject.Find("inputName").GetComponent<InputField>().text);
    }

    [Fact]
    public void MenuHidesTheCurrentViewAndCloseBringsItBack()
    {
        Start();
        Act("tap btnKeyboard", "tap btnMenu");
        // Opening the menu sets the panel's isHidden flag and hides the keyboard view. Close
        // clears the flag and brings the same view back.
        Assert.True(GameObject.Find("Home/Menu/Panel").GetComponent<Animator>().GetBool("isHidden"));
        Assert.False(Shown("inputQuery"));
        Act("tap Close");
        Assert.False(GameObject.Find("Home/Menu/Panel").GetComponent<Animator>().GetBool("isHidden"));
        Assert.True(Shown("inputQuery"));
    }

    [Fact]
    public void ViewManagerShowsOnlyKnownViewsAndKeepsTheActiveOne()
    {
        Example.Build();
        // Showing an unknown name returns null and leaves keyboard as the active view, so keyboard
        // is the view hidden and shown again.
        ViewManager views = new ViewManager();
        views.Show("keyboard");
        Assert.Null(views.Show("nothing"));
        views.HideActiveView();
        Assert.False(Shown("inputQuery"));
        views.ShowActiveView();
        Assert.True(Shown("inputQuery"));
    }

    [Fact]
    public void AnalyticsReachTheActivityOnAndroidOnly()
    {
        // The base constructor set the platform to Android, so this event is printed, with the
        // category page shown as View.
        GA.GoogleAnalytics.LogGAEvent("page", "home", "view");
        Assert.Contains("UnityPlayerActivity.LogGAEvent(View, home, view)", output.ToString().Trim());
        Application.platform = RuntimePlatform.LinuxPlayer;
        GA.GoogleAnalytics.LogGAEvent("page", "home", "view");
        // On Linux the second call prints nothing, so output still holds a single line.
        Assert.Single(output.ToString().Trim().Split('\n'));
    }
}
