/*
 * Replays the assigned particle system on a repeating timer while the object is enabled, first
 * after StartDelay seconds and then every RepeatRate seconds.
 */
using UnityEngine;

public class TournamentParticleLooping : MonoBehaviour
{
    public ParticleSystem thisParticle;
    public float RepeatRate = 4f;
    public float StartDelay = 1f;

    public TournamentParticleLooping()
    {
    }

    void OnEnable()
    {
        InvokeRepeating("AniminateParticle", StartDelay, RepeatRate);
    }

    void OnDisable()
    {
        CancelInvoke("AniminateParticle");
    }

    private void AniminateParticle()
    {
        thisParticle.Play();
    }
}
