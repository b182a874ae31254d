/*
 * Shows the terms page behind a back button. The page is loaded from the Android asset folder into
 * a UniWebView at construction. Both start hidden. Show reveals them and deactivates the Jade
 * object, and the back button hides them and raises OnClose.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
namespace Views
{
    public class TermsView : View
    {
        private Button backButton;
        private GameObject termsView;
        private GameObject jade;
        private UniWebView webView;
        public event UnityAction OnClose;
        public TermsView()
        {
            jade = GameObject.Find("Jade");
            backButton = GameObject.Find("btnTermsBack").GetComponent<Button>();
            backButton.gameObject.SetActive(false);
            backButton.onClick.AddListener(onBack);
            termsView = GameObject.Find("WebTerms");
            termsView.SetActive(false);
            RectTransform rt = termsView.GetComponent<RectTransform>();
            // Passing true is needed because the panel was deactivated just above.
            webView = termsView.GetComponentInChildren<UniWebView>(true);
            if (webView != null)
            {
                webView.SetShowSpinnerWhenLoading(false);
                // Fixed pixel insets leave 150 at the top and 50 at the bottom whatever the screen
                // height, unlike the proportional top inset of the privacy panel.
                webView.insets = new UniWebViewEdgeInsets(150, 0, 50, 0);
                webView.SetTransparentBackground(true);
                webView.OnReceivedMessage += webView_OnReceivedMessage;
                webView.backButtonEnable = false;
                webView.url = "file:///android_asset/terms.html";
                webView.Load();
            }
        }

        void webView_OnReceivedMessage(UniWebView webView, UniWebViewMessage message)
        {
            if (message.path == "contact")
            {

            }
        }

        public void Hide()
        {
            webView.Hide();
            backButton.gameObject.SetActive(false);
            termsView.SetActive(false);
        }
        public void Show()
        {
            webView.Show();
            backButton.gameObject.SetActive(true);
            termsView.SetActive(true);
            jade.SetActive(false);
        }
        /// <summary>
        /// Hides before raising OnClose, so a subscriber sees the panel already closed.
        /// </summary>
        private void onBack()
        {
            this.Hide();
            OnClose();
        }
    }
}
