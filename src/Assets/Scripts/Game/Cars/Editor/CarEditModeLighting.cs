using UnityEngine;

#if UNITY_EDITOR

    #if UNITY_5 || UNITY_5_3_OR_NEWER
    using UnityEditor;
    #endif

#endif

/// <summary>
/// A convenience script that applies dynamic lighting to cars while in scene view.
/// </summary>
[ExecuteInEditMode]
public class CarEditModeLighting : MonoBehaviour
{
	private CarVisuals Visuals = null;

	// Fields.
	private SplineLightingNode LightingNode = null;

    #if UNITY_EDITOR
	/// <summary>
	/// Updates the lights to match the scene view.
	/// </summary>
	void Update ()
	{
		if (LightingNode != null && Visuals == null)
		{
			if (Application.isPlaying)
			{
				Destroy( LightingNode );
			}
			else
			{
				DestroyImmediate( LightingNode );
			}
			
			LightingNode = null;
		}
		
		if (Visuals == null)
			Visuals = this.GetComponentInChildren<CarVisuals>();
		
		if (Visuals != null)
		{
			if (LightingNode == null)
			{
				LightingNode = Visuals.gameObject.GetComponent<SplineLightingNode>();
				
				if (LightingNode == null)
				LightingNode = Visuals.gameObject.AddComponent<SplineLightingNode>();
			}
			
			LightingNode.CaptureAmbientLightOnPlay = false;
			
			if (!Application.isPlaying)
			{
				LightingNode.HandleAsStaticLightingConfiguration();
				LightingNode.AmbientLight = RenderSettings.ambientLight * 2;
			}
		}
	}
	#endif //UNITY_EDITOR
}
