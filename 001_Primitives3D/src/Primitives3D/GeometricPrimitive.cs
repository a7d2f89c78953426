/*
 * Base for meshes built on the CPU. A derived constructor appends vertices and indices with
 * AddVertex and AddIndex, using CurrentVertex as the next vertex's index, then calls
 * InitializePrimitive once to copy them into a GPU vertex buffer and a 32-bit index buffer. All
 * instances share one static Effect, which InitEffect must set first. The Draw overloads pick a
 * technique, set matrices and a camera-positioned light on that effect, and finish in Draw(Effect)
 * or in an instanced draw that streams per-instance matrices from a second, growable buffer. The
 * lists are kept after upload because every draw takes its vertex and triangle counts from them.
 */
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace Primitives3D
{
    public abstract class GeometricPrimitive : IDisposable
    {
        #region Fields

        /// <summary>
        /// If this list has entries, InitializePrimitive and the draws use it in place of
        /// colorVertices; AddVertex only ever appends to colorVertices.
        /// </summary>
        List<VertexPositionNormalBinormalTangentTexture> vertices = new List<VertexPositionNormalBinormalTangentTexture>();
        List<VertexPositionNBTTextureColor> colorVertices = new List<VertexPositionNBTTextureColor>();
        /// <summary>
        /// Held as int and uploaded as a 32-bit index buffer, so meshes are not limited to 65535
        /// vertices.
        /// </summary>
        List<int> indices = new List<int>();


        VertexBuffer vertexBuffer;
        IndexBuffer indexBuffer;
        /// <summary>
        /// Shared by every primitive and set only by InitEffect, which must run before the static
        /// setters or any Draw overload that uses it.
        /// </summary>
        static Effect m_myEffect;

        /// <summary>
        /// The color member of the effect's light structure, cached by InitEffect for the
        /// LightColor setter.
        /// </summary>
        static EffectParameter m_myLightColor;

        static Color m_ambientColor = Color.Gray;

        VertexBufferBinding vertexBufferBinding;
        VertexBufferBinding instanceBufferBinding;

        static Color m_LightColor = Color.Gray;

        /// <summary>
        /// These setters push to the effect only when the value changes. InitEffect does not push
        /// the starting values, so assigning a value equal to the current one leaves the shader's
        /// own setting in place.
        /// </summary>
        public static Color AmbientColor
        {
            get { return m_ambientColor; }
            set 
            {
                if (value != m_ambientColor)
                {
                    m_ambientColor = value;
                    m_myEffect.Parameters["AmbientLight"].SetValue(m_ambientColor.ToVector3());
                }
            }
        }

        public static Color LightColor
        {
            get { return m_LightColor; }
            set 
            { 
                if(m_LightColor != value)
                {
                    m_LightColor = value;
                    // Sent as a Vector4 including alpha, while AmbientColor is sent as RGB only.
                    m_myLightColor.SetValue(m_LightColor.ToVector4());
                }
            }
        }


        static int m_SpecularPow = 15;
        
        public static int SpecularPow
        {
            get { return m_SpecularPow; }
            set 
            { 
                if(m_SpecularPow != value)
                {
                    m_SpecularPow = value;
                    // Converted to a float exponent for the shader.
                    m_myEffect.Parameters["SpecularPow"].SetValue((float)m_SpecularPow);
                }
            }
        }

        /// <summary>
        /// Kept in tenths: the shader receives value / 10, so the default 10 arrives as 1.0.
        /// </summary>
        static int m_SpecularIntensity = 10;

        public static int SpecularIntensity
        {
            get { return m_SpecularIntensity; }
            set
            {
                if(m_SpecularIntensity != value)
                {
                    m_SpecularIntensity = value;
                    m_myEffect.Parameters["SpecularIntensity"].SetValue(m_SpecularIntensity/10.0f);
                }
            }
        }

        /// <summary>
        /// Also in tenths: the default 6 reaches DiffuseLight as 0.6.
        /// </summary>
        static int m_DiffusePower = 6;

        public static int DiffusePower
        {
            get { return m_DiffusePower; }
            set
            {
                if(m_DiffusePower != value)
                {
                    m_DiffusePower = value;
                    m_myEffect.Parameters["DiffuseLight"].SetValue(m_DiffusePower/10.0f);
                }
            }
        }
          

        #region Hardware Instancing

        /// <summary>
        /// Holds one Matrix per instance. The instanced Draw grows it on demand and never shrinks
        /// it; Dispose frees it.
        /// </summary>
        DynamicVertexBuffer instanceVertexBuffer;
        /// <summary>
        /// Two-stream binding rebuilt whenever the instance buffer is reallocated, with geometry in
        /// slot 0 and instance matrices in slot 1.
        /// </summary>
        VertexBufferBinding[] m_bindings;

        // Instance vertex declaration is 4x the size of a Vector4, because a single Vector4
        // can only hold one row of the instance matrix.
        static readonly VertexDeclaration instanceVertexDeclaration = new VertexDeclaration
        (
            new VertexElement(0, VertexElementFormat.Vector4, VertexElementUsage.BlendWeight, 0),
            new VertexElement(16, VertexElementFormat.Vector4, VertexElementUsage.BlendWeight, 1),
            new VertexElement(32, VertexElementFormat.Vector4, VertexElementUsage.BlendWeight, 2),
            new VertexElement(48, VertexElementFormat.Vector4, VertexElementUsage.BlendWeight, 3)
        );

        #endregion Hardware Instancing
        #endregion Fields

        #region Protected
        protected void AddVertex(Vector3 position, Vector3 normal)
        {
            AddVertex(position, normal, Color.White);
        }

        protected void AddVertex(Vector3 position, Vector3 normal, Color c)
        {
            colorVertices.Add(new VertexPositionNBTTextureColor(position, normal, c));
        }

        protected void AddIndex(int index)
        {
            if (index > int.MaxValue)
                throw new ArgumentOutOfRangeException("index");

            indices.Add(index);
        }

        /// <summary>
        /// Index that the next added vertex will receive, taken from the larger list. Derived
        /// classes pass it to AddIndex before adding that face's vertices.
        /// </summary>
        protected int CurrentVertex
        {
            get { if (vertices.Count > colorVertices.Count) return vertices.Count; else return colorVertices.Count; }
        }

        /// <summary>
        /// Sets light falloff to 0 and range to 3000 here only, because no draw touches them
        /// afterwards. It also caches the light color parameter for the LightColor setter.
        /// </summary>
        public static void InitEffect(Effect e)
        {
            m_myEffect = e;

            EffectParameter lightStruct = m_myEffect.Parameters["light"];
            lightStruct.StructureMembers["falloff"].SetValue(0.0f);
            lightStruct.StructureMembers["range"].SetValue(3000);
            m_myLightColor = lightStruct.StructureMembers["color"];
        }

        public static Effect GetEffect()
        {
            return m_myEffect;
        }


        /// <summary>
        /// Allows derived classes to copy their vertex and index data into
        /// the real vertex and index buffers.
        /// </summary>
        protected void InitializePrimitive(GraphicsDevice graphicsDevice)
        {
            // Uploads whichever list is filled. Call it once, after every AddVertex and AddIndex
            // call, because the draws read their counts from the lists and later additions would
            // never reach the buffers.
            if (vertices.Count > 0)
            {
                vertexBuffer = new VertexBuffer(graphicsDevice, typeof(VertexPositionNormalBinormalTangentTexture), vertices.Count, BufferUsage.None);
                vertexBuffer.SetData(vertices.ToArray());
                vertexBufferBinding = new VertexBufferBinding(vertexBuffer, 0, 0);
            }
            else
            {
                vertexBuffer = new VertexBuffer(graphicsDevice, typeof(VertexPositionNBTTextureColor), colorVertices.Count, BufferUsage.None);
                vertexBuffer.SetData(colorVertices.ToArray());
                vertexBufferBinding = new VertexBufferBinding(vertexBuffer, 0, 0);

            }

            // ThirtyTwoBits matches the List<int> of indices.
            indexBuffer = new IndexBuffer(graphicsDevice, IndexElementSize.ThirtyTwoBits, indices.Count, BufferUsage.None);
            indexBuffer.SetData(indices.ToArray());
        }

        #endregion Protected

        #region Abstract

        /// <summary>
        /// Finalizes an instance of the GeometricPrimitive class.
        /// </summary>
        ~GeometricPrimitive()
        {
            // Passes false, so the finalizer frees nothing; the GPU buffers are released only
            // through Dispose().
            Dispose(false);
        }


        /// <summary>
        /// Frees resources used by this object.
        /// </summary>
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }


        /// <summary>
        /// Overridable dispose method performs the actual work of freeing
        /// managed and unmanaged resources.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            // Only the explicit path frees the vertex, index and instance buffers. Each is
            // null-checked because it may never have been created, for example the instance buffer
            // when no instanced draw ran.
            if (disposing)
            {
                if (vertexBuffer != null)
                    vertexBuffer.Dispose();

                if (indexBuffer != null)
                    indexBuffer.Dispose();

                if (instanceVertexBuffer != null)
                    instanceVertexBuffer.Dispose();
            }
        }

        #endregion  Abstract

        #region Draw

        /// <summary>
        /// Draws the primitive model, using the specified effect. Unlike the other
        /// Draw overload where you just specify the world/view/projection matrices
        /// and color, this method does not set any renderstates, so you must make
        /// sure all states are set to appropriate values before calling this.
        /// </summary>
        public void Draw(Effect effect)
        {
            // Uses the effect's own device and binds just this primitive's single stream,
            // replacing any two-stream binding left by an instanced draw.
            GraphicsDevice device = effect.GraphicsDevice;

            device.SetVertexBuffer(vertexBuffer);
            device.Indices = indexBuffer;
            foreach (EffectPass pass in effect.CurrentTechnique.Passes)
            {
                pass.Apply();

                // Triangle list: every three indices form one triangle, so the cube's 36 indices
                // give 12.
                int primitiveCount = indices.Count / 3;

                // The vertex count comes from the same list that InitializePrimitive uploaded, so
                // the list must not change after upload.
                if (vertices.Count > 0)
                {
                    device.DrawIndexedPrimitives(PrimitiveType.TriangleList, 0, 0, vertices.Count, 0, primitiveCount);
                }
                else
                {
                    device.DrawIndexedPrimitives(PrimitiveType.TriangleList, 0, 0, colorVertices.Count, 0, primitiveCount);
                }
            }
        }

        #region HARDWARE INSTANCING

        /// <summary>
        /// Draws a batch of copies of the model, using hardware instancing.
        /// </summary>
        public void Draw(Matrix[] instances, int numInstances, Matrix view, Matrix projection, Vector3 camPos)
        {
            // Returning here also avoids creating a zero-sized instance buffer.
            if (numInstances == 0)
                return;

            // Instance transform matrices are added as a second vertex stream.
            Effect effect = m_myEffect;
            GraphicsDevice device = effect.GraphicsDevice;

            // Unbinds all streams first, so the instance buffer is not bound while it is disposed,
            // recreated or written below.
            device.SetVertexBuffers(null);

            // The buffer is replaced only when the request exceeds its capacity: after a
            // 250-instance buffer, 100 instances reuse it and 300 replace it.
            if ((instanceVertexBuffer == null) ||
                            (numInstances > instanceVertexBuffer.VertexCount))
            {
                // If we have no buffer, or the current buffer is too small for our data,
                // allocate a new buffer that's big enough.
                if (instanceVertexBuffer != null)
                    instanceVertexBuffer.Dispose();

                instanceVertexBuffer = new DynamicVertexBuffer(device, instanceVertexDeclaration,
                                                               numInstances,
                                                               BufferUsage.WriteOnly);
                // Frequency 1 advances this stream once per instance, while the geometry binding
                // (frequency 0) advances once per vertex.
                instanceBufferBinding = new VertexBufferBinding(instanceVertexBuffer, 0, 1);

                m_bindings = new VertexBufferBinding[2];
                // Reuses the geometry binding made in InitializePrimitive, so that method must
                // have run first.
                m_bindings[0] = vertexBufferBinding;
                m_bindings[1] = instanceBufferBinding;
            }

                // Copies only the first numInstances matrices; each 64-byte Matrix fills one
                // instance element of four Vector4 rows.
                instanceVertexBuffer.SetData(instances, 0, numInstances,
                                           SetDataOptions.None);

                device.SetVertexBuffers(m_bindings);
                device.Indices = indexBuffer;
                effect.CurrentTechnique = effect.Techniques["HardwareInstancing"];

                // World is identity because each instance's own matrix supplies its transform.
                effect.Parameters["World"].SetValue(Matrix.Identity);
                effect.Parameters["View"].SetValue(view);
                effect.Parameters["Projection"].SetValue(projection);

                m_myEffect.Parameters["cameraPosition"].SetValue(camPos);

                EffectParameter lightStruct = m_myEffect.Parameters["light"];
                // The light sits at the camera, with w = 0 in the packed position.
                lightStruct.StructureMembers["position"].SetValue(new Vector4(camPos.X, camPos.Y, camPos.Z, 0.0f));
            

            foreach (EffectPass pass in effect.CurrentTechnique.Passes)
            {
                pass.Apply();

                // Same counts as Draw(Effect); each pass draws numInstances copies of the whole
                // mesh.
                int primitiveCount = indices.Count / 3;
                if (vertices.Count > 0)
                {
                    device.DrawInstancedPrimitives(PrimitiveType.TriangleList, 0, 0, vertices.Count,
                                                     0, primitiveCount, numInstances);
                }
                else
                {
                    device.DrawInstancedPrimitives(PrimitiveType.TriangleList, 0, 0, colorVertices.Count,
                                                     0, primitiveCount, numInstances);
                }
            }
        }

        #endregion HARDWARE INSTANCING

        /// <summary>
        /// Draws the primitive model, using the specified matrices and colors.
        /// </summary>
        public void Draw(Matrix world, Matrix view, Matrix projection, Color color, int material, Vector3 camPos)
        {
            // Selects the non-instanced technique, replacing whatever the instanced draw left
            // selected.
            m_myEffect.CurrentTechnique = m_myEffect.Techniques["NoInstancing"];

            // The fourth column, which is (0,0,0,1) for an ordinary XNA transform, is overwritten
            // to carry color and material. world is a struct copy, so the caller's matrix is
            // untouched. For example, color (255,128,0) with material 2 gives M14 = 1, M24 ≈
            // 0.502, M34 = 0 and M44 = 1.99.
            world.M14 = color.R / 255.0f;
            world.M24 = color.G / 255.0f;
            world.M34 = color.B / 255.0f;
            world.M44 = material -.01f;


            m_myEffect.Parameters["World"].SetValue(world);
            m_myEffect.Parameters["View"].SetValue(view);
            m_myEffect.Parameters["Projection"].SetValue(projection);

            m_myEffect.Parameters["cameraPosition"].SetValue(camPos);

            EffectParameter lightStruct = m_myEffect.Parameters["light"];
            lightStruct.StructureMembers["position"].SetValue(new Vector4(camPos.X,camPos.Y,camPos.Z,0.0f));

            // Set renderstates for alpha blending.
            GraphicsDevice device = m_myEffect.GraphicsDevice;

            device.DepthStencilState = DepthStencilState.Default;
            // Alpha is not packed into the matrix; it only picks the blend state, AlphaBlend for
            // any alpha below 255 and Opaque otherwise.
            if (color.A < 255)
                device.BlendState = BlendState.AlphaBlend;
            else
                device.BlendState = BlendState.Opaque;


            Draw(m_myEffect);
        }

        /// <summary>
        /// Draws the primitive model, using the specified matrices.
        /// </summary>
        public void Draw(Matrix world, Matrix view, Matrix projection, int material, Vector3 camPos)
        {
            // Same packing as the colored overload, but the color is fixed at white (1,1,1), the
            // technique differs and blending is always opaque.
            m_myEffect.CurrentTechnique = m_myEffect.Techniques["NoInstancingModels"];

            world.M14 = 1.0f;
            world.M24 = 1.0f;
            world.M34 = 1.0f;
            world.M44 = material - .01f;


            m_myEffect.Parameters["World"].SetValue(world);
            m_myEffect.Parameters["View"].SetValue(view);
            m_myEffect.Parameters["Projection"].SetValue(projection);

            m_myEffect.Parameters["cameraPosition"].SetValue(camPos);

            EffectParameter lightStruct = m_myEffect.Parameters["light"];
            lightStruct.StructureMembers["position"].SetValue(new Vector4(camPos.X, camPos.Y, camPos.Z, 0.0f));

            GraphicsDevice device = m_myEffect.GraphicsDevice;

            device.DepthStencilState = DepthStencilState.Default;
            device.BlendState = BlendState.Opaque;


            Draw(m_myEffect);
        }

        #endregion Draw
    }
}
