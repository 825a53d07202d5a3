/*
 * Hooks the roulette panel's activation to RouletteManager: opening it subscribes the purchase
 * handler and closing it unsubscribes.
 */
using UnityEngine;
using I2.Loc;

public class RouletteViewer : MonoBehaviour
{
	void OnEnable()
	{
        SingletonObject<RouletteManager>.Instance.OpenWindow();
    }

    private void OnDisable()
    {
        SingletonObject<RouletteManager>.Instance.PanelClose();
    }
}
