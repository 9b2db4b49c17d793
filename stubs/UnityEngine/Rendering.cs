// Stand-in for the Unity engine (UnityEngine): renderers, meshes, materials, shaders, cameras and legacy particles/cloth; they keep their values and draw nothing.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Renderer : Component
    {
        bool mEnabled = true;
        Material[] mShared = new Material[0];
        public bool enabled { get { return mEnabled; } set { mEnabled = value; } }
        internal override bool IsEnabled { get { return mEnabled; } }
        public Material[] sharedMaterials { get { return (Material[])mShared.Clone(); } set { mShared = value != null ? (Material[])value.Clone() : new Material[0]; } }
        public Material sharedMaterial { get { return mShared.Length > 0 ? mShared[0] : null; } set { if (mShared.Length == 0) mShared = new Material[1]; mShared[0] = value; } }
        internal virtual Bounds LocalBounds { get { return new Bounds(Vector3.zero, Vector3.zero); } }
    }

    public class MeshRenderer : Renderer { }

    public class SkinnedMeshRenderer : Renderer
    {
        public Mesh sharedMesh { get; set; }
        internal override Bounds LocalBounds { get { return sharedMesh != null ? sharedMesh.bounds : base.LocalBounds; } }
    }

    public class Mesh : Object
    {
        public Mesh() { }
        public Bounds bounds { get; set; }
    }

    public class Shader : Object
    {
        static readonly Dictionary<string, Shader> sShaders = new Dictionary<string, Shader>();
        public Shader() { }
        // Every name gives a shader of that name, the same one each time.
        public static Shader Find(string name)
        {
            if (name == null) return null;
            Shader s;
            // Unity's Shader.Find returns null for a name it cannot find, but this stub builds and
            // caches a new shader for any name that is not null, so a misspelt shader name goes
            // unnoticed here.
            if (!sShaders.TryGetValue(name, out s) || s == null) { s = new Shader(); s.name = name; sShaders[name] = s; }
            return s;
        }
    }

    public class Material : Object
    {
        public Material() { }
        public Shader shader { get; set; }
    }

    public class Camera : Behaviour
    {
        int mCullingMask = -1;
        public int cullingMask { get { return mCullingMask; } set { mCullingMask = value; } }
        // The first enabled camera on an active object tagged "MainCamera".
        public static Camera main
        {
            get
            {
                foreach (Camera c in Object.FindObjectsOfType<Camera>()) if (c.enabled && c.gameObject.activeInHierarchy && c.CompareTag("MainCamera")) return c;
                return null;
            }
        }
    }

    public class ParticleEmitter : Component
    {
        bool mEnabled = true;
        int mCount;
        internal override bool IsEnabled { get { return mEnabled; } }
        public bool emit { get; set; }
        float mMinEmission = 50f;
        public float minEmission { get { return mMinEmission; } set { mMinEmission = value; } }
        public int particleCount { get { return mCount; } }
        // Counts the particles it was asked for; none of them ever lives, moves or draws.
        public void Emit(int count) { if (count > 0) mCount += count; }
    }

    public class SkinnedCloth : Component
    {
        bool mEnabled = true;
        public bool enabled { get { return mEnabled; } set { mEnabled = value; } }
        internal override bool IsEnabled { get { return mEnabled; } }
    }
}
