using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;

namespace Paipa
{
    /// <summary>
    /// A model read by the content pipeline whose parts draw many copies of themselves at once,
    /// one per instance transform.
    /// </summary>
    public class InstancedModel
    {
        [ContentSerializer] private List<InstancedModelPart> modelParts;

        /// <summary>
        /// The open pipe ends in model space; Board connects pieces through them and Piece emits
        /// steam and drops from them.
        /// </summary>
        public List<Vector3> endPositions;

        // The game runs on the Xbox 360, where every part draws with vertex fetch instancing.
        private InstancingTechnique instancingTechnique = InstancingTechnique.VFetchInstancing;

        private InstancedModel() { }

        public void Initialize(GraphicsDevice device)
        {
            foreach (InstancedModelPart part in modelParts)
            {
                part.Initialize(device);
                part.SetInstancingTechnique(instancingTechnique);
            }
        }

        /// <summary>
        /// Both arrays must have the same length and order: one world matrix and its inverse per
        /// instance.
        /// </summary>
        public void DrawInstances(Matrix[] instanceTransforms, Matrix[] instanceInverseTransforms)
        {
            foreach (InstancedModelPart part in modelParts)
            {
                part.Draw(instancingTechnique, instanceTransforms, instanceInverseTransforms);
            }
        }
    }
}
