/*
 * Lets the user type a query and hands the text to subscribers through OnKeyboardQuery, either
 * when editing ends with text or when the close button is pressed. The back button instead hides
 * the panel and raises OnClose. Show clears and focuses the field, so each opening starts with
 * empty input.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using UnityEngine.SceneManagement;
namespace Views
{
    public class KeyboardView : View
    {

        private Button btnClose;
        private Image imgKeyboardView;
        private InputField inputText;
        private GameObject jade;
        private Button backButton;
        
        public event UnityAction<string> OnKeyboardQuery;
        public event UnityAction OnClose;

        public KeyboardView()
        {
            backButton = GameObject.Find("btnKeyboardBack").GetComponent<Button>();
            btnClose = GameObject.Find("btnClose").GetComponent<Button>();
            imgKeyboardView = GameObject.Find("KeyboardView").GetComponent<Image>();
            inputText = GameObject.Find("inputQuery").GetComponent<InputField>();
            inputText.onEndEdit.AddListener(OnEndEdit);
            inputText.text = string.Empty;
            jade = GameObject.Find("Jade");
           
            imgKeyboardView.gameObject.SetActive(false);
            backButton.gameObject.SetActive(false);
            backButton.onClick.AddListener(onBack);

            btnClose.onClick.AddListener(OnCloseKeyboard);

            imgKeyboardView.gameObject.SetActive(false);
        }

        private void onBack()
        {
            this.Hide();
            OnClose();
        }

        /// <summary>
        /// Editing that ends with an empty field sends nothing, so dismissing the on-screen
        /// keyboard without typing does not submit a query.
        /// </summary>
        private void OnEndEdit(string inputQuery)
        {
            if (!string.IsNullOrEmpty(inputQuery))
            {
                OnCloseKeyboard();
            }
        }
        public void Show()
        {
            inputText.text = string.Empty;
            inputText.ActivateInputField();
            imgKeyboardView.gameObject.SetActive(true);
            backButton.gameObject.SetActive(true);
        }
        public void Hide()
        {
            imgKeyboardView.gameObject.SetActive(false);
            backButton.gameObject.SetActive(false);
        }
        /// <summary>
        /// Passes whatever the field holds, which may be empty, since this path does not check the
        /// text.
        /// </summary>
        private void OnCloseKeyboard()
        {
            OnKeyboardQuery(inputText.text);
        }
    }
}
