/*
 * Draws a spinning textured cube in 3D with XNA's BasicEffect. The constructor uploads a fixed
 * 24-vertex, 36-index mesh into GPU buffers on Renderer.GraphicsDevice and binds the cube texture
 * to the effect. The owner then changes step and calls Draw, which turns step into a rotation,
 * sets up camera and projection and issues one indexed draw.
 */
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;

namespace SmashBox
{
    public class Cube
    {
        ManagedTexture box = ManagedTexture.Get("cube");
        public static bool on = false;

        /// <summary>
        /// Animation clock read by Draw; nothing here advances it, so the cube turns only when the
        /// owner changes it.
        /// </summary>
        public float step;

        Vector3[] normals = new Vector3[]
        {
            new Vector3(0,0,1),
            new Vector3(0,0,-1),
            new Vector3(1,0,0),
            new Vector3(-1,0,0),
            new Vector3(0,1,0),
            new Vector3(0,-1,0)
        };

        /// <summary>
        /// Texture coordinates for the four corners of the image; every face below maps the whole
        /// texture once.
        /// </summary>
        static Vector2 topLeft = new Vector2(0, 0);
        static Vector2 topRight = new Vector2(1, 0);
        static Vector2 bottomLeft = new Vector2(0, 1);
        static Vector2 bottomRight = new Vector2(1, 1);

        /// <summary>
        /// Four vertices per face rather than eight shared corners, so each face carries its own
        /// texture coordinates; every position is plus or minus 1, giving a cube two units wide
        /// centred on the origin.
        /// </summary>
        VertexPositionTexture[] vertices = new VertexPositionTexture[]
        {
            // Top
            new VertexPositionTexture(new Vector3(-1, -1, 1), bottomLeft),
            new VertexPositionTexture(new Vector3(-1, 1, 1), topLeft),
            new VertexPositionTexture(new Vector3(1, -1, 1), bottomRight),
            new VertexPositionTexture(new Vector3(1, 1, 1), topRight),
            
            // Bottom
            new VertexPositionTexture(new Vector3(1, -1, -1), bottomLeft),
            new VertexPositionTexture(new Vector3(1, 1, -1), topLeft),
            new VertexPositionTexture(new Vector3(-1, -1, -1), bottomRight),
            new VertexPositionTexture(new Vector3(-1, 1, -1), topRight),

            // Left
            new VertexPositionTexture(new Vector3(-1, -1, -1), bottomLeft),
            new VertexPositionTexture(new Vector3(-1, 1, -1), topLeft),
            new VertexPositionTexture(new Vector3(-1, -1, 1), bottomRight),
            new VertexPositionTexture(new Vector3(-1, 1, 1), topRight),

            // Right
            new VertexPositionTexture(new Vector3(1, -1, 1), bottomLeft),
            new VertexPositionTexture(new Vector3(1, 1, 1), topLeft),
            new VertexPositionTexture(new Vector3(1, -1, -1), bottomRight),
            new VertexPositionTexture(new Vector3(1, 1, -1), topRight),

            // Front
            new VertexPositionTexture(new Vector3(-1, 1, 1), bottomLeft),
            new VertexPositionTexture(new Vector3(-1, 1, -1), topLeft),
            new VertexPositionTexture(new Vector3(1, 1, 1), bottomRight),
            new VertexPositionTexture(new Vector3(1, 1, -1), topRight),

            // Back
            new VertexPositionTexture(new Vector3(-1, -1, -1), bottomLeft),
            new VertexPositionTexture(new Vector3(-1, -1, 1), topLeft),
            new VertexPositionTexture(new Vector3(1, -1, -1), bottomRight),
            new VertexPositionTexture(new Vector3(1, -1, 1), topRight)
        };

        /// <summary>
        /// Each face's quad is split into two triangles, (a, a+1, a+2) then (a+2, a+1, a+3) with a
        /// = 0, 4, 8 up to 20; 36 indices make 12 triangles.
        /// </summary>
        short[] indices = new short[]
        {
            0, 1, 2,
            2, 1, 3,
            4, 5, 6,
            6, 5, 7,
            8, 9, 10,
            10, 9, 11,
            12, 13, 14,
            14, 13, 15,
            16, 17, 18,
            18, 17, 19,
            20, 21, 22,
            22, 21, 23,
        };

        protected VertexBuffer vertexBuffer;
        protected IndexBuffer indexBuffer;
        protected BasicEffect effect;

        public Cube() : this(0.28f)
        {
        }

        /// <summary>
        /// Renderer.GraphicsDevice must already exist, because both buffers and the effect are
        /// created on it here.
        /// </summary>
        public Cube(float size)
        {
            vertexBuffer = new VertexBuffer(Renderer.GraphicsDevice, typeof(VertexPositionTexture), vertices.Length, BufferUsage.WriteOnly);
            indexBuffer = new IndexBuffer(Renderer.GraphicsDevice, IndexElementSize.SixteenBits, indices.Length, BufferUsage.WriteOnly);

            vertexBuffer.SetData(vertices);
            indexBuffer.SetData(indices);

            effect = new BasicEffect(Renderer.GraphicsDevice);
            effect.TextureEnabled = true;
            effect.Texture = box;
        }

        public void Draw()
        {
            GraphicsDevice device = effect.GraphicsDevice;

            // Step feeds yaw, pitch and roll at different rates; step = 10 gives 4, 7 and 11
            // radians.
            float rotX = step * 0.4f;
            float rotY = step * 0.7f;
            float rotZ = step * 1.1f;

            Vector3 center = new Vector3(0.1f, -0.8f, 0);
            Vector3 camera = new Vector3(0, 0, 14);

            Matrix world = Matrix.CreateFromYawPitchRoll(rotX, rotY, rotZ);
            // The camera sits 14 units along +Z from the look-at point (0.1, -0.8, 0) rather than
            // from the cube's origin, so the cube appears shifted off the screen centre.
            Matrix view = Matrix.CreateLookAt(camera + center, center, Vector3.Up);
            // One-radian vertical field of view, near and far planes at 1 and 100 units, using the
            // viewport's current aspect ratio.
            Matrix projection = Matrix.CreatePerspectiveFieldOfView(1, device.Viewport.AspectRatio, 1, 100);

            effect.World = world;
            effect.View = view;
            effect.Projection = projection;

            // Turns depth testing on and blending off for the cube, whatever state earlier drawing
            // left on the device.
            device.DepthStencilState = DepthStencilState.Default;
            device.BlendState = BlendState.Opaque;

            // Only the first pass of the current technique is applied.
            effect.CurrentTechnique.Passes[0].Apply();

            device.SetVertexBuffer(vertexBuffer);
            device.Indices = indexBuffer;

            int primitiveCount = indices.Length / 3;
            device.DrawIndexedPrimitives(PrimitiveType.TriangleList, 0, 0, vertices.Length, 0, primitiveCount);
        }
    }
}
