/*
 * Lazily creates one shared object that asks Android's OpenGL ES 2.0 API, through Java interop,
 * how many texture units vertex shaders may use.
 */
using UnityEngine;

public class GraphicsInfo
{

    private static GraphicsInfo instance;

    public int GL_MAX_VERTEX_TEXTURE_IMAGE_UNITS = 99;

    private GraphicsInfo()
    {
        // Any failure in the query, such as Java interop being unavailable, is swallowed and
        // leaves the default of 99.
        try
        {
            GetInfo();
        }
        catch (System.Exception )
        {
        }
    }

    public static GraphicsInfo Instance
    {
        get 
        {
            if (instance == null)
                instance = new GraphicsInfo();

            return instance; 
        }
    }
    


    public void GetInfo()
    {
        using (AndroidJavaClass gles = new AndroidJavaClass("android.opengl.GLES20"))
            using (AndroidJavaClass intBuffer = new AndroidJavaClass("java.nio.IntBuffer"))
            {
                // glGetIntegerv writes into a one-element IntBuffer, which is read back at index
                // 0.
                AndroidJavaObject java_buf = intBuffer.CallStatic<AndroidJavaObject>("allocate", 1);
                int maxUnitsParam = gles.GetStatic<int>("GL_MAX_VERTEX_TEXTURE_IMAGE_UNITS");
                gles.CallStatic("glGetIntegerv", new object[] { maxUnitsParam, java_buf });
                GL_MAX_VERTEX_TEXTURE_IMAGE_UNITS = java_buf.Call<int>("get", 0);

            }
    }
}
