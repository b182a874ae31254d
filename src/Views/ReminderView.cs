using System;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using System.Runtime.InteropServices;

namespace Views
{
    public class ReminderView : View
    {
        private Button backButton;
        private GameObject reminderView;
        private GameObject jade;
        private UniWebView webView;
        public event UnityAction OnClose;
        [DllImport("__Internal")]
        private static extern void ManageEvents(string json);
        public string currentPage = "home";
        public ReminderView()
        {
            try
            {
                jade = GameObject.Find("Jade");
                backButton = GameObject.Find("btnReminderBack").GetComponent<Button>();
                backButton.gameObject.SetActive(false);
                backButton.onClick.AddListener(onBack);
                reminderView = GameObject.Find("Reminder");
                RectTransform rt = reminderView.GetComponent<RectTransform>();
                webView = reminderView.GetComponentInChildren<UniWebView>();
                if (webView != null)
                {
                    webView.SetShowSpinnerWhenLoading(false);
                    int top = (Screen.height * 10) / 100;
                    Debug.Log("Screen height : " + Screen.height + " , calculated top : " + top);
                    webView.insets = new UniWebViewEdgeInsets(top, 0, 50, 0);
                    webView.SetTransparentBackground(true);
                    webView.OnLoadComplete += webView_OnLoadComplete;
                    webView.OnReceivedMessage += webView_OnReceivedMessage;
                    webView.OnEvalJavaScriptFinished += webView_OnEvalJavaScriptFinished;
                    webView.backButtonEnable = false;
                    webView.url = "file:///android_asset/index.html";
                    webView.Load();
                }
            }
            catch (Exception e)
            {
                Debug.LogError(e.Message);
                Debug.LogError(e.StackTrace);
            }
        }

        void webView_OnEvalJavaScriptFinished(UniWebView webView, string result)
        {
            if (!string.IsNullOrEmpty(result) && result != "true")
            {
                if (Application.platform == RuntimePlatform.Android)
                {
                    AndroidJavaObject obj = new AndroidJavaObject("com.dalrirex.pharma.uae.ironcounsellor.ext.UnityPlayerActivity");
                    obj.Call("ManageEvents", result);
                }
                else if (Application.platform == RuntimePlatform.IPhonePlayer)
                {
                    #if UNITY_IOS
                    ManageEvents (result);
                    #endif
                }
            }
        }

        void webView_OnReceivedMessage(UniWebView webView, UniWebViewMessage message)
        {
            if (message.path == "reminder")
            {
                var type = message.args["type"];
                if (type == "page")
                {
                    currentPage = message.args["loc"];
                }
                else if (type == "add")
                {
                    var ctxid = message.args["ctxid"];
                    webView.EvaluatingJavaScript("getMedicine('" + EscapeJs(ctxid) + "','add')");
                }
                else if (type == "edit")
                {
                    var ctxid= message.args["ctxid"];
                    webView.EvaluatingJavaScript("getMedicine('" + EscapeJs(ctxid) + "', 'edit')");
                }
                else if (type == "delete")
                {
                    var ctxid= message.args["ctxid"];
                    webView.EvaluatingJavaScript("getMedicine('" + EscapeJs(ctxid) + "','delete')");
                }
            }
        }

        void webView_OnLoadComplete(UniWebView webView, bool success, string errorMessage)
        {
            Debug.Log("Page load : " + (success ? "succeeded." : "failed with error " + errorMessage));
        }

        public void Hide()
        {
            webView.Hide();
            backButton.gameObject.SetActive(false);
            reminderView.SetActive(false);
        }
        public void Show()
        {
            webView.Show();
            backButton.gameObject.SetActive(true);
            reminderView.SetActive(true);
            jade.SetActive(false);
        }
        public void SetReminder(string json)
        {
            webView.EvaluatingJavaScript("onReminder('" + EscapeJs(json) + "')");
        }

        private static string EscapeJs(string value)
        {
            if (value == null)
            {
                return value;
            }
            return value.Replace("\\", "\\\\").Replace("'", "\\'");
        }

        private void onBack()
        {
            if (currentPage != "home")
            {
                webView.EvaluatingJavaScript("onBack()");
            }
            else
            {
                this.Hide();
                OnClose();
            }
        }
    }
}
