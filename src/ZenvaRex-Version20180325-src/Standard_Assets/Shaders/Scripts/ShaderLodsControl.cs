using UnityEngine;


[ExecuteInEditMode]
public class ShaderLodsControl : MonoBehaviour
{
    // Here so we can be called by Unity events.
    public void SetLod(int lod)
    {
        // Each of these methods forwards unchanged, so the static state in ShaderLods is shared by
        // every instance.
        ShaderLods.SetLod(lod);
    }
    
    // Here so we can be called by Unity events.
    public void EnableParticleShading(bool enable)
    {
        ShaderLods.EnableParticleShading(enable);
    }
    
    // Here so we can be called by Unity events.
    public void EnableReflectionCubemapBlending(bool enable)
    {
        ShaderLods.EnableReflectionCubemapBlending(enable);
    }
    
    public void SetMaxSpecularLights(int max)
    {
        // This sets NumSpecularLights, the upper bound that ShaderWarmup loops to.
        ShaderLods.SetNumSpecularLights(max);
    }
}
