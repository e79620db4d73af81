/*
 * Sets the default animation clip's playback speed once, to a random value between the two
 * inspector fields.
 */
using System;

[Serializable]
public class INF_animSpeedRandomizer1 : UnityEngine.MonoBehaviour
{
    public float minSpeed;

    public float maxSpeed;

    public INF_animSpeedRandomizer1()
    {
        minSpeed = 0.7F;
        maxSpeed = 1.5F;
    }

    public virtual void Start()
    {
        // Float Range includes both ends, so defaults give speeds from 0.7 to 1.5.
        animation[animation.clip.name].speed = UnityEngine.Random.Range(minSpeed, maxSpeed);
    }
}
