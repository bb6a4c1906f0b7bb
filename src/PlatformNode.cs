/*
 * Defines the abstract base for one track segment, whose shape is a local-space curve given by
 * `controls` and `normals` that subclasses evaluate through `GetPositionAndTangent`. `Setup` finds
 * the child bones named `Bone001` onward and realigns the curve's start through `SetStartTangent`.
 * It then places each bone at evenly spaced curve parameters and gives the segment a
 * one-dimensional extent along z in `bounds`. `Link` moves and turns the segment so its start
 * frame matches the previous segment's end frame, and sets `bounds` to begin where the previous
 * one ended. The other members bake skinned meshes into static ones, batch or merge meshes, and
 * despawn the segment with its children.
 */
using UnityEngine;
using System.Collections.Generic;

[ExecuteInEditMode]
public abstract class PlatformNode : Tangent.Game.InGameObject
{

	/// <summary>
	/// Curve control points in this object's local space; both subclasses read only the first two.
	/// </summary>
	public Vector3[] controls;
    /// <summary>
    /// Per-control up vectors in local space, interpolated along the curve to give the surface up
    /// and gravity.
    /// </summary>
    public Vector3[] normals;

    /// <summary>
    /// Name captured in `OnInitialization`; `GetGroupType` uses it, while `GetPlatformName` reads
    /// the live `name`.
    /// </summary>
    string platformName = string.Empty;
    
    //
    // cached virtual bone transforms for visualization
    //
    protected List<Transform> bones = new List<Transform>();

    /// <summary>
    /// Closed interval [min, max] along the z axis only; the other coordinates of any vector passed
    /// in are ignored.
    /// </summary>
    public class Bounds
    {
        public float min;
        public float max;

        public Bounds()
        {
            max = min = 0;
        }

        /// <summary>
        /// For example, center 10 and size 4 give min 8 and max 12.
        /// </summary>
        public Bounds(float center, float size)
        {
            SetBounds(center, size);
        }

        public float size
        {
            get { return max - min; }
        }

        public float center
        {
            get { return (min + max) * 0.5f; }
        }

        public void SetBounds(float center, float size)
        {
            min = center - size * 0.5f;
            max = center + size * 0.5f;
        }

        public void Encapsulate(PlatformNode p)
        {
            min = Mathf.Min(min, p.bounds.min);
            max = Mathf.Max(max, p.bounds.max);
        }

        public void SetMinMax(Vector3 m, Vector3 m2)
        {
            min = m.z;
            max = m2.z;
        }

        public bool Intersects(PlatformNode p)
        {
            // Intervals that only touch, such as [0, 5] and [5, 9], count as intersecting.
            if (min > p.bounds.max || max < p.bounds.min)
                return false;
            
            return true;
        }

        public bool Contains(Bounds b)
        {
            return (b.min >= min && b.max <= max);
        }

        public bool Contains(Vector3 p)
        {
            return p.z >= min && p.z <= max;
        }
    }
    
    /// <summary>
    /// Starts empty (size 0), which makes `Setup` fall back to bounds from 0 to `GetLength()`.
    /// </summary>
    Bounds bounds = new Bounds();

    protected override void OnFirstInitialization()
    {
        base.OnFirstInitialization();
        Setup();
    }

    protected override void OnInitialization()
    {
        platformName = name;
    }

    bool lastNode = false;
    public void SetLastNode(bool last)
    {
        lastNode = last;
    }

    public bool IsLastNode()
    {
        return lastNode;
    }

    Vector3 m_pos;
    /// <summary>
    /// Only the position is stored; `dir` and `up` are ignored, and `GetDirection` always reports
    /// +z.
    /// </summary>
    public override void SetPosition(Vector3 pos, Vector3 dir, Vector3 up)
    {
        m_pos = pos;
    }

    public override Vector3 GetPosition()
    {
        return m_pos;
    }

    public override Vector3 GetDirection()
    {
        return Vector3.forward;
    }

    public override void SetDirection(Vector3 p)
    {
    }

    protected abstract Vector3 CalculatePosition(float t);
    protected abstract void GetPositionAndTangent(float t, out Vector3 pos, out Vector3 tangent, out Vector3 up, out Vector3 gravity);

    protected override void SetupActionsOnce()
    {
    }

    public override void StopMove()
    {
    }

    /// <summary>
    /// Collects `Bone001`, `Bone002` and so on, up to `Bone064`, in order. It stops at the first
    /// name that is missing or marked with `IgnoreInitBone`, so `bones` is always an unbroken run
    /// starting at `Bone001`.
    /// </summary>
    private void InitBones()
    {
        var comps = GetComponentsInChildren<Transform>();

        var maxBones = 64;
        bones.Clear();
        for (int i = 0; i < maxBones; ++i)
        {
            string name = string.Format("Bone{0:000}", i + 1);
            var boneTransform = System.Array.Find(comps, t => t.name == name);
            if (boneTransform != null && boneTransform.GetComponent<IgnoreInitBone>() == null)
                bones.Add(boneTransform);
            else
                break;
        }

        // Gives an unset segment two control points so the curve code below and in the subclasses
        // has something to index.
        if (controls == null || controls.Length == 0)
        {
            controls = new Vector3[2];
            normals = new Vector3[2];
        }

        if (bones.Count > 0)
        {
            var platformDist = Vector3.Distance(bones[bones.Count - 1].position, bones[0].position);
            // Coinciding first points (such as two zero vectors) mean the curve was never shaped.
            // The controls are then spread along local +z across the distance from the first bone
            // to the last; with 3 controls and a distance of 10, the z offsets are 0, 5 and 10.
            if (controls[0] == controls[1])
            {
                for (int i = 0; i < controls.Length; ++i)
                    controls[i] = controls[0] + Vector3.forward * i * (platformDist / (controls.Length - 1));

                ResetNormals();
            }
        }
    }

    /// <summary>
    /// Sets one normal per control; `normals` must be at least as long as `controls`.
    /// </summary>
    public void ResetNormals()
    {
        for (int i = 0; i < controls.Length; ++i)
            normals[i] = Vector3.up;
    }

    private void Validate()
    {
        SetStartTangent(Vector3.forward, Vector3.up);
    }

    public abstract float GetLength();
    public abstract void SetStartTangent(Vector3 worldForward, Vector3 worldUp);

    /// <summary>
    /// Runs from `OnFirstInitialization`, `OnValidate` and the pool manager, so it has to be
    /// repeatable: bones are only searched once, but the curve and bone poses are recomputed on
    /// every call.
    /// </summary>
    public void Setup()
    {
        // cache bones if necessary
        if (bones.Count == 0)
            InitBones();

        Validate();

        // set positions/rotations of bones
        for (int i = 0; i < bones.Count; ++i)
        {
            // Maps bone index to curve parameter 0..1; with 5 bones the values are 0, 0.25, 0.5,
            // 0.75 and 1. A single bone is placed at 0.
            var p = bones.Count > 1 ? (1f / (bones.Count-1)) * i : 0f;

            Vector3 pos, tangent, up, g;
            GetPositionAndTangent(p, out pos, out tangent, out up, out g);

            if (bones[i] != null)
            {
                //surfacebone position
                bones[i].position = transform.TransformPoint(pos);

                //surfacebone rotation
                Vector3 newNormal = Vector3.Cross(up, tangent);
                // The bone's forward axis points along the surface up and its own up axis along
                // Cross(tangent, up), both converted to world space.
                bones[i].rotation = Quaternion.LookRotation(transform.TransformDirection(up), transform.TransformDirection(-newNormal));
            }
        }

        // Only fills in a default extent; bounds already set by `Link` are kept.
        if (bounds.size == 0f)
            UpdateBounds(Vector3.zero, GetLength());
    }

    /// <summary>
    /// Each skinned mesh is turned into a static snapshot: the current pose is baked into a new
    /// mesh, a `MeshFilter` and `MeshRenderer` with the same materials are added, and any
    /// `MeshCollider` is pointed at the baked mesh. The skinned renderer is then destroyed.
    /// </summary>
    public void Bake()
    {
        SkinnedMeshRenderer[] skinnedMeshRenderers = GetComponentsInChildren<SkinnedMeshRenderer> (true);
        
        foreach (SkinnedMeshRenderer smr in skinnedMeshRenderers) {
            // If Already has MeshRenderer skip It!!!. So... You need to eliminate a SkinnedMeshRenderer by yourself.
            MeshRenderer elimination = smr.gameObject.GetComponent<MeshRenderer>();
            // Objects that already have a `MeshRenderer` are left untouched, including their
            // skinned renderer.
            if (elimination != null) continue;

            Mesh blendMesh = new Mesh();
            smr.BakeMesh(blendMesh);
            MeshRenderer meshRenderer = smr.gameObject.AddComponent<MeshRenderer>();
            MeshFilter meshFilter = smr.gameObject.AddComponent<MeshFilter>();

            meshFilter = smr.gameObject.GetComponent<MeshFilter>();
            meshFilter.mesh = blendMesh;

            meshRenderer = smr.gameObject.GetComponent<MeshRenderer>();
            meshRenderer.sharedMaterials = smr.sharedMaterials;

            MeshCollider mc = smr.GetComponent<MeshCollider>();
            if(mc != null)
                mc.sharedMesh = blendMesh;

            DestroyImmediate(smr);
        }   
    }

    public void ChangeMaterial()
    {
        MeshRenderer[] meshRenderers = GetComponentsInChildren<MeshRenderer> ();

        for(int i=0; i<meshRenderers.Length; i++)
        {
        }
    }

    /// <summary>
    /// Static batching is skipped when any child has an `Animator`, since batched meshes can no
    /// longer move.
    /// </summary>
    public void Optimize()
    {
        Animator anim = gameObject.GetComponentInChildren<Animator>();
        if(anim == null)
        {
            StaticBatchingUtility.Combine(gameObject);
        }
    }

    /// <summary>
    /// Merges every child mesh into one mesh on `go`. Each source is expressed relative to `go`
    /// through the inverse of `go`'s world matrix, so the result lies in `go`'s local space. The
    /// sources are deactivated, and the distinct non-null materials are gathered for the new
    /// renderer. Every object with a `MeshFilter` must also have a `MeshRenderer`.
    /// </summary>
    public static void CombineMeshes(GameObject go)
    {
        MeshFilter[] meshFilters = go.GetComponentsInChildren<MeshFilter>();

        MeshFilter meshFilter = go.AddComponent<MeshFilter>();
        MeshRenderer meshRenderer = go.AddComponent<MeshRenderer>();
        CombineInstance[] combine = new CombineInstance[ meshFilters.Length ];

        HashSet<Material> materials = new HashSet<Material>();

        for (var i=0; i<meshFilters.Length; i++)
        {
            var filter = meshFilters[i];

            combine[i].mesh = filter.sharedMesh;
            combine[i].transform = go.transform.localToWorldMatrix.inverse * filter.transform.localToWorldMatrix;
            meshFilters[i].gameObject.active = false;

            var mats = filter.GetComponent<MeshRenderer>().sharedMaterials;
            for (int j = 0; j < mats.Length; j++)
            {
                if (mats[j] != null)
                    materials.Add(mats[j]);
            }
        }

        meshFilter.mesh = new Mesh();
        meshFilter.mesh.CombineMeshes (combine, true);

        var sharingMats = new Material[materials.Count];
        materials.CopyTo(sharingMats);

        meshRenderer.sharedMaterials = sharingMats;
        // Turns the root back on, because the loop deactivates `go` as well when it had its own
        // `MeshFilter`.
        go.active = true;
    }

    /// <summary>
    /// With no previous node, the reference frame is identity (+z forward, +y up) at `startPos`;
    /// otherwise it is the previous node's world end point and frame at t = 1.
    /// </summary>
    public virtual void Link(PlatformNode prevNode, Vector3 startPos)
    {
        Vector3 pos = Vector3.zero, tangent = Vector3.forward, up = Vector3.up, g;

        if(prevNode != null)
        {
            prevNode.GetTransformedPositionAndTangent(1.0f, out pos, out tangent, out up, out g);
            transform.position = pos;
        }
        else
        {
            transform.localPosition = startPos;
        }

        var prev = Quaternion.LookRotation(tangent, up);

        GetPositionAndTangent(0f, out pos, out tangent, out up, out g);
        var current = Quaternion.LookRotation(tangent, up);

        // `prev * Inverse(current)` turns this curve's local start frame onto the reference frame,
        // so the two segments join without a kink.
        transform.rotation = prev * Quaternion.Inverse(current);

        // The extent begins at the previous node's max z (or at `startPos.z`) and runs
        // `GetLength()` along z, so linked nodes tile the z axis end to end.
        UpdateBounds(prevNode != null ? prevNode.GetMax() : startPos, GetLength());
    }

    void OnValidate()
    {
        Setup();
    }

    /// <summary>
    /// Maps a world z onto the curve parameter by its place within `bounds`. For example, min 100,
    /// max 150 and z 125 give 0.5. The result is not clamped, so points outside the extent give
    /// values below 0 or above 1.
    /// </summary>
    public virtual float GetScaledValue(Vector3 p)
    {
        var sp = GetMin();
        var ep = GetMax();

        return (p.z - sp.z) / (ep.z - sp.z);
    }

    public float GetTransformedPositionAndTangent(Vector3 platformPos, out Vector3 center, out Vector3 tangent, out Vector3 up, out Vector3 gravity)
    {
        float t = GetScaledValue(platformPos);
        GetTransformedPositionAndTangent(t, out center, out tangent, out up, out gravity);
        return t;
    }

    /// <summary>
    /// Converts the local curve sample to world space; `TransformVector` includes scale, so the
    /// returned directions are not normalized when the transform is scaled.
    /// </summary>
    void GetTransformedPositionAndTangent(float t, out Vector3 pos, out Vector3 tangent, out Vector3 up, out Vector3 gravity)
    {
        GetPositionAndTangent(t, out pos, out tangent, out up, out gravity);
        pos = transform.TransformPoint(pos);
        tangent = transform.TransformVector(tangent);
        up = transform.TransformVector(up);
        gravity = transform.TransformVector(gravity);
    }

    public bool Contains(Vector3 p)
    {
        return bounds.Contains(p);
    }

    /// <summary>
    /// Returns the z bound as a vector with x and y set to zero, which is the form `Link` and
    /// `UpdateBounds` expect.
    /// </summary>
    public Vector3 GetMin()
    {
        return bounds.min * Vector3.forward;
    }

    public Vector3 GetMax()
    {
        return bounds.max * Vector3.forward;
    }

	public Vector3 GetCenter()
	{
		return bounds.center * Vector3.forward;
	}

    protected void UpdateBounds(Vector3 min, float length)
    {
        var max = min + Vector3.forward * length;
        bounds.SetMinMax(min, max);
    }

    /// <summary>
    /// Removes every game object in the hierarchy below this one through the battle manager. The
    /// two named bridge children under the two named parents are only deactivated, so they stay
    /// with the pooled segment.
    /// </summary>
    public void DespawnChildren()
    {
        ATInGameObject[] children = transform.GetComponentsInChildren<ATInGameObject>();
        foreach (ATInGameObject child in children)
        {
            if (child != this)
            {
                if (gameObject.name == "ground_trantpoint_BMO_sea")
                {
                    if (child.gameObject.name == "ground_trantpoint_BMO_sea_bridge")
                    {
                        child.gameObject.SetActive(false);
                        continue;
                    }
                }
                else if (gameObject.name == "ground_trantpoint_sea_desert")
                {
                    if (child.gameObject.name == "ground_trantpoint_sea_desert_bridge")
                    {
                        child.gameObject.SetActive(false);
                        continue;
                    }
                }

                Tangent.Game.BattleManager.Instance.Delete(child);
            }
        }
    }
    
    /// <summary>
    /// Children are removed before the segment itself goes back to the pool with no delay.
    /// </summary>
    public void Despawn()
    {
        DespawnChildren();
        Tangent.Game.Pool.Despawn(gameObject, 0f);
    }

    public PlatformBuilder.PLATFORM_ARRANGE_TYPE GetGroupType()
    {
        return PlatformPoolManager.GetPlatformGroup(platformName);
    }

    public string GetPlatformName()
    {
        return name;
    }
}
