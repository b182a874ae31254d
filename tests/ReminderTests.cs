using Xunit;

public class ReminderTests : AppTest
{
    [Fact]
    public void PageMessagesReachThePhoneAndDueRemindersReachThePage()
    {
        Start();
        Assert.Contains("LogGAEvent(View, reminder, click)", Act("tap btnMenu", "tap Medicines"));
        Assert.Contains("page file:///android_asset/index.html: Medicine reminders", Act("look"));
        // These page calls only report where the page is; the test expects nothing from them.
        Act("page uniwebview://reminder?type=page&loc=add", "page uniwebview://reminder?type=page&loc=home");
        Assert.Contains("Page runs getMedicine('17','add')", Act("page uniwebview://reminder?type=add&ctxid=17"));
        string medicine = "{\"id\":\"17\",\"name\":\"Deferasirox\",\"time\":\"08:00\",\"action\":\"add\"}";
        Assert.Contains("UnityPlayerActivity.ManageEvents(" + medicine + ")", Act("script " + medicine));
        // A script result of plain true is not passed to the phone.
        Assert.DoesNotContain("ManageEvents", Act("script true"));
        Assert.Contains("Page runs onReminder('{\"name\":\"Deferasirox\"}')", Act("phone ShowReminder {\"name\":\"Deferasirox\"}"));
        Act("page uniwebview://reminder?type=page&loc=edit");
        // While the page reports the edit location, back is forwarded to the page as onBack and
        // the reminder view stays. Back closes the view only at the home location.
        Assert.Contains("Page runs onBack()", Act("tap btnReminderBack"));
        Assert.True(Shown("btnReminderBack"));
        Act("page uniwebview://reminder?type=page&loc=home", "tap btnReminderBack");
        Assert.False(Shown("btnReminderBack"));
        Assert.True(Shown("btnKeyboard"));
    }
}
