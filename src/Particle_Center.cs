/*
 * Registers itself as ParticleManager's root on Awake and supplies its child named Particle_Center
 * as the parent for shown particles.
 */
using UnityEngine;

public class Particle_Center : MonoBehaviour
{
    Transform anchorRoot;

    void Awake()
    {
        ParticleManager.Get.ParticleRoot = this;
        anchorRoot = Utility.GetComponent<Transform>(this.transform, "Particle_Center");
    }
    public Transform GetParticleRoot()
    {
        return anchorRoot;
    }
}
