using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The profile form: shown at the first start, and from the menu to edit what was stored. Also
/// holds the check-mark sprites that TranscriptView's choice lists use.
/// </summary>
public class Registration : MonoBehaviour
{
    public Sprite CheckedActive;
    public Sprite CheckedInactive;
    private InputField inputName;

    void Start()
    {
        inputName = GameObject.Find("inputName").GetComponent<InputField>();
        GameObject.Find("btnRegister").GetComponent<Button>().onClick.AddListener(OnRegister);
        if (PlayerPrefs.GetInt("registered", 0) == 1)
        {
            gameObject.SetActive(false);
        }
    }

    public void SetEditing()
    {
        inputName.text = PlayerPrefs.GetString("name", string.Empty);
    }

    private void OnRegister()
    {
        // An empty name submits nothing and keeps the form open.
        if (string.IsNullOrEmpty(inputName.text.Trim()))
        {
            return;
        }
        PlayerPrefs.SetString("name", inputName.text.Trim());
        PlayerPrefs.SetInt("registered", 1);
        PlayerPrefs.Save();
        gameObject.SetActive(false);
    }
}
