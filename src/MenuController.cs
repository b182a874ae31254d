/*
 * Finds the side menu's seven buttons by name and binds each one to a handler. Each handler raises
 * OnMenuChoice with a Menu value and then plays the panel's close animation. The animator starts
 * disabled, and onClose enables it and sets isHidden to false.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

public class MenuController : MonoBehaviour
{
    private Button menuEditProfile;
    private Button menuChatWithJade;
    private Button menuMedicines;
    private Button menuPrivacy;
    private Button menuTerms;
    private Button menuContact;
    private Button menuClose;
    /// <summary>
    /// The event is invoked directly, so a subscriber must be attached before any menu button is
    /// clicked.
    /// </summary>
    public event UnityAction<Menu> OnMenuChoice;
    Animator menuAnimator;
    
    void Start()
    {
        menuEditProfile = GameObject.Find("EditProfile").GetComponent<Button>();
        menuChatWithJade = GameObject.Find("Chat").GetComponent<Button>();
        menuMedicines = GameObject.Find("Medicines").GetComponent<Button>();
        menuPrivacy = GameObject.Find("Privacy").GetComponent<Button>();
        menuTerms = GameObject.Find("Terms").GetComponent<Button>();
        menuContact = GameObject.Find("ContactUs").GetComponent<Button>();
        menuClose = GameObject.Find("Close").GetComponent<Button>();

        menuEditProfile.onClick.AddListener(onEditProfile);
        menuChatWithJade.onClick.AddListener(onChatWithJade);
        menuMedicines.onClick.AddListener(onMedicines);
        menuPrivacy.onClick.AddListener(onPrivacy);
        menuTerms.onClick.AddListener(onTerms);
        menuContact.onClick.AddListener(onContact);
        menuClose.onClick.AddListener(onMenuClose);

        menuAnimator = GameObject.Find("Panel").GetComponent<Animator>();
        // Disabled at start so the panel keeps its initial pose until a handler enables the
        // animator.
        menuAnimator.enabled = false;
    }

    private void onContact()
    {
        // The choice is raised before the close animation starts, so the subscriber's view switch
        // happens first.
        OnMenuChoice(Menu.Contact);
        onClose();
    }

    private void onTerms()
    {
        OnMenuChoice(Menu.Terms);
        onClose();
    }

    private void onPrivacy()
    {
        OnMenuChoice(Menu.Privacy);
        onClose();
    }

    private void onMenuClose()
    {
        OnMenuChoice(Menu.Exit);
        onClose();
    }
    private void onClose()
    {
        menuAnimator.enabled = true;
        menuAnimator.SetBool("isHidden", false);
    }

    private void onMedicines()
    {
        OnMenuChoice(Menu.Medicine);
        onClose();
    }

    private void onChatWithJade()
    {
        OnMenuChoice(Menu.Chat);
        onClose();
    }

    private void onEditProfile()
    {
        OnMenuChoice(Menu.EditProfile);
        onClose();
    }

    void Update()
    {

    }
}
