// Stand-in for the UniWebView asset, a native web view (a renderer) that can't run here, and for
// UniWebDemo, its demo page. Load checks that the bundled page exists; the host raises what a page
// does (ReceivedMessage, EvalJavaScriptFinished).
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

/// <summary>
/// The page's margins, for the renderer, which isn't here.
/// </summary>
public struct UniWebViewEdgeInsets
{
    public UniWebViewEdgeInsets(int aTop, int aLeft, int aBottom, int aRight)
    {
    }
}

/// <summary>
/// A uniwebview://path?key=value url that a page opened.
/// </summary>
public class UniWebViewMessage
{
    public string path;
    public Dictionary<string, string> args = new Dictionary<string, string>();

    public UniWebViewMessage(string rawMessage)
    {
        string[] parts = rawMessage.Substring(rawMessage.IndexOf("://") + 3).Split('?');
        path = Uri.UnescapeDataString(parts[0].TrimEnd('/'));
        if (parts.Length > 1)
        {
            foreach (string pair in parts[1].Split('&'))
            {
                string[] keyValue = pair.Split('=');
                args[Uri.UnescapeDataString(keyValue[0])] = keyValue.Length > 1 ? Uri.UnescapeDataString(keyValue[1].Replace('+', ' ')) : string.Empty;
            }
        }
    }
}

public class UniWebView : MonoBehaviour
{
    private const string BundledPages = "file:///android_asset/";

    public delegate void LoadCompleteDelegate(UniWebView webView, bool success, string errorMessage);
    public delegate void ReceivedMessageDelegate(UniWebView webView, UniWebViewMessage message);
    public delegate void EvalJavaScriptFinishedDelegate(UniWebView webView, string result);

    public event LoadCompleteDelegate OnLoadComplete;
    public event ReceivedMessageDelegate OnReceivedMessage;
    public event EvalJavaScriptFinishedDelegate OnEvalJavaScriptFinished;

    public string url;
    public UniWebViewEdgeInsets insets;
    public bool backButtonEnable = true;

    public bool isShown { get; private set; }

    /// <summary>
    /// The full path of the page that a bundled url names, in StreamingAssets.
    /// </summary>
    public string PagePath
    {
        get { return url != null && url.StartsWith(BundledPages) ? Path.Combine(Application.streamingAssetsPath, url.Substring(BundledPages.Length)) : null; }
    }

    public void SetShowSpinnerWhenLoading(bool show)
    {
    }

    public void SetTransparentBackground(bool transparent)
    {
    }

    public void Load()
    {
        bool found = PagePath != null && File.Exists(PagePath);
        if (OnLoadComplete != null)
        {
            OnLoadComplete(this, found, found ? null : "no bundled page at " + url);
        }
    }

    public void Show()
    {
        isShown = true;
    }

    public void Hide()
    {
        isShown = false;
    }

    public void EvaluatingJavaScript(string javaScript)
    {
        Console.WriteLine("Page runs " + javaScript);
    }

    /// <summary>
    /// The page opened a uniwebview:// url.
    /// </summary>
    public void ReceivedMessage(string rawMessage)
    {
        if (OnReceivedMessage != null)
        {
            OnReceivedMessage(this, new UniWebViewMessage(rawMessage));
        }
    }

    /// <summary>
    /// The script that EvaluatingJavaScript ran returned result.
    /// </summary>
    public void EvalJavaScriptFinished(string result)
    {
        if (OnEvalJavaScriptFinished != null)
        {
            OnEvalJavaScriptFinished(this, result);
        }
    }
}

public class UniWebDemo : MonoBehaviour
{
    public void ShowAlertInWebview(float time, bool first)
    {
        Console.WriteLine("Demo page alert: " + (first ? "first hit" : "hit") + " after " + time.ToString("0.00") + " s");
    }
}
