/*
 * Drives a single shared dialog whose content changes with each Show call. Every public Show
 * method goes through Show, which resets the stored callbacks and hides the optional panels. The
 * caller then enables the input, currency or item panel it needs. Button handlers read the stored
 * action, hide and clear the window, and only then run the action. That order lets an action open
 * the next message without having it wiped. shownCount counts Show calls, so OkButton can tell
 * whether a validator opened another message.
 */
using System;
using I2.Loc;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The shared message window: info, yes/no request, double price, rewards and text input. A new
/// message replaces the one shown; a button hides the window, then runs its action.
/// </summary>
public class MessageBoxManager : SingletonObject<MessageBoxManager>
{
    /// <summary>Checks the entered text; false keeps the window open with the error shown.</summary>
    public delegate bool InputValidatorDelegate(string input, out string error);

    public GameObject window;
    public Text titleText;
    public Text messageText;

    public Button okButton;
    public Text okButtonText;
    public Button cancelButton;
    public Text cancelButtonText;

    [Header("Input")]
    public GameObject inputPanel;
    public InputField inputField;
    public Text inputPlaceholder;
    public Text errorText;

    [Header("Rewards and prices")]
    public GameObject currencyPanel;
    public CurrencyDrawable[] currencyDrawables;
    public GameObject itemPanel;
    public Image itemIcon;
    public Text itemCountText;

    /// <summary>
    /// Only one message exists at a time, so these fields always belong to the message currently
    /// shown.
    /// </summary>
    private Action okAction;
    private Action cancelAction;
    private Action<string> inputAction;
    private InputValidatorDelegate validator;
    private int shownCount;

    protected override void Awake()
    {
        base.Awake();
        okButton.onClick.AddListener(OkButton);
        cancelButton.onClick.AddListener(CancelButton);
        // Listeners are added once here, and the later Show calls change only the stored actions
        // they call.
        window.SetActive(false);
    }

    public void ShowMessageInfo(string title, string text, Action ok, string okTerm)
    {
        Show(title, text, ok, okTerm, null, null);
    }

    public void ShowRequestMessage(string title, string text, Action yes)
    {
        // The empty cancel action is what makes the NO button appear. Pressing it only closes the
        // window.
        Show(title, text, yes, "common/YES", () => { }, "common/NO");
    }

    public void ShowDoublePriceRequestMessage(string title, string text, Action ok, Action cancel,
        CurrencyCost firstPrice, CurrencyCost secondPrice, string okTerm, string cancelTerm)
    {
        Show(title, text, ok, okTerm, cancel, cancelTerm);
        // The first price goes to the first currency drawable and the second to the next. Any
        // remaining drawables are drawn empty.
        DrawCurrencies(new[] { firstPrice, secondPrice });
    }

    public void ShowCurrencyReward(CurrencyCost[] rewards, Action ok, string okTerm)
    {
        ShowCurrencyReward(ScriptLocalization.Get("common/Reward"), rewards, ok, okTerm);
    }

    public void ShowCurrencyReward(string title, CurrencyCost[] rewards, Action ok, string okTerm)
    {
        Show(title, string.Empty, ok, okTerm, null, null);
        DrawCurrencies(rewards);
    }

    public void ShowItemReward(string title, Sprite icon, int count, Action ok)
    {
        Show(title, string.Empty, ok, "common/OK", null, null);
        itemPanel.SetActive(true);
        itemIcon.sprite = icon;
        itemCountText.text = count.ToString();
    }

    public void ShowInputFieldWindow(string title, string text, string placeholder, Action<string> ok, Action cancel,
        InputValidatorDelegate inputValidator, string okTerm, string cancelTerm, string defaultText)
    {
        // The OK action is null, because inputAction takes its place. A null cancel becomes an
        // empty action, so the cancel button always shows.
        Show(title, text, null, okTerm, cancel ?? (() => { }), cancelTerm);
        inputAction = ok;
        validator = inputValidator;
        inputPanel.SetActive(true);
        inputPlaceholder.text = placeholder;
        // The field starts with the given default text, or empty when that is null, and any
        // earlier error is cleared.
        inputField.text = defaultText ?? string.Empty;
        errorText.text = string.Empty;
    }

    public void OkButton()
    {
        if (inputAction != null)
        {
            string input = inputField.text.Trim();
            string error;
            // This records which message is shown before the validator runs, so the check after it
            // can detect a new Show.
            int shown = shownCount;
            if (validator != null && !validator(input, out error))
            {
                // The validator may have opened another message itself; that one stays.
                if (shown == shownCount) errorText.text = error;
                return;
            }
            // The action is copied first because Hide clears inputAction. The input sent to it is
            // the trimmed text.
            var action = inputAction;
            Hide();
            action(input);
            return;
        }
        // Running the action after Hide lets it show a new message that stays open.
        var ok = okAction;
        Hide();
        if (ok != null) ok();
    }

    public void CancelButton()
    {
        var cancel = cancelAction;
        Hide();
        if (cancel != null) cancel();
    }

    private void Show(string title, string text, Action ok, string okTerm, Action cancel, string cancelTerm)
    {
        // Each call raises the counter, which is how OkButton knows a new message replaced this
        // one.
        shownCount++;
        okAction = ok;
        cancelAction = cancel;
        // Input mode is cleared on every Show. ShowInputFieldWindow sets it again after calling
        // Show.
        inputAction = null;
        validator = null;

        titleText.text = title;
        messageText.text = text;
        okButtonText.text = ScriptLocalization.Get(okTerm);
        // The cancel button shows only for messages that give a cancel action.
        cancelButton.gameObject.SetActive(cancel != null);
        if (cancel != null) cancelButtonText.text = ScriptLocalization.Get(cancelTerm);

        inputPanel.SetActive(false);
        currencyPanel.SetActive(false);
        itemPanel.SetActive(false);
        window.SetActive(true);
    }

    private void DrawCurrencies(CurrencyCost[] costs)
    {
        currencyPanel.SetActive(true);
        for (int i = 0; i < currencyDrawables.Length; i++)
        {
            // Drawables past the end of costs get null and show no currency. Extra costs beyond
            // the drawables are not drawn.
            currencyDrawables[i].Draw(i < costs.Length ? costs[i] : null);
        }
    }

    private void Hide()
    {
        okAction = null;
        cancelAction = null;
        inputAction = null;
        validator = null;
        window.SetActive(false);
    }
}
