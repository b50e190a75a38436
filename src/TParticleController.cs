/*
 * Creates a single instance, with a new GameObject named ParticleSystem holding a
 * ParticleController; calling Initialize again does nothing.
 */
using UnityEngine;

public class TParticleController {
 
    public static TParticleController _instance;
  

    public ParticleController m_Partcle;

    public static void Initialize()
    {
        if (_instance != null) return;
        _instance = new TParticleController();
        var go = new GameObject();
        go.name = "ParticleSystem";
        _instance.m_Partcle = go.AddComponent<ParticleController>();
    }
}
