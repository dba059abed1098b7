/*
 * Holds a model's position, rotation, scale and visibility, and turns them into a World matrix
 * during Update whenever UpdateWorldMatrix is set. Draw uses whatever World was last computed, so
 * Update should run before the first Draw. For every effect of every mesh, Draw loads this
 * object's World matrix and its inverse, plus view-projection, two light positions, camera
 * position and alarm-light values read from the shared Renderer.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;

namespace Paipa
{
    public class GameObject
    {
        public Model Model;

        public Vector3 Position = Vector3.Zero;
        public Vector3 Rotation = Vector3.Zero;
        public float Scale = 1f;
        public Vector3 Velocity = Vector3.Zero;
        public Vector3 Color = Vector3.One;
        public Color SphereColor;

        public bool Visible = true;

        public Matrix World = new Matrix();
        /// <summary>
        /// When false, Update leaves World as it is, so it can be set by hand.
        /// </summary>
        public bool UpdateWorldMatrix = true;

        public GameObject()
        {
        }

        public virtual void SetWorldMatrix()
        {
            // Rotation is applied first, then scale, then translation. Rotation.Y is the yaw, X
            // the pitch and Z the roll.
            World =  Matrix.CreateFromYawPitchRoll(Rotation.Y, Rotation.X, Rotation.Z) *
                        Matrix.CreateScale(Scale) *
                        Matrix.CreateTranslation(Position);
        }

        public virtual void Update(GameTime gameTime)
        {
            if (UpdateWorldMatrix) 
                SetWorldMatrix();
        }

        public virtual void Draw(GameTime gameTime)
        {
            foreach (ModelMesh mesh in Model.Meshes)
            {
                foreach (Effect effect in mesh.Effects)
                {
                    // Each effect on the model is expected to declare every parameter set in this
                    // loop.
                    effect.Parameters["World"].SetValue(World);
                    effect.Parameters["WorldInverse"].SetValue(Matrix.Invert(World));
                    effect.Parameters["ViewProjection"].SetValue(Renderer.ViewProjection);
                    effect.Parameters["LightPosition0"].SetValue(Renderer.LightPosition[0]);
                    effect.Parameters["LightPosition1"].SetValue(Renderer.LightPosition[1]);
                    effect.Parameters["CameraPosition"].SetValue(Renderer.CameraPosition);

                    effect.Parameters["AlarmPulse"].SetValue(Renderer.AlarmPulse);
                    effect.Parameters["AlarmLightPosition"].SetValue(Renderer.AlarmLightPosition); 
                    effect.Parameters["AlarmLightColor"].SetValue(Renderer.AlarmLightColor.ToVector3());
              }
                // All effects of the mesh are loaded before the mesh is drawn once.
                mesh.Draw();
            }
        }
    }
}
