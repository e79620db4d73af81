/*
 * Each frame, drifts the material's wave vector, pushing x up and y down by small random amounts.
 */
using System;

[Serializable]
public class WindWaveAnimator : UnityEngine.MonoBehaviour
{
    public virtual void Start()
    {
    }

    public virtual void Update()
    {
        UnityEngine.Vector4 vector = renderer.material.GetVector("_WaveAndDistance");
        // The step scales with w; for example, w = 1 and deltaTime = 0.02 gives at most 0.002.
        vector.x += UnityEngine.Time.deltaTime * 0.1F * vector.w * UnityEngine.Random.value;
        vector.y -= UnityEngine.Time.deltaTime * 0.1F * vector.w * UnityEngine.Random.value;
        renderer.material.SetVector("_WaveAndDistance", vector);
    }
}
