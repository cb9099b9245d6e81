/*
 * Draws a 3D text model, reflecting a flat dark red environment map, that scales, tilts and slides
 * down as the public zoom field goes from 0 to 1. Update clamps zoom into 0..1 and adds elapsed
 * time to step; Draw reads zoom, so if zoom is set out of range and Draw runs before the next
 * Update, the value is used unclamped. Each Draw rebuilds the world transform from zoom, sets a
 * fixed camera and device states, then configures every mesh effect before drawing it.
 */
using System;

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;

namespace SmashBox
{
    /// <summary>
    /// Holy.
    /// </summary>
    public class AngelText
    {
        private Model model;
        private Matrix[] bones;
        private double step = 0;

        public float zoom = 0;

        private TextureCube cubemap;

        /// <summary>
        /// Constructs an angelic text pane.
        /// </summary>
        public AngelText()
        {
            model = (ManagedModel)"fafont";
            // CopyAbsoluteBoneTransformsTo in Draw needs an array with at least one slot per bone,
            // so it is sized once here from the model.
            bones = new Matrix[model.Bones.Count];
        }

        /// <summary>
        /// Runs the animation logic.
        /// </summary>
        /// <param name="d">The time since the last update.</param>
        public void Update(double d)
        {
            // Draw feeds zoom straight into scale, tilt and offset, so it is kept within 0..1
            // here.
            if (zoom < 0)
                zoom = 0;
            if (zoom > 1)
                zoom = 1;
            step += d;
        }

        /// <summary>
        /// Draws the words.
        /// </summary>
        public void Draw()
        {
            // Scale and X tilt are combined first and the translation is applied last. The tilt is
            // (zoom - 0.5) * 2 * -0.08 radians, so zoom 0 gives +0.08, zoom 0.5 gives 0 and zoom 1
            // gives -0.08; the y offset runs from 0 at zoom 0 to -4.8 at zoom 1.
            Matrix trans = Matrix.Multiply(Matrix.CreateScale(zoom.EasedEnds(zoom) * 0.9f) * Matrix.CreateRotationX(((float)((zoom - 0.5) * 2)) * -0.08f), Matrix.CreateTranslation(-0.1f, 0f + (-4.8f * zoom), -2f));
            Matrix viewMatrix = Matrix.CreateLookAt(new Vector3(0, 0f, 10f), Vector3.Zero, Vector3.Up);
            // A one-radian field of view with near and far planes at 1 and 100000, matched to the
            // viewport's aspect ratio.
            Matrix projectionMatrix = Matrix.CreatePerspectiveFieldOfView(1f, Renderer.GraphicsDevice.Viewport.AspectRatio, 1f, 100000f);
            Renderer.GraphicsDevice.BlendState = BlendState.Opaque;
            Renderer.GraphicsDevice.DepthStencilState = DepthStencilState.Default;
            Renderer.GraphicsDevice.SamplerStates[0] = SamplerState.AnisotropicWrap;
            // The mesh world matrices below index this array by ParentBone.Index.
            model.CopyAbsoluteBoneTransformsTo(bones);
            // A one-pixel dark red cube map is rebuilt and filled on every draw and reflected into
            // the text with the golden diffuse colour; the previous one is released first.
            if (cubemap != null) cubemap.Dispose();
            cubemap = new TextureCube(Renderer.GraphicsDevice, 1, false, SurfaceFormat.Color);
            Color[] colors = new Color[1] {
                Color.DarkRed
            };
            cubemap.SetData<Color>(CubeMapFace.PositiveX, colors);
            cubemap.SetData<Color>(CubeMapFace.NegativeX, colors);
            cubemap.SetData<Color>(CubeMapFace.PositiveY, colors);
            cubemap.SetData<Color>(CubeMapFace.NegativeY, colors);
            cubemap.SetData<Color>(CubeMapFace.PositiveZ, colors);
            cubemap.SetData<Color>(CubeMapFace.NegativeZ, colors);
            foreach (ModelMesh mesh in model.Meshes)
            {
                foreach (Effect effect in mesh.Effects)
                {
                    // The cast throws if any mesh effect is not an EnvironmentMapEffect.
                    EnvironmentMapEffect m = (EnvironmentMapEffect)effect;
                    // The mesh's bone transform is applied before the zoom transform.
                    m.World = bones[mesh.ParentBone.Index] * trans;
                    m.View = viewMatrix;
                    m.Projection = projectionMatrix;
                    m.Texture = Renderer.pixel;
                    m.EnvironmentMap = cubemap;
                    m.AmbientLightColor = Vector3.One;
                    m.DirectionalLight0.Enabled = true;
                    m.DirectionalLight0.DiffuseColor = Vector3.One;
                    m.DirectionalLight0.SpecularColor = Vector3.Zero;
                    // The camera sits at +Z looking at the origin, so this light shines from the
                    // viewer into the scene.
                    m.DirectionalLight0.Direction = new Vector3(0f, 0f, -1f);
                    m.FresnelFactor = 6;
                    m.EnvironmentMapAmount = 2.4f;
                    // ToVector3 divides by 255, giving about (0.50, 0.35, 0.03).
                    m.DiffuseColor = (new Color(128, 88, 8)).ToVector3();
                    m.EnvironmentMapSpecular = (new Color(40, 16, 8)).ToVector3();
                }
                mesh.Draw();
            }
        }
    }
}
