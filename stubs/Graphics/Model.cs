// Stand-in for Microsoft XNA Framework 3.1 (Microsoft.Xna.Framework.Graphics): not XNA itself; holds only what this game calls.
using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace Microsoft.Xna.Framework.Graphics
{
    public sealed class Model
    {
        private readonly ModelMeshCollection meshes;

        internal Model(IList<ModelMesh> meshes) { this.meshes = new ModelMeshCollection(meshes); }

        public ModelMeshCollection Meshes { get { return meshes; } }
    }

    public sealed class ModelMesh
    {
        private readonly string name;
        private readonly ModelEffectCollection effects;

        internal ModelMesh(string name, IList<Effect> effects)
        {
            this.name = name;
            this.effects = new ModelEffectCollection(effects);
        }

        public string Name { get { return name; } }
        public ModelEffectCollection Effects { get { return effects; } }

        /// <summary>Nothing is drawn; the effects keep the parameters the game set.</summary>
        public void Draw() { }
    }

    public sealed class ModelMeshCollection : ReadOnlyCollection<ModelMesh>
    {
        internal ModelMeshCollection(IList<ModelMesh> list) : base(list) { }

        public ModelMesh this[string meshName]
        {
            get
            {
                foreach (ModelMesh mesh in this)
                    if (mesh.Name == meshName) return mesh;
                throw new KeyNotFoundException("No mesh named \"" + meshName + "\".");
            }
        }
    }

    public sealed class ModelEffectCollection : ReadOnlyCollection<Effect>
    {
        internal ModelEffectCollection(IList<Effect> list) : base(list) { }
    }
}
