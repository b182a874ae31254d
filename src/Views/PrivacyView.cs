/*
 * Shows the privacy page behind a back button. The page is loaded from the Android asset folder
 * into a UniWebView when the object is built. The panel and button start hidden. Show reveals them
 * and deactivates the Jade object, and the back button hides them again and raises OnClose.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
namespace Views
{
    public class PrivacyView : View
    {
        private Button backButton;
        private GameObject privacyView;
        private GameObject jade;
        private UniWebView webView;
        public event UnityAction OnClose;
        public PrivacyView()
        {
            jade = GameObject.Find("Jade");
            backButton = GameObject.Find("btnPrivacyBack").GetComponent<Button>();
            backButton.gameObject.SetActive(false);
            backButton.onClick.AddListener(onBack);
            privacyView = GameObject.Find("WebPrivacy");
            privacyView.SetActive(false);
            RectTransform rt = privacyView.GetComponent<RectTransform>();
            // Passing true finds the web view even though its parent was deactivated above.
            webView = privacyView.GetComponentInChildren<UniWebView>(true);
            if (webView != null)
            {
                webView.SetShowSpinnerWhenLoading(false);
                // The top inset is a tenth of the screen height in integer arithmetic, so a
                // 1920-pixel screen gives 192 and a 1335-pixel screen gives 133, while the bottom
                // inset stays at a fixed 50.
                int top = (Screen.height * 10)/100;
                Debug.Log("Screen Height : " + Screen.height);
                webView.insets = new UniWebViewEdgeInsets(top, 0, 50, 0);
                webView.SetTransparentBackground(true);
                webView.OnReceivedMessage += webView_OnReceivedMessage;
                webView.backButtonEnable = false;
                webView.url = "file:///android_asset/privacy.html";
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
            privacyView.SetActive(false);
        }
        public void Show()
        {
            webView.Show();
            backButton.gameObject.SetActive(true);
            privacyView.SetActive(true);
            jade.SetActive(false);
        }
        private void onBack()
        {
            this.Hide();
            OnClose();
        }
    }
}
