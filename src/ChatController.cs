/*
 * Sends typed chat text to every client through an RPC on the network object manager, and spawns
 * message rows under the message layer when asked to show one. ShowInputField and SendChatMessage
 * swap the input field and the chat button, so after either call only one of them is visible.
 */
using Photon;
using UnityEngine;
using UnityEngine.UI;

public class ChatController : Photon.MonoBehaviour {
    public static ChatController Instance;

    public Transform messageLayer;
    public GameObject messagePrefab;
    public Text InputText;
    public InputField inputField;
    public AudioClip MessageSound;
    public Button ChatButton;

    void Awake() {
        Instance = this;
    }

    /// <summary>
    /// Empty text sends nothing, but the field is still cleared and hidden and the chat button
    /// restored.
    /// </summary>
    public void SendChatMessage() {

        string message = inputField.text;

        if (message != string.Empty) {
            NetworkObjectManager.instance.RPC("OnGetChatMessage", PhotonTargets.All,
                message, NetworkManager.Instance.LocalPlayer.photonView.ownerId);

        }
        
        inputField.text = string.Empty;
        inputField.gameObject.SetActive(false);
        ChatButton.gameObject.SetActive(true);
    }

    public void ShowChatMessage(string chatMessage, Color color) {
        var messageObject = Instantiate(messagePrefab, messageLayer, false);
        var message = messageObject.GetComponent<ChatMessageController>();
        message.SetAsPlainText(chatMessage, color);
    }
    public void ShowInputField() {
        inputField.gameObject.SetActive(true);
        inputField.Select();
        inputField.ActivateInputField();
        ChatButton.gameObject.SetActive(false);
    }

}
