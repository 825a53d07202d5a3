/*
 * Animates a panel's height between its starting height and expendHeight at speed units per
 * second, driven by a four-state machine. Switch starts growing only from small and shrinking only
 * from big, so calls made during an animation are ignored. The dot panel is hidden from the start
 * of growth until shrinking ends.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class GrowablePanel : MonoBehaviour {
    private enum State { small, growing, big, shrinking }
    public float expendHeight;
    public float speed;

    public GameObject dotPanel;
    public Text text;

    float startY;
    float startH;

    State state;

    void Start() {
        startY = transform.position.y;
        startH = ((RectTransform) transform).rect.height;
        startY -= startH/2;
    }

    public void Switch() {
        if (state == State.small) {
            dotPanel.SwitchActive(false);
            state = State.growing;
        } else if (state == State.big) {
            state = State.shrinking;
        }
    }

    void Update() {        
        if (state == State.growing) {
            var currentH = ((RectTransform) transform).rect.height + speed*Time.deltaTime;
            ((RectTransform) transform).SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, currentH);
            
            // The state flips once the height reaches expendHeight. The size set in this frame may
            // pass it by up to one frame's growth, because it is not clamped.
            if (expendHeight <= currentH) {
                state = State.big;
            }
        } else if (state == State.shrinking) {
            var currentH = ((RectTransform) transform).rect.height - speed * Time.deltaTime;
            ((RectTransform) transform).SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, currentH);

            if (startH >= currentH) {
                state = State.small;
                dotPanel.SwitchActive(true);
            }
        }
    }

}
