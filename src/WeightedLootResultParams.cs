/*
 * Component holding a single integer amount as a serialized field.
 */
using UnityEngine;

public class WeightedLootResultParams : MonoBehaviour
{
    public int amount;
}
