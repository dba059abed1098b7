/*
 * Draws many copies of one mesh part whose buffers, vertex layout, effect and local position are
 * filled in by content deserialization. Initialize must run before Draw: it stores the device,
 * works out how many copies fit in one batch and rebuilds the index buffer to hold that many
 * copies of the part's indices. Draw binds the buffers and copies lighting, alarm and camera
 * values from the static Renderer into the effect. For each pass it then either draws in batches
 * of transform arrays or makes one draw per instance. SetInstancingTechnique only raises a flag,
 * and the technique is switched at the next Draw.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Content;

namespace Paipa {
    public class InstancedModelPart
    {
        /// <summary>
        /// Caps a batch at the length of the shader's transform arrays; the two temporary arrays
        /// below have exactly this many slots.
        /// </summary>
        private const int MaxShaderMatrices = 25;
        private const int SizeOfVector4 = 16; // Vector4s are 4 floats, 4 bytes each, making 16 bytes total
        private const int SizeOfMatrix = 64; // Matricies are 4 Vector4s and thus 64 bytes

        [ContentSerializerAttribute]
        public string Name;

        [ContentSerializerAttribute]
        private int indexCount;
        [ContentSerializerAttribute]
        private int vertexCount;
        [ContentSerializerAttribute]
        private int vertexStride;
        [ContentSerializerAttribute]
        private VertexDeclaration vertexDeclaration;
        [ContentSerializerAttribute]
        private VertexBuffer vertexBuffer;
        [ContentSerializerAttribute]
        private IndexBuffer indexBuffer;
        [ContentSerializerAttribute(SharedResource = true)]
        private Effect effect;
        [ContentSerializerAttribute]
        public Vector3 LocalPosition;

        /// <summary>
        /// Starts false, so the effect keeps its loaded technique until SetInstancingTechnique has
        /// been called once.
        /// </summary>
        private bool techniqueChanged;
        private GraphicsDevice graphicsDevice;
        private int maxInstances;

        /// <summary>
        /// Reused for every batch and always uploaded whole; slots past the current batch size keep
        /// matrices from an earlier batch or stay zero.
        /// </summary>
        private Matrix[] tempTransforms = new Matrix[MaxShaderMatrices];
        private Matrix[] tempInverseTransforms = new Matrix[MaxShaderMatrices];

        private InstancedModelPart() { }

        internal void Initialize(GraphicsDevice device) {
            this.graphicsDevice = device;
            int maxVerticesPerBatch = 65535;
            // All copies' vertex indices must fit in 16 bits, so at most 65535 / vertexCount
            // copies fit. For example, 1000 vertices gives 65 copies, cut to 25 by the shader
            // limit, and 5000 vertices gives 13. A vertexCount of zero makes this division throw.
            maxInstances = maxVerticesPerBatch / vertexCount;
            maxInstances = Math.Min(maxInstances, MaxShaderMatrices);
            // Runs last because replication needs both maxInstances and graphicsDevice.
            ReplicateIndexData();
        }

        internal void SetInstancingTechnique(InstancingTechnique instancingTechnique) {
            techniqueChanged = true;
        }

        private void ReplicateIndexData() {
            ushort[] indexData = new ushort[indexCount];
            indexBuffer.GetData<ushort>(indexData);
            indexBuffer.Dispose();
            ushort[] replicatedIndexData = new ushort[indexCount * maxInstances];
            int indexDataOffset = 0;
            for (int i = 0; i < maxInstances; i++) {
                int indexOffset = i * vertexCount;
                for (int j = 0; j < indexCount; j++) {
                    // Copy i shifts every index by i * vertexCount, e.g. with 100 vertices index 5
                    // becomes 205 in copy 2. The largest value stays below maxInstances *
                    // vertexCount, which is at most 65535, so the ushort cast does not wrap.
                    replicatedIndexData[indexDataOffset] = (ushort)(indexData[j] + indexOffset);
                    indexDataOffset++;
                }
            }
            indexBuffer = new IndexBuffer(graphicsDevice, sizeof(ushort) * replicatedIndexData.Length, BufferUsage.None, IndexElementSize.SixteenBits);
            indexBuffer.SetData<ushort>(replicatedIndexData);
        }

        public void Draw(InstancingTechnique instancingTechnique, Matrix[] instanceTransforms, Matrix[] instanceInverseTransforms) {
            SetRenderStates(instancingTechnique);
            effect.Begin();
            foreach (EffectPass pass in effect.CurrentTechnique.Passes) {
                pass.Begin();
                switch (instancingTechnique) {
                    case InstancingTechnique.VFetchInstancing:
                        DrawShaderInstancing(instanceTransforms, instanceInverseTransforms);
                        break;
                    case InstancingTechnique.NoInstancing:
                        DrawNoInstancing(instanceTransforms, instanceInverseTransforms);
                        break;
                }
                pass.End();
            }
            effect.End();
        }

        private void SetRenderStates(InstancingTechnique instancingTechnique) {
            graphicsDevice.VertexDeclaration = vertexDeclaration;
            graphicsDevice.Vertices[0].SetSource(vertexBuffer, 0, vertexStride);
            graphicsDevice.Indices = indexBuffer;

            // The technique is looked up by the enum value's name, so the effect needs a technique
            // named exactly like each value passed in.
            if (techniqueChanged) {
                string techniqueName = instancingTechnique.ToString();
                effect.CurrentTechnique = effect.Techniques[techniqueName];
                techniqueChanged = false;
            }

            // Read from the static Renderer on every Draw, so changes to lights, alarm and camera
            // take effect without any other call.
            effect.Parameters["LightPosition0"].SetValue(Renderer.LightPosition[0]);
            effect.Parameters["LightPosition1"].SetValue(Renderer.LightPosition[1]);
            effect.Parameters["AlarmPulse"].SetValue(Renderer.AlarmPulse);
            effect.Parameters["AlarmLightPosition"].SetValue(Renderer.AlarmLightPosition);
            effect.Parameters["AlarmLightColor"].SetValue(Renderer.AlarmLightColor.ToVector3());

            effect.Parameters["CameraPosition"].SetValue(Renderer.CameraPosition);
            effect.Parameters["ViewProjection"].SetValue(Renderer.ViewProjection);

            effect.Parameters["VertexCount"].SetValue(vertexCount);

        }

        private void DrawShaderInstancing(Matrix[] instanceTransforms, Matrix[] instanceInverseTransforms) {
            // The index advances by maxInstances and the last batch takes the remainder. For
            // example, 60 instances with maxInstances 25 draw batches of 25, 25 and 10, and the
            // last draws 10 * vertexCount vertices and 10 * indexCount / 3 triangles.
            for (int i = 0; i < instanceTransforms.Length;) {
                int batchSize = instanceTransforms.Length - i;
                if (batchSize > maxInstances) {
                    batchSize = maxInstances;
                }
                Array.Copy(instanceTransforms, i, tempTransforms, 0, batchSize);
                // instanceInverseTransforms must have at least as many entries as
                // instanceTransforms.
                Array.Copy(instanceInverseTransforms, i, tempInverseTransforms, 0, batchSize);
                effect.Parameters["InstanceTransforms"].SetValue(tempTransforms);
                effect.Parameters["InverseInstanceTransforms"].SetValue(tempInverseTransforms);
                // CommitChanges pushes the new arrays to the device inside the pass that has
                // already begun.
                effect.CommitChanges();
                graphicsDevice.DrawIndexedPrimitives(PrimitiveType.TriangleList, 0, 0, batchSize * vertexCount, 0, batchSize * indexCount / 3);
                i += maxInstances;
            }
        }

        private void DrawNoInstancing(Matrix[] instanceTransforms, Matrix[] instanceInverseTransforms) {
            EffectParameter transformParameter = effect.Parameters["NoInstancingTransform"];
            EffectParameter inverseTransformParameter = effect.Parameters["NoInstancingInverseTransform"];
            for (int i = 0; i < instanceTransforms.Length; i++) {
                transformParameter.SetValue(instanceTransforms[i]);
                inverseTransformParameter.SetValue(instanceInverseTransforms[i]);
                effect.CommitChanges();
                // Each instance uses only the first copy of the replicated indices, starting at
                // index 0.
                graphicsDevice.DrawIndexedPrimitives(PrimitiveType.TriangleList, 0, 0, vertexCount, 0, indexCount / 3);
            }
        }
    }
}
