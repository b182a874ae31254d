/*
 * Holds the home screen's keyboard and microphone buttons and turns their clicks into the
 * OnKeyboard and OnMicrophone events. Show brings back the Jade object that other panels
 * deactivate, while Hide removes only the two buttons and leaves Jade visible.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
namespace Views
{
    public class HomeView : View
    {
        private Button btnKeyboard;
        private Button btnMic;
        private GameObject jade;
        public event UnityAction OnKeyboard;
        public event UnityAction OnMicrophone;

        public HomeView()
        {
            btnKeyboard = GameObject.Find("btnKeyboard").GetComponent<Button>();
            btnMic = GameObject.Find("btnMic").GetComponent<Button>();
            jade = GameObject.Find("Jade");
            btnKeyboard.onClick.AddListener(OnShowKeyboard);
            btnMic.onClick.AddListener(OnMic);
            jade.SetActive(true);
        }
        public void Show()
        {
            btnKeyboard.gameObject.SetActive(true);
            btnMic.gameObject.SetActive(true);
            jade.SetActive(true);
        }
        public void Hide()
        {
            btnKeyboard.gameObject.SetActive(false);
            btnMic.gameObject.SetActive(false);
        }


        /// <summary>
        /// Raises the event directly, so a subscriber must be attached before the button is
        /// clicked.
        /// </summary>
        private void OnMic()
        {
            OnMicrophone();
        }

        private void OnShowKeyboard()
        {
            OnKeyboard();
        }
    }
}
