/*
 * Turns a web page, loaded from the Android asset folder into a UniWebView at construction, into a
 * full-area contact panel that starts inactive. Show reveals the already loaded page and hides the
 * Jade object. The page closes itself by sending a message with the path "close", which hides the
 * panel and raises OnClose.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
namespace Views
{
    public class ContactView : View
    {
        private Button backButton;
        private GameObject contactView;
        private GameObject jade;
        private UniWebView webView;
        public event UnityAction OnClose;

        public ContactView()
        {
            jade = GameObject.Find("Jade");
            contactView = GameObject.Find("WebContact");          
            contactView.SetActive(false);
            RectTransform rt = contactView.GetComponent<RectTransform>();
            // The true argument includes inactive children, which is needed because the panel was
            // deactivated just above.
            webView = contactView.GetComponentInChildren<UniWebView>(true);
            if (webView != null)
            {
                webView.SetShowSpinnerWhenLoading(false);
                // Zero insets let the page fill the whole area.
                webView.insets = new UniWebViewEdgeInsets(0, 0, 0, 0);
                webView.SetTransparentBackground(true);
                webView.OnReceivedMessage += webView_OnReceivedMessage;
                webView.backButtonEnable = false;
                webView.url = "file:///android_asset/contact.html";
                webView.Load();
            }
        }

        void webView_OnReceivedMessage(UniWebView webView, UniWebViewMessage message)
        {
            if (message.path == "close")
            {
                this.Hide();
                OnClose();
            }
        }

        public void Hide()
        {
            webView.Hide();
            contactView.SetActive(false);
        }
        public void Show()
        {
            webView.Show();
            contactView.SetActive(true);
            jade.SetActive(false);
        }
    }
}
