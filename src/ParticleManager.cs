using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Lazily created singleton that caches one instance per particle prefab name and moves it between
/// the visible root and a hidden storage object.
/// </summary>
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
        // Storage is inactive and survives scene loads, so anything parented under it is hidden
        // but kept for reuse.
        particleStorage = new GameObject("ParticleStorage");
        particleStorage.isStatic = true;
        particleStorage.layer = LayerMask.NameToLayer("PARTICLES");
        particleStorage.SetActive(false);
        GameObject.DontDestroyOnLoad(particleStorage);
    }
    public static ParticleManager Get { get { if (instance == null) instance = new ParticleManager(); return instance; } }

    public void DestroyAllParticles()
    {
        // Destroys cached instances only; both lists are cleared afterwards so no stale references
        // remain.
        foreach (var item in particleList)
        {
            GameObject.Destroy(item.Value);
        }
        particleList.Clear();
        activeParticleList.Clear();
    }

    public void Show(string strTileName)
    {
        GameObject objTile = null;
        // A cached instance is reparented and replayed instead of loaded again, so each name is
        // instantiated once while its instance lives.
        if (particleList.ContainsKey(strTileName) && particleList[strTileName] != null)
        {
            objTile = particleList[strTileName];
            activeParticleList.Add(objTile);
            // Requires ParticleRoot to be set, which Particle_Center does in Awake.
            objTile.transform.parent = particleRoot.GetParticleRoot();
            SetParticleSystem(objTile);
            return;
        }
        GameObject obj = Resources.Load<GameObject>("Particle/" + strTileName);
        // An unknown name does nothing and is not cached, so it is looked up again on every call.
        if (null != obj)
        {
            objTile = GameObject.Instantiate(obj, particleRoot.GetParticleRoot());
            objTile.name = strTileName;
            activeParticleList.Add(objTile);
            SetParticleSystem(objTile);
            particleList[strTileName] = objTile;   // replaces an instance destroyed with its scene
        }
    }

    void SetParticleSystem(GameObject objTile)
    {
        ParticleSystem objTileParticle = null;
        // Every direct child is expected to carry a ParticleSystem; deeper descendants are not
        // played.
        for (int i = 0; i < objTile.transform.childCount; i++)
        {
            objTileParticle = objTile.transform.GetChild(i).GetComponent<ParticleSystem>();
            objTileParticle.Play();
        }
    }

    public void Hide()
    {
        for (int i = 0; i < activeParticleList.Count; i++)
        {
            activeParticleList[i].transform.parent = particleStorage.transform;
        }
        activeParticleList.Clear();
    }
}
