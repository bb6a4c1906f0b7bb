/*
 * Keeps inspector-assigned groups of platform prefabs, each tagged with an arrange type, and
 * builds pooled copies of them. `PreparePlatformPool` picks the group indices an episode needs and
 * records them in `hsPushedPool` so a group is only instantiated once. Each copy is set up, baked
 * when it has no animator, and registered with the `Default` pool of `PoolManager`. The static
 * lookups search groups 0 to 8 through `Instance`, which `Awake` must have set, and match a name
 * when it contains a prefab's name.
 */
using UnityEngine;
using System.Collections.Generic;
using Tangent.Game;

public class PlatformPoolManager : MonoBehaviour 
{
    public static PlatformPoolManager Instance;

    /// <summary>
    /// Indexed directly by group number; the code reads indices 0 to 8.
    /// </summary>
    public PLATFORMS[] m_platformGroup;

    [System.Serializable]
    public struct PLATFORMS
    {
        public PlatformBuilder.PLATFORM_ARRANGE_TYPE m_type;
        public PlatformNode[] m_platforms;
    }

    public struct PlatformGroup
    {
        public string[] platforms;
        public int maxRepeatCount;
        public int minRepeatCount;
        public float length;
    }
    
    private Transform transform;
    /// <summary>
    /// Group indices already instantiated. Index 10 marks the combined set used by episodes 13 and
    /// 14.
    /// </summary>
    private System.Collections.Generic.HashSet<int> hsPushedPool = new System.Collections.Generic.HashSet<int>();

    void Awake () 
    {
        Instance = this;
        transform = GetComponent<Transform>();
    }

    public void PreparePlatformPool(int episodeID)
    {
        List<PLATFORMS> pushTargets = new List<PLATFORMS>();

        // always pushed
        if (hsPushedPool.Add(7))
            pushTargets.Add(m_platformGroup[7]);

        switch (episodeID)
        {
            case 1:
                if (hsPushedPool.Add(0))
                    pushTargets.Add(m_platformGroup[0]);
                break;

            case 2:
                if (hsPushedPool.Add(0))
                    pushTargets.Add(m_platformGroup[0]);

                if (hsPushedPool.Add(1))
                    pushTargets.Add(m_platformGroup[1]);
                break;
            
            case 3:
                if (hsPushedPool.Add(1))
                    pushTargets.Add(m_platformGroup[1]);
                break;
           
            case 4:
                if (hsPushedPool.Add(1))
                    pushTargets.Add(m_platformGroup[1]);

                if (hsPushedPool.Add(2))
                    pushTargets.Add(m_platformGroup[2]);
                break;

            case 5:
                if (hsPushedPool.Add(2))
                    pushTargets.Add(m_platformGroup[2]);
                break;

            case 6:
                if (hsPushedPool.Add(2))
                    pushTargets.Add(m_platformGroup[2]);

                if (hsPushedPool.Add(3))
                    pushTargets.Add(m_platformGroup[3]);
                break;
            
            case 7:
                if (hsPushedPool.Add(3))
                    pushTargets.Add(m_platformGroup[3]);
                break;

            case 8:
                if (hsPushedPool.Add(3))
                    pushTargets.Add(m_platformGroup[3]);

                if (hsPushedPool.Add(4))
                    pushTargets.Add(m_platformGroup[4]);
                break;
            
            case 9:
                if (hsPushedPool.Add(4))
                    pushTargets.Add(m_platformGroup[4]);
                break;
            
            case 10:
                if (hsPushedPool.Add(4))
                    pushTargets.Add(m_platformGroup[4]);

                if (hsPushedPool.Add(6))
                    pushTargets.Add(m_platformGroup[6]);
                break;
            
            case 11:
                if (hsPushedPool.Add(6))
                    pushTargets.Add(m_platformGroup[6]);
                break;
            
            case 12:
                if (hsPushedPool.Add(6))
                    pushTargets.Add(m_platformGroup[6]);
                break;

            case 13:
            case 14:
                // Groups 0 to 6 are queued together here, without recording their own indices in
                // `hsPushedPool`.
                if (hsPushedPool.Add(10))
                {
                    for (int i = 0; i < 7; ++i)
                        pushTargets.Add(m_platformGroup[i]);
                }
                break;

            case 10001:
                if (hsPushedPool.Add(0))
                    pushTargets.Add(m_platformGroup[0]);
                break;
            
            case 10002:
                if (hsPushedPool.Add(8))
                    pushTargets.Add(m_platformGroup[8]);
                break;
        }

        for(int i=0; i<pushTargets.Count; ++i)
        {
            PLATFORMS group = pushTargets[i];

            for (int j = 0; j < group.m_platforms.Length; ++j)
            {
                var platformNode = group.m_platforms[j];

                var go = Instantiate(platformNode.gameObject) as GameObject;
                // Keeping the prefab's name lets the pool key and the name-based lookups match
                // this instance.
                go.name = platformNode.name;
                go.transform.parent = transform;
                // Parks the copy far from the play area while it is set up.
                go.transform.position = Vector3.one * 100000f;

                PlatformNode p = go.GetComponent<PlatformNode>();
                p.Setup ();

                if (p.GetComponentInChildren<Animator>() == null) 
                { 
                    p.Bake ();
                }

                // A pool is created only for names not yet registered, so a second copy of the
                // same prefab adds no second pool.
                if (!PathologicalGames.PoolManager.Pools["Default"].prefabs.ContainsKey(go.name))
                    PathologicalGames.PoolManager.Pools["Default"].CreatePrefabPool(new PathologicalGames.PrefabPool(go.transform));

                go.gameObject.SetActive(false);
            }
        }
    }

    public static PlatformBuilder.PLATFORM_ARRANGE_TYPE GetPlatformGroup(string name)
    {
        for (int i = 0; i < 9; ++i)
        {
            PLATFORMS group = Instance.m_platformGroup[i];

            // Substring match, so an instance named like "Name(Clone)" still matches prefab
            // "Name". The first group in index order wins, and `Max` means no match.
            var nodeFound = System.Array.Find(group.m_platforms, (item) => name.Contains(item.name)); 
            if (nodeFound != null)
                return group.m_type;
        }

        return PlatformBuilder.PLATFORM_ARRANGE_TYPE.Max;
    }

    public static PlatformNode GetPlatform(string name)
    {
        PlatformNode platform = null;
        for (int i = 0; i < 9; ++i)
        {
            PLATFORMS group = Instance.m_platformGroup[i];

            platform = System.Array.Find(group.m_platforms, (item) => name.Contains(item.name));
            if (platform != null)
                break;
        }

        return platform;
    }

    public static float GetPlatformDistance(string name)
    {
        PlatformNode platform = GetPlatform (name);
        if (platform != null)
            return platform.GetLength();

        // Unknown names give a length of 0.
        return 0;
    }

    /// <summary>
    /// Walks only the direct children of the pool root and refreshes each platform's curve and
    /// bones.
    /// </summary>
    public void InitPlatformPool()
    {
        foreach (Transform trans in transform)
        {
            var node = trans.GetComponent<PlatformNode>();
            if (node != null)
                node.Setup();
        }
    }
}
