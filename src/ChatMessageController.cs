/*
 * Fills one chat row's Text with plain, kill or death messages, and destroys the row about seven
 * seconds after it starts updating. Kill and death texts come from localized format strings and
 * are always yellow.
 */
using UnityEngine;
using UnityEngine.UI;

public class ChatMessageController : MonoBehaviour {

    Text textComponent;
    private float DeadTimer;

    void Awake() {
        textComponent = GetComponent<Text>();
    }

    void Start() {
    }

    /// <summary>
    /// Time builds up per frame, and once it exceeds 7 seconds the row's whole GameObject is
    /// removed.
    /// </summary>
    void Update() {
        DeadTimer += Time.deltaTime;
        if (DeadTimer > 7) {
            DeadTimer = 0;

            Destroy(gameObject);
            
        }

    }

    public void SetAsKillerText(string killerNickName, string victimNickName) {
        if (textComponent != null) {
            textComponent.text = string.Format(I2.Loc.ScriptLocalization.Get("PLAYER_KILLED_PLAYER"), killerNickName, victimNickName);
            textComponent.color = Color.yellow;
        }
    }

    public void SetAsSuicideText(string victimNickName) {
        if (textComponent != null) {
            textComponent.text = string.Format(I2.Loc.ScriptLocalization.Get("PLAYER_DIED"), victimNickName);
            textComponent.color = Color.yellow;
        }
    }

    /// <summary>
    /// All three setters do nothing if Awake found no Text component on this object.
    /// </summary>
    public void SetAsPlainText(string message, Color color) {
        if (textComponent != null) {
            textComponent.text = message;
            textComponent.color = color;
        }
    }

}
