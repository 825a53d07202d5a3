/*
 * Lets a scene object carry a single CurrencyCost set in the inspector.
 */
using UnityEngine;

public class CurrencyCostPref : MonoBehaviour
{
	public CurrencyCost cost;
}
