using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The effects: particle prefabs by name (this component's list), each spawned at the scene root
/// and removed once it has played (lifeTime seconds); one not in the list is a blank placeholder. Reached as ParticleSpawner.ParticlePool.
/// </summary>
public class ParticleSpawner : MonoBehaviour
{
	public static ParticleSpawner ParticlePool;

	public List<GameObject> particles = new List<GameObject> ();
	public float lifeTime = 2f;

	void Awake ()
	{
		ParticlePool = this;
	}

	public Transform Spawn (string particleName)
	{
		GameObject prefab = particles.Find (p => p.name == particleName);
		GameObject particle = prefab != null ? Instantiate (prefab) : new GameObject ();
		particle.name = particleName;
		Destroy (particle, lifeTime);
		return particle.transform;
	}
}
