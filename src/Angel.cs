/*
 * Draws a spinning, environment-mapped 3D model whose size follows a clamped zoom value. Update
 * keeps zoom within 0 to 1 and adds elapsed time to step. Draw turns zoom and step into a world
 * matrix and sets up the device states. It rebuilds two one-texel cube maps, then sets each mesh's
 * lighting by its name before drawing it.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace SmashBox
{
	public class Angel
	{
		Model font, model;
		Matrix[] fontBones, bones;
		
		/// <summary>
		/// Sum of every d passed to Update; Draw uses step*4 as the Y rotation in radians, so step
		/// 0.5 gives 2 radians.
		/// </summary>
		double step;
		/// <summary>
		/// Public and settable from outside; Update clamps it into 0..1, so a Draw that runs before
		/// Update sees the raw value.
		/// </summary>
		public float zoom = 0;
		
		TextureCube cubemap;
		TextureCube blackcube;
		
		public Angel()
		{
			font = (ManagedModel)"faFont";
			model = (ManagedModel)"fa";
			// Sized to the model's bone count so CopyAbsoluteBoneTransformsTo in Draw has a slot
			// for every bone.
			bones = new Matrix[model.Bones.Count];
			fontBones = new Matrix[font.Bones.Count];
		}
		
		public void Update(double d)
		{
			if (zoom < 0f) zoom = 0f;
			if (zoom > 1f) zoom = 1f;
			step += d;
		}
		
		public void Draw()
		{
			Matrix world = Matrix.Identity;
			// The matrices are multiplied in the order scale, rotate, translate, so the model is
			// scaled and spun about its own origin and only then moved to (0, 1, -2).
			world *= Matrix.CreateScale(zoom.EasedEnds(zoom));
			world *= Matrix.CreateRotationY((float)step*4f);
			world *= Matrix.CreateTranslation(0, 1, -2);
			
			Matrix view = Matrix.CreateLookAt(new Vector3(0, 0, 10), Vector3.Zero, Vector3.Up);
			// A field of view of 1 radian, with near and far planes at 1 and 100000.
			Matrix projection = Matrix.CreatePerspectiveFieldOfView(1f, Renderer.GraphicsDevice.Viewport.AspectRatio, 1f, 100000f);
			
			Renderer.GraphicsDevice.BlendState = BlendState.Opaque;
			Renderer.GraphicsDevice.DepthStencilState = DepthStencilState.Default;
			Renderer.GraphicsDevice.RasterizerState = new RasterizerState { CullMode = CullMode.CullCounterClockwiseFace, FillMode = FillMode.Solid, MultiSampleAntiAlias = true };
			Renderer.GraphicsDevice.SamplerStates[0] = SamplerState.AnisotropicWrap;
			
			// Absolute transforms let each mesh be placed by indexing bones with its ParentBone,
			// then applying the shared world matrix.
			model.CopyAbsoluteBoneTransformsTo(bones);
			
			// One-texel cubes give a single flat reflection colour from every direction, so the
			// environment map acts as a tint rather than a reflected scene.
			// The previous draw's cubes are released before new ones are made.
			if (cubemap != null) cubemap.Dispose();
			cubemap = new TextureCube(Renderer.GraphicsDevice, 1, false, SurfaceFormat.Color);
			Color[] cubeData = new Color[1] { Color.White };
			cubemap.SetData<Color>(CubeMapFace.NegativeX, cubeData);
			cubemap.SetData<Color>(CubeMapFace.PositiveZ, cubeData);
			cubemap.SetData<Color>(CubeMapFace.NegativeY, cubeData);
			cubemap.SetData<Color>(CubeMapFace.PositiveX, cubeData);
			cubemap.SetData<Color>(CubeMapFace.NegativeZ, cubeData);
			cubemap.SetData<Color>(CubeMapFace.PositiveY, cubeData);
			
			if (blackcube != null) blackcube.Dispose();
			blackcube = new TextureCube(Renderer.GraphicsDevice, 1, false, SurfaceFormat.Color);
			Color[] blackcubeData = new Color[1] { Color.DarkRed };
			blackcube.SetData<Color>(CubeMapFace.NegativeX, blackcubeData);
			blackcube.SetData<Color>(CubeMapFace.PositiveZ, blackcubeData);
			blackcube.SetData<Color>(CubeMapFace.NegativeY, blackcubeData);
			blackcube.SetData<Color>(CubeMapFace.PositiveX, blackcubeData);
			blackcube.SetData<Color>(CubeMapFace.NegativeZ, blackcubeData);
			blackcube.SetData<Color>(CubeMapFace.PositiveY, blackcubeData);
			
			foreach (ModelMesh m in model.Meshes)
			{
				// The foreach casts every effect to EnvironmentMapEffect, so a mesh carrying any
				// other effect type throws InvalidCastException here.
				foreach (EnvironmentMapEffect e in m.Effects)
				{
					e.World = bones[m.ParentBone.Index] * world;
					e.View = view;
					e.Projection = projection;
					
					if (m.Name != "blackStuff")
					{
						e.Texture = Renderer.pixel;
						// Only the mesh named bevelPolygon26 takes the dark red cube, a black
						// diffuse colour and a stronger Fresnel and reflection amount; the other
						// meshes get the white cube and gold-toned colours.
						bool red = m.Name == "bevelPolygon26";
						e.EnvironmentMap = red ? blackcube : cubemap;
						e.AmbientLightColor = Vector3.One;
						e.DirectionalLight0.Enabled = true;
						e.DirectionalLight0.DiffuseColor = Vector3.One;
						e.DirectionalLight0.SpecularColor = Vector3.One;
						e.DirectionalLight0.Direction = new Vector3(4, -4, -1);
						e.FresnelFactor = red ? 2f : 4f;
						e.EnvironmentMapAmount = red ? 2.4f : 1.6f;
						e.DiffuseColor = red ? new Vector3(0f, 0f, 0f) : new Color(32, 24, 4).ToVector3();
						e.EnvironmentMapSpecular = red ? new Vector3(.32f, 0, 0) : new Color(160, 104, 8).ToVector3();
					}
					else
					{
						// The blackStuff mesh gets no ambient light, no directional light and zero
						// reflection, and its DiffuseColor is left at whatever value it already
						// holds.
						e.Texture = Renderer.pixel;
						e.EnvironmentMap = cubemap;
						e.AmbientLightColor = new Vector3(0f, 0f, 0f);
						e.DirectionalLight0.Enabled = false;
						e.FresnelFactor = 0f;
						e.EnvironmentMapAmount = 0f;
					}
				}
				// Drawn only after every effect on this mesh has been set up for this frame.
				m.Draw();	
			}
		}
	}
}
