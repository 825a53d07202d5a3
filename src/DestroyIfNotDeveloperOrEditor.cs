using UnityEngine;

public class DestroyIfNotDeveloperOrEditor : MonoBehaviour
{
    public void Awake()
    {
        // Always true here, so this object is always removed as soon as it wakes.
        bool developerMode = true;
        if (developerMode)
        {
            DestroyImmediate(gameObject);
        }
    }
}
