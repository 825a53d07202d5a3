using UnityEngine;

public class GraphicsInfo
{

    private static GraphicsInfo instance;

    /// <summary>
    /// Stays 99 when the query throws, so the capability is then assumed present.
    /// </summary>
    public int GL_MAX_VERTEX_TEXTURE_IMAGE_UNITS = 99;

    /// <summary>
    /// Exceptions are swallowed; the default value stands in that case.
    /// </summary>
    private GraphicsInfo()
    {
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
        using (AndroidJavaClass bas = new AndroidJavaClass("android.opengl.GLES20"))
            using (AndroidJavaClass rb = new AndroidJavaClass("java.nio.IntBuffer"))
            {
                // A one-int IntBuffer receives the glGetIntegerv result.
                AndroidJavaObject java_buf = rb.CallStatic<AndroidJavaObject>("allocate", 1);
                int onstant = bas.GetStatic<int>("GL_MAX_VERTEX_TEXTURE_IMAGE_UNITS");
                bas.CallStatic("glGetIntegerv", new object[] { onstant, java_buf });
                GL_MAX_VERTEX_TEXTURE_IMAGE_UNITS = java_buf.Call<int>("get", 0);

            }
    }
}
