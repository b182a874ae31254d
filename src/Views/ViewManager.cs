/*
 * Keeps one instance of each screen view under a fixed string key and tracks the last one shown.
 * Show looks a view up, makes it active and shows it; an unknown name returns null and leaves the
 * active view unchanged. HideAll hides every view but keeps the active reference, so
 * ShowActiveView can restore it afterward. Both active-view methods do nothing before the first
 * successful Show.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace Views
{
    public class ViewManager
    {
        private Dictionary<string, View> views = new Dictionary<string, View>();
        private View activeView;

        public ViewManager()
        {
            // Keys must be distinct, because Dictionary.Add throws on a duplicate key.
            views.Add("transcript", new TranscriptView());
            views.Add("keyboard", new KeyboardView());
            views.Add("error", new ErrorView());
            views.Add("record", new RecordView());
            views.Add("chat", new ChatView());
            views.Add("reminder", new ReminderView());
            views.Add("privacy", new PrivacyView());
            views.Add("terms", new TermsView());
            views.Add("contact", new ContactView());
            views.Add("home", new HomeView());
        }

        public void HideAll()
        {
            foreach (var view in views.Values)
            {
                view.Hide();
            }
        }

        public View Show(string name)
        {
            View result = null;
            views.TryGetValue(name, out result);
            if (result != null)
            {
                activeView = result;
                result.Show();
            }
            return result;
        }

        public View GetView(string name)
        {
            View result = null;
            views.TryGetValue(name, out result);
            return result;
        }

        public void HideActiveView()
        { 
            if (activeView != null)
            { 
                activeView.Hide();
            }
        }

        public void ShowActiveView()
        {
            if (activeView != null)
            {
                activeView.Show();
            }
        }
    }
}
