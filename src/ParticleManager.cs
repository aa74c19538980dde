/*
 * Lazily created singleton that plays particle prefabs, loaded by name from Resources/Particle,
 * under the root registered by Particle_Center. Each loaded instance is cached by name, and Show
 * reuses it by moving it back under the root and replaying its child systems. Hide moves every
 * shown instance into an inactive storage object that survives scene loads, which hides them.
 * ParticleRoot must be set before Show is called.
 */
using System.Collections.Generic;
using UnityEngine;

public class ParticleManager
{
    static ParticleManager instance;

    Particle_Center particleRoot;
    public Particle_Center ParticleRoot { get { return particleRoot; } set { particleRoot = value; } }

    List<GameObject> activeParticleList = new List<GameObject>();
    Dictionary<string, GameObject> particleList = new Dictionary<string, GameObject>();

    GameObject particleStorage;

    public ParticleManager()
    {
        // Children of this inactive object are inactive in the hierarchy, so parenting a particle
        // here stops and hides it without destroying it.
        particleStorage = new GameObject("ParticleStorage");
        particleStorage.isStatic = true;
        particleStorage.layer = LayerMask.NameToLayer("PARTICLES");
        particleStorage.SetActive(false);
        GameObject.DontDestroyOnLoad(particleStorage);
    }
    public static ParticleManager Get { get { if (instance == null) instance = new ParticleManager(); return instance; } }

    public void DestroyAllParticles()
    {
        foreach (var item in particleList)
        {
            GameObject.Destroy(item.Value);
        }
        particleList.Clear();
        activeParticleList.Clear();
    }

    public void Show(string strParticleName)
    {
        GameObject objParticle = null;
        // A cached instance is reparented and replayed instead of loaded again, so each name is
        // instantiated once while its instance lives.
        if (particleList.ContainsKey(strParticleName) && particleList[strParticleName] != null)
        {
            objParticle = particleList[strParticleName];
            activeParticleList.Add(objParticle);
            objParticle.transform.parent = particleRoot.GetParticleRoot();
            SetParticleSystem(objParticle);
            return;
        }
        // If no prefab has this name, the call does nothing.
        GameObject obj = Resources.Load<GameObject>("Particle/" + strParticleName);
        if (null != obj)
        {
            objParticle = GameObject.Instantiate(obj, particleRoot.GetParticleRoot());
            objParticle.name = strParticleName;
            activeParticleList.Add(objParticle);
            SetParticleSystem(objParticle);
            particleList[strParticleName] = objParticle;   // replaces an instance destroyed with its scene
        }
    }

    void SetParticleSystem(GameObject objParticle)
    {
        ParticleSystem particleSystem = null;
        // Only direct children are played, and each is expected to hold a ParticleSystem.
        for (int i = 0; i < objParticle.transform.childCount; i++)
        {
            particleSystem = objParticle.transform.GetChild(i).GetComponent<ParticleSystem>();
            particleSystem.Play();
        }
    }

    public void Hide()
    {
        // Clearing the list afterwards means the next Hide touches only particles shown since this
        // call.
        for (int i = 0; i < activeParticleList.Count; i++)
        {
            activeParticleList[i].transform.parent = particleStorage.transform;
        }
        activeParticleList.Clear();
    }
}
