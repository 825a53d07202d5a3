using UnityEngine;

public class DestroyIfNotDeveloperOrEditor : MonoBehaviour
{
    public void Awake()
    {
        // Kept in a development build or the editor; anywhere else it is removed as soon as it wakes.
        bool developerMode = Debug.isDebugBuild || Application.isEditor;
        if (!developerMode)
        {
            DestroyImmediate(gameObject);
        }
    }
}
