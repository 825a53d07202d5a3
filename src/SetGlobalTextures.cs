using UnityEngine;
/// <summary>
/// Shader globals set here are shared by every material, so a later write to the same name anywhere
/// replaces them.
/// </summary>
public class SetGlobalTextures : MonoBehaviour
{
	public Texture2D globalTerrainTex;
	public Texture2D globalReflectTex;
	public Texture2D globalSkyTex;
	public Texture2D globalShoreTex;

	public float _WindSpeed = 1f;

	[Tooltip("RGB Color for ocean on LOD2.")]
	public Color globalOceanColor = Color.blue;
	public Color globalFogColor = Color.blue;

	[Tooltip("RGB Color for SubSurfaceScattering of ocean. Alpha is intensity of SSS.")]
	public Color globalSSSColor = Color.black;
	public float globalSSSDistortion = 1f;

	
	// Use this for initialization
	[ExecuteInEditMode]
    void Start ()
	{
        Shader.SetGlobalTexture("_GlobalTex", globalTerrainTex);

        Shader.SetGlobalTexture("_SSSky", globalSkyTex);
        
        Shader.SetGlobalFloat("_WindSpeed", _WindSpeed);

        Shader.SetGlobalTexture("_Skydome", globalReflectTex);

        Shader.SetGlobalTexture("_ShoreMap", globalShoreTex);
        Shader.SetGlobalColor("_OceanColor", globalOceanColor );

        RenderSettings.fogColor = globalFogColor;
        Camera.main.backgroundColor = globalOceanColor;

        Shader.SetGlobalColor("_SSS", globalSSSColor );
        Shader.SetGlobalFloat("_sssDistortion", globalSSSDistortion );

        RenderSettings.fogMode = FogMode.Linear;
        //If performance was not a concern we could use a nice horizon table lookup instead but for OpenGL ES2 it is important to avoid complex calculations i fragment shader. ES3 devices should work fine and should consider using something like this instead.
        Shader.EnableKeyword("TEX2DLOD_OFF");
        Shader.DisableKeyword("TEX2DLOD_ON");

       int texUnits = GraphicsInfo.Instance.GL_MAX_VERTEX_TEXTURE_IMAGE_UNITS;
		  // Zero vertex texture units means vertex shaders cannot sample textures, so the lookup
		  // stays off there and at quality 0.
		  if (texUnits != 0 && QualitySettings.GetQualityLevel() >= 1)
        {
            Shader.EnableKeyword("TEX2DLOD_ON");
            Shader.DisableKeyword("TEX2DLOD_OFF");
        }

        if( QualitySettings.GetQualityLevel() >= 2 )
		  {
			   //Set the graphics settings to match high quality settings.
            Shader.globalMaximumLOD = 300;
			   Debug.Log ("globalMaximumLOD = 300");
            QualitySettings.maximumLODLevel=0;
            Shader.EnableKeyword ("DYN_SHADOWS_ON");
            Shader.DisableKeyword("DYN_SHADOWS_OFF");
            Shader.DisableKeyword("AO_TEXCHANNEL_NONE");
        }
        else if( QualitySettings.GetQualityLevel() == 1 )
        {
            Shader.globalMaximumLOD = 200;
			   Debug.Log ("globalMaximumLOD = 200");
            QualitySettings.maximumLODLevel=1;
            Shader.DisableKeyword("AO_TEXCHANNEL_NONE");
            Shader.EnableKeyword ("AO_TEXCHANNEL_DAMAGE_ONLY");
		  }
		  else
		  {
				 // Subshaders with an LOD above 100 are skipped, leaving only the cheapest ones.
				 Shader.globalMaximumLOD = 100;
				 Debug.Log ("globalMaximumLOD = 100");
            // Level 2 means mesh LODs 0 and 1 are never used.
            QualitySettings.maximumLODLevel = 2;               
            //Disable shadows, require shader 3.0 and these will never improve the look of the ocean, always looks better in low quality.
            Shader.DisableKeyword("DYN_SHADOWS_ON");
				Shader.EnableKeyword("DYN_SHADOWS_OFF");  
            Shader.EnableKeyword("AO_TEXCHANNEL_NONE");
            Shader.DisableKeyword("AO_TEXCHANNEL_RED");
            Shader.DisableKeyword("AO_TEXCHANNEL_GREEN");
            Shader.DisableKeyword("AO_TEXCHANNEL_BLUE");
            Shader.DisableKeyword("AO_TEXCHANNEL_DAMAGE_ONLY");
		  }

    }

	/// <summary>
	/// Only the scattering values are refreshed each frame, so edits to them apply live; the rest
	/// keep their Start values.
	/// </summary>
	void Update()
	{
        Shader.SetGlobalColor("_SSS", globalSSSColor );
        Shader.SetGlobalFloat("_sssDistortion", globalSSSDistortion );
    }
}
