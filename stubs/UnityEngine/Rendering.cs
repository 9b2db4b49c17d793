// Stand-in for the Unity engine (UnityEngine): renderers, meshes, materials, shaders, cameras and legacy particles/cloth; they keep their values and draw nothing.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Renderer : Component
    {
        bool mEnabled = true;
        Material[] mShared = new Material[0];
        bool mInstanced;
        public bool enabled { get { return mEnabled; } set { mEnabled = value; } }
        internal override bool IsEnabled { get { return mEnabled; } }
        public bool isVisible { get { return mEnabled && gameObject.activeInHierarchy; } }
        public bool castShadows { get; set; } = true;
        public bool receiveShadows { get; set; } = true;
        public Material[] sharedMaterials { get { return (Material[])mShared.Clone(); } set { mShared = value != null ? (Material[])value.Clone() : new Material[0]; mInstanced = false; } }
        public Material sharedMaterial { get { return mShared.Length > 0 ? mShared[0] : null; } set { if (mShared.Length == 0) mShared = new Material[1]; mShared[0] = value; mInstanced = false; } }
        // As Unity does, reading material(s) gives this renderer its own copies of the shared materials.
        public Material[] materials
        {
            get
            {
                if (!mInstanced)
                {
                    for (int i = 0; i < mShared.Length; i++) if (mShared[i] != null) mShared[i] = new Material(mShared[i]);
                    mInstanced = true;
                }
                return (Material[])mShared.Clone();
            }
            set { sharedMaterials = value; mInstanced = true; }
        }
        public Material material { get { Material[] m = materials; return m.Length > 0 ? m[0] : null; } set { sharedMaterial = value; mInstanced = true; } }
        internal virtual Bounds LocalBounds { get { return new Bounds(Vector3.zero, Vector3.zero); } }
        public Bounds bounds { get { Bounds b = LocalBounds; return new Bounds(transform.TransformPoint(b.center), Vector3.Scale(b.size, transform.lossyScale)); } }
    }

    public class MeshRenderer : Renderer { }

    public class SkinnedMeshRenderer : Renderer
    {
        public Mesh sharedMesh { get; set; }
        public Transform[] bones { get; set; } = new Transform[0];
        internal override Bounds LocalBounds { get { return sharedMesh != null ? sharedMesh.bounds : base.LocalBounds; } }
    }

    public class Mesh : Object
    {
        Vector3[] mVertices = new Vector3[0];
        public Mesh() { }
        public Vector3[] vertices { get { return (Vector3[])mVertices.Clone(); } set { mVertices = value != null ? (Vector3[])value.Clone() : new Vector3[0]; RecalculateBounds(); } }
        public Bounds bounds { get; set; }
        public void RecalculateBounds()
        {
            if (mVertices.Length == 0) { bounds = new Bounds(); return; }
            Bounds b = new Bounds(mVertices[0], Vector3.zero);
            foreach (Vector3 v in mVertices) b.Encapsulate(v);
            bounds = b;
        }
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
            if (!sShaders.TryGetValue(name, out s) || s == null) { s = new Shader(); s.name = name; sShaders[name] = s; }
            return s;
        }
    }

    public class Material : Object
    {
        readonly Dictionary<string, Color> mColors = new Dictionary<string, Color>();
        readonly Dictionary<string, float> mFloats = new Dictionary<string, float>();
        public Material() { }
        public Material(Shader shader) { this.shader = shader; name = shader != null ? shader.name : ""; }
        public Material(Material source)
        {
            shader = source.shader;
            name = source.name;
            foreach (KeyValuePair<string, Color> c in source.mColors) mColors[c.Key] = c.Value;
            foreach (KeyValuePair<string, float> f in source.mFloats) mFloats[f.Key] = f.Value;
        }
        public Shader shader { get; set; }
        public Color color { get { return GetColor("_Color"); } set { SetColor("_Color", value); } }
        public void SetColor(string propertyName, Color value) { mColors[propertyName] = value; }
        public Color GetColor(string propertyName) { Color c; return mColors.TryGetValue(propertyName, out c) ? c : Color.white; }
        public void SetFloat(string propertyName, float value) { mFloats[propertyName] = value; }
        public float GetFloat(string propertyName) { float f; return mFloats.TryGetValue(propertyName, out f) ? f : 0f; }
    }

    public class Camera : Behaviour
    {
        public float fieldOfView { get; set; } = 60f;
        public float depth { get; set; }
        public int cullingMask { get; set; } = -1;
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
        public bool enabled { get { return mEnabled; } set { mEnabled = value; } }
        internal override bool IsEnabled { get { return mEnabled; } }
        public bool emit { get; set; }
        public float minEmission { get; set; } = 50f;
        public float maxEmission { get; set; } = 50f;
        public int particleCount { get { return mCount; } }
        // Counts the particles it was asked for; none of them ever lives, moves or draws.
        public void Emit() { Emit((int)Random.Range(minEmission, maxEmission)); }
        public void Emit(int count) { if (count > 0) mCount += count; }
        public void ClearParticles() { mCount = 0; }
    }

    public class SkinnedCloth : Component
    {
        bool mEnabled = true;
        public bool enabled { get { return mEnabled; } set { mEnabled = value; } }
        internal override bool IsEnabled { get { return mEnabled; } }
    }
}
