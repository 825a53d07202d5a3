/*
 * Lets JsonUtility parse a top-level JSON array by wrapping it in an object whose key matches the
 * Wrapper field.
 */
using UnityEngine;

public class JsonHelper {
    public static T[] getJsonArray<T>(string json)
    {
		string newJson = "{ \"array\": " + json + "}";
        Wrapper<T> wrapper = JsonUtility.FromJson<Wrapper<T>>(newJson);
        return wrapper.array;
    }

    [System.Serializable]
    private class Wrapper<T>
    {
        public T[] array;
    }
}
