/*
 * Runs a text chat. Start hides the Bot and User template bubbles and posts a greeting clone. Each
 * submitted line then adds a user bubble plus a bot bubble holding Selector's best answer or a
 * fixed fallback. Submitting also sets bScroll, and Update then grows ChatPanel's height to fit
 * the new bubbles and steps the vertical scrollbar down until it reaches 0, which clears the flag.
 */
using UnityEngine;
using UnityEngine.UI;
using SentenceSelector;

public class ChatController : MonoBehaviour {

    Button querySubmit;
    private GameObject botMessage;
    private GameObject userMessage;
    InputField userInput;
    GameObject chatPanel;
    ScrollRect chatScroll;
    /// <summary>
    /// Set by onSubmit and cleared by Update once the scrollbar reaches the bottom.
    /// </summary>
    bool bScroll;
    GameObject botmsg;
    GameObject usermsg;
    RectTransform panelRect;
    /// <summary>
    /// ChatPanel's height is captured at submit time, before the canvas update, and Update adds the
    /// new bubble heights to it.
    /// </summary>
    float panelHeight;

    /// <summary>
    /// This amount is taken off the scrollbar value each frame. The value runs from 1 at the top to
    /// 0 at the bottom, so starting from 1 it reaches the bottom in two frames.
    /// </summary>
    private float speed = 0.5f;

    void Start()
    {
        querySubmit = GameObject.Find("chatSubmit").GetComponent<Button>();
        querySubmit.onClick.AddListener(onSubmit);
        userInput = GameObject.Find("chatInputQuery").GetComponent<InputField>();
        userInput.text = string.Empty;
        userInput.onEndEdit.AddListener(OnEndEdit);
        chatPanel = GameObject.Find("ChatPanel");
        chatScroll = GameObject.Find("ChatScrollContent").GetComponent<ScrollRect>();
        panelRect = chatPanel.GetComponent<RectTransform>();
        botMessage = GameObject.Find("Bot");
        // The templates are deactivated so that only clones appear. Each clone copies that
        // inactive state, which is why every Instantiate is followed by SetActive(true).
        botMessage.SetActive(false);
        userMessage = GameObject.Find("User");
        userMessage.SetActive(false);

        botmsg = Instantiate(botMessage);
        botmsg.SetActive(true);
        botmsg.transform.parent = chatPanel.transform;
        botmsg.transform.localScale = new Vector3(1f, 1f, 1f);
        botmsg.transform.SetAsLastSibling();
        botmsg.GetComponentInChildren<Text>().text = "Hi!! I am Jadebot\nType in your message to chat with me on iron overload";
    }
    void OnEndEdit(string inputQuery)
    {
        // onEndEdit also fires when the field loses focus, so empty input is skipped here and
        // again in onSubmit.
        if (!string.IsNullOrEmpty(inputQuery))
        {
            onSubmit();
        }
    }

    void onSubmit()
    {
        if (string.IsNullOrEmpty(userInput.text))
            return;
        usermsg = Instantiate(userMessage);
        usermsg.SetActive(true);
        usermsg.GetComponentInChildren<Text>().text = userInput.text;
        usermsg.transform.SetParent(chatPanel.transform);
        usermsg.transform.localScale = new Vector3(1f, 1f, 1f);
        // A shared Selector is used with an empty argument. Any status other than NoMatch is
        // assumed to carry at least one report, and the first report's Answer is shown.
        MatchResult result = Selector.Instance(string.Empty).FindMatchingQuestion(userInput.text);
        botmsg = Instantiate(botMessage);
        botmsg.SetActive(true);
        botmsg.transform.SetParent(chatPanel.transform);
        botmsg.transform.localScale = new Vector3(1f, 1f, 1f);
        // Moving the bot bubble to the last sibling keeps it below the user bubble in the panel's
        // layout order.
        botmsg.transform.SetAsLastSibling();
        if (result.Status != MatchStatus.NoMatch)
        {
            botmsg.GetComponentInChildren<Text>().text = result.Reports[0].Answer;
        }
        else
        {
            botmsg.GetComponentInChildren<Text>().text = "Sorry, I am not sure I understand. I can only answer your queries related to Iron Overload.";
        }
        bScroll = true;
        userInput.text = string.Empty; 
        panelHeight = chatPanel.GetComponent<RectTransform>().rect.height;
        Canvas.ForceUpdateCanvases();

    }

    // Update is called once per frame
    void Update()
    {

        if (bScroll) {
            var botMsgHeight = botmsg.GetComponent<RectTransform>().rect.height;
            var userMsgHeight = usermsg.GetComponent<RectTransform>().rect.height;
            // Example: with panelHeight 400, bubbles of 60 and 80, and a current height of 450,
            // diffHeight is 90 and the panel becomes 540 tall.
            if (panelHeight + botMsgHeight + userMsgHeight > panelRect.rect.height)
            {
                float diffHeight = panelHeight + botMsgHeight + userMsgHeight - panelRect.rect.height;
                panelRect.sizeDelta = new Vector2(panelRect.rect.width, panelRect.rect.height + diffHeight);
                Debug.Log("Diff height : " + ((panelHeight + botMsgHeight + userMsgHeight) - panelRect.rect.height));
            }
        }
        
        if (chatScroll.verticalScrollbar.value > 0 && bScroll)
        {
            chatScroll.verticalScrollbar.value -= speed;
            if (chatScroll.verticalScrollbar.value <= 0)
                bScroll = false;
        }

        Canvas.ForceUpdateCanvases();
    }
}
