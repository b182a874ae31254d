/*
 * Shows and hides the chat panel and its back button, both found by scene object name when
 * constructed and hidden at once; pressing back hides both and raises OnChatClose.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

namespace Views
{
    public class ChatView :View
    {
        public event UnityAction OnChatClose;

        private Button backButton;

        private GameObject chatView;

        public ChatView()
        {
            backButton = GameObject.Find("btnChatBack").GetComponent<Button>();
            chatView = GameObject.Find("ChatView");
            backButton.gameObject.SetActive(false);
            chatView.SetActive(false);
            backButton.onClick.AddListener(onBack);
        }

        void onBack()
        {
            this.Hide();
            // Hide runs first, so OnChatClose handlers see the panel already closed.
            this.OnChatClose();
        }

        public void Hide()
        {
            backButton.gameObject.SetActive(false);
            chatView.SetActive(false);
        }

        public void Show()
        {
            backButton.gameObject.SetActive(true);
            chatView.SetActive(true);
        }
    }
}
