// Stand-in for Microsoft XNA Framework 3.1 (Microsoft.Xna.Framework.Graphics): not XNA itself; holds only what this game calls.
using System.Collections;
using System.Collections.Generic;

namespace Microsoft.Xna.Framework.Graphics
{
    /// <summary>An effect without a shader: any parameter or technique name exists and keeps what is set.</summary>
    public class Effect : GraphicsResource
    {
        private readonly EffectParameterCollection parameters = new EffectParameterCollection();
        private readonly EffectTechniqueCollection techniques = new EffectTechniqueCollection();

        internal Effect(GraphicsDevice device) : base(device)
        {
            // This technique is a new one not held in Techniques, whereas XNA starts
            // CurrentTechnique as the effect's first technique.
            CurrentTechnique = new EffectTechnique();
        }

        public EffectParameterCollection Parameters { get { return parameters; } }
        public EffectTechniqueCollection Techniques { get { return techniques; } }
        public EffectTechnique CurrentTechnique { get; set; }

        public void Begin() { }
        public void End() { }
        public void CommitChanges() { }
    }

    public sealed class EffectParameter
    {
        /// <summary>The last value set (arrays are copied).</summary>
        internal object Value;

        internal EffectParameter() { }

        public void SetValue(float value) { Value = value; }
        public void SetValue(int value) { Value = value; }
        public void SetValue(Matrix value) { Value = value; }
        public void SetValue(Matrix[] value) { Value = value == null ? null : (Matrix[])value.Clone(); }
        public void SetValue(Texture value) { Value = value; }
        public void SetValue(Vector2 value) { Value = value; }
        public void SetValue(Vector3 value) { Value = value; }
        public void SetValue(Vector4 value) { Value = value; }
    }

    public sealed class EffectParameterCollection
    {
        private readonly Dictionary<string, EffectParameter> byName = new Dictionary<string, EffectParameter>();

        internal EffectParameterCollection() { }

        public EffectParameter this[string name]
        {
            get
            {
                EffectParameter p;
                // A name the effect lacks adds and returns a new parameter in this stub, whereas
                // XNA returns null.
                if (!byName.TryGetValue(name, out p)) byName[name] = p = new EffectParameter();
                return p;
            }
        }
    }

    public sealed class EffectTechnique
    {
        private readonly EffectPassCollection passes = new EffectPassCollection();

        internal EffectTechnique() { }

        public EffectPassCollection Passes { get { return passes; } }
    }

    public sealed class EffectTechniqueCollection
    {
        private readonly Dictionary<string, EffectTechnique> byName = new Dictionary<string, EffectTechnique>();

        internal EffectTechniqueCollection() { }

        public EffectTechnique this[string name]
        {
            get
            {
                EffectTechnique t;
                // As with parameters, an unknown name makes a new technique here instead of XNA's
                // null.
                if (!byName.TryGetValue(name, out t)) byName[name] = t = new EffectTechnique();
                return t;
            }
        }
    }

    public sealed class EffectPass
    {
        internal EffectPass() { }
        public void Begin() { }
        public void End() { }
    }

    public sealed class EffectPassCollection : IEnumerable<EffectPass>
    {
        private readonly List<EffectPass> passes = new List<EffectPass> { new EffectPass() };

        internal EffectPassCollection() { }

        public IEnumerator<EffectPass> GetEnumerator() { return passes.GetEnumerator(); }
        IEnumerator IEnumerable.GetEnumerator() { return GetEnumerator(); }
    }
}
