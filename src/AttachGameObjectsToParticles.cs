using System.Collections.Generic;
using UnityEngine;

[RequireComponent(typeof(ParticleSystem))]
public class AttachGameObjectsToParticles : MonoBehaviour
{
    public GameObject m_Prefab;
    List<GameObject> m_Instances = new List<GameObject>();
    ParticleSystem m_ParticleSystem;
    ParticleSystem.Particle[] m_Particles;
    void Start()
    {
        m_ParticleSystem = GetComponent<ParticleSystem>();
        // Sized once from maxParticles; GetParticles fills at most this many, so raising
        // maxParticles later leaves the extra particles without a copy.
        m_Particles = new ParticleSystem.Particle[m_ParticleSystem.main.maxParticles];
    }

    void LateUpdate()
    {
        // GetParticles is allocation free because we reuse the m_Particles buffer between updates
        int numParticlesAlive = m_ParticleSystem.GetParticles(m_Particles);

        // Create objects as required
        while (m_Instances.Count < numParticlesAlive)
            m_Instances.Add(Instantiate(m_Prefab, m_ParticleSystem.transform));

        bool worldSimulation = (m_ParticleSystem.main.simulationSpace == ParticleSystemSimulationSpace.World);
        // The pool only grows: copies past the live count are hidden and reused, never destroyed.
        for (int i = 0; i < m_Instances.Count; i++)
        {
            // Update particles that are alive
            if (i < numParticlesAlive)
            {
                // For world simulations, particle positions are in world coordinates.
                if (worldSimulation)
                    m_Instances[i].transform.position = m_Particles[i].position;
                else
                    // Otherwise particle positions are relative to the particle system, which is the parent of the instances.
                    m_Instances[i].transform.localPosition = m_Particles[i].position;

                // Copy i follows whichever particle is at index i this frame, not a fixed
                // particle.
                m_Instances[i].SetActive(true);
            }
            else
                m_Instances[i].SetActive(false);
        }
    }
}
