/*
 * Cube around the viewer built from 24 vertices and 36 indices, four corners and two triangles per
 * face, each face drawn with one of six textures. Load must run before Draw: it fills the texture
 * array, loads the shared effect and creates the vertex declaration and buffers on nGL.device.
 * Draw uses a view placed at the origin and looking along the camera's direction, so the cube
 * turns with the camera but never moves with it, then draws the faces one at a time and leaves
 * depth testing and writing on.
 */
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework;

namespace ns.nGL
{
    public class SkyBox : Node
    {
        public Effect effect;
        /// <summary>
        /// Indexed by face: texture[i] goes on vertices 4i to 4i+3, so the order here must match
        /// the vertex blocks in Load.
        /// </summary>
        public Texture2D[] texture=new Texture2D[6];
        VertexBuffer vertices;
        IndexBuffer indices;
        VertexDeclaration vertexDecl;

        public SkyBox()
        {
        }

        public void Load()
        {
            // Face order: 0 and 1 are the z = -50 and z = +50 faces, 2 and 3 the y = -50 and y =
            // +50 faces, 4 and 5 the x = -50 and x = +50 faces.
            texture[0] = Texture.Load("Content/Textures/lateral4");
            texture[1] = Texture.Load("Content/Textures/lateral2");
            texture[2] = Texture.Load("Content/Textures/suelo");
            texture[3] = Texture.Load("Content/Textures/cielo");
            texture[4] = Texture.Load("Content/Textures/lateral1");
            texture[5] = Texture.Load("Content/Textures/lateral3");

            effect = nGL.contentManager.Load<Effect>("Shaders/Effects");

            // Position at byte 0 and texture coordinate at byte 12, after the three 4-byte floats,
            // giving the 20-byte stride of VertexPositionTexture that Draw reads back with
            // GetVertexStrideSize.
            vertexDecl = new VertexDeclaration(nGL.device, new VertexElement[]{
                        new VertexElement(0, 0, VertexElementFormat.Vector3,VertexElementMethod.Default,VertexElementUsage.Position,0),
                        new VertexElement(0, 12, VertexElementFormat.Vector2, VertexElementMethod.Default, VertexElementUsage.TextureCoordinate, 0)
                    });

            vertices = new VertexBuffer(nGL.device, typeof(VertexPositionTexture), 24, BufferUsage.WriteOnly);
            VertexPositionTexture[] skyBoxVertices = new VertexPositionTexture[24];

            // Half size of the cube: every corner is at plus or minus 50 on each axis, so the box
            // is 100 across.
            Vector3 tam = new Vector3(50, 50, 50);

            // Each face's four corners take the texture corners in a loop, so the whole image
            // covers one face; here (1,1), (1,0), (0,0), (0,1).
            skyBoxVertices[0].Position = new Vector3(tam.X, -tam.Y, -tam.Z);
            skyBoxVertices[0].TextureCoordinate.X = 1 ;
            skyBoxVertices[0].TextureCoordinate.Y = 1;


            skyBoxVertices[1].Position = new Vector3(tam.X, tam.Y, -tam.Z);
            skyBoxVertices[1].TextureCoordinate.X = 1;
            skyBoxVertices[1].TextureCoordinate.Y = 0;
           

            skyBoxVertices[2].Position = new Vector3(-tam.X, tam.Y, -tam.Z);
            skyBoxVertices[2].TextureCoordinate.X = 0;
            skyBoxVertices[2].TextureCoordinate.Y = 0;
         

            skyBoxVertices[3].Position = new Vector3(-tam.X, -tam.Y, -tam.Z);
            skyBoxVertices[3].TextureCoordinate.X = 0;
            skyBoxVertices[3].TextureCoordinate.Y = 1;


            skyBoxVertices[4].Position = new Vector3(-tam.X, -tam.Y, tam.Z);
            skyBoxVertices[4].TextureCoordinate.X =1;
            skyBoxVertices[4].TextureCoordinate.Y =1;
       

            skyBoxVertices[5].Position = new Vector3(-tam.X, tam.Y, tam.Z);
            skyBoxVertices[5].TextureCoordinate.X = 1;
            skyBoxVertices[5].TextureCoordinate.Y = 0;
            

            skyBoxVertices[6].Position = new Vector3(tam.X, tam.Y, tam.Z);
            skyBoxVertices[6].TextureCoordinate.X = 0;
            skyBoxVertices[6].TextureCoordinate.Y = 0;
           

            skyBoxVertices[7].Position = new Vector3(tam.X, -tam.Y, tam.Z);
            skyBoxVertices[7].TextureCoordinate.X = 0;
            skyBoxVertices[7].TextureCoordinate.Y = 1;
          

            // Vertices 8 to 11 form the y = -50 face, reusing corner positions of the faces above
            // with their own texture coordinates, which is why corners are repeated across blocks.
            skyBoxVertices[8].Position = new Vector3(-tam.X, -tam.Y, -tam.Z);
            skyBoxVertices[8].TextureCoordinate.X =1;
            skyBoxVertices[8].TextureCoordinate.Y =0;
            

            skyBoxVertices[9].Position = new Vector3(-tam.X, -tam.Y, tam.Z);
            skyBoxVertices[9].TextureCoordinate.X = 1 ;
            skyBoxVertices[9].TextureCoordinate.Y =1;
          

            skyBoxVertices[10].Position = new Vector3(tam.X, -tam.Y, tam.Z);
            skyBoxVertices[10].TextureCoordinate.X = 0;
            skyBoxVertices[10].TextureCoordinate.Y = 1;
            

            skyBoxVertices[11].Position = new Vector3(tam.X, -tam.Y, -tam.Z);
            skyBoxVertices[11].TextureCoordinate.X = 0;
            skyBoxVertices[11].TextureCoordinate.Y = 0 ;
           

            skyBoxVertices[12].Position = new Vector3(tam.X, tam.Y, -tam.Z);
            skyBoxVertices[12].TextureCoordinate.X = 0 ;
            skyBoxVertices[12].TextureCoordinate.Y = 0;
        

            skyBoxVertices[13].Position = new Vector3(tam.X, tam.Y, tam.Z);
            skyBoxVertices[13].TextureCoordinate.X = 0;
            skyBoxVertices[13].TextureCoordinate.Y = 1;
            

            skyBoxVertices[14].Position = new Vector3(-tam.X, tam.Y, tam.Z);
            skyBoxVertices[14].TextureCoordinate.X = 1 ;
            skyBoxVertices[14].TextureCoordinate.Y = 1;
           

            skyBoxVertices[15].Position = new Vector3(-tam.X, tam.Y, -tam.Z);
            skyBoxVertices[15].TextureCoordinate.X = 1;
            skyBoxVertices[15].TextureCoordinate.Y = 0;
            

            skyBoxVertices[16].Position = new Vector3(-tam.X, tam.Y, -tam.Z);
            skyBoxVertices[16].TextureCoordinate.X = 1;
            skyBoxVertices[16].TextureCoordinate.Y = 0;
           

            skyBoxVertices[17].Position = new Vector3(-tam.X, tam.Y, tam.Z);
            skyBoxVertices[17].TextureCoordinate.X = 0;
            skyBoxVertices[17].TextureCoordinate.Y = 0;
            

            skyBoxVertices[18].Position = new Vector3(-tam.X, -tam.Y, tam.Z);
            skyBoxVertices[18].TextureCoordinate.X = 0;
            skyBoxVertices[18].TextureCoordinate.Y = 1;
            

            skyBoxVertices[19].Position = new Vector3(-tam.X, -tam.Y, -tam.Z);
            skyBoxVertices[19].TextureCoordinate.X = 1 ;
            skyBoxVertices[19].TextureCoordinate.Y = 1;
           

            skyBoxVertices[20].Position = new Vector3(tam.X, -tam.Y, -tam.Z);
            skyBoxVertices[20].TextureCoordinate.X =  0;
            skyBoxVertices[20].TextureCoordinate.Y = 1;
           

            skyBoxVertices[21].Position = new Vector3(tam.X, -tam.Y, tam.Z);
            skyBoxVertices[21].TextureCoordinate.X =1 ;
            skyBoxVertices[21].TextureCoordinate.Y = 1;
           
            skyBoxVertices[22].Position = new Vector3(tam.X, tam.Y, tam.Z);
            skyBoxVertices[22].TextureCoordinate.X = 1;
            skyBoxVertices[22].TextureCoordinate.Y = 0;
           
            skyBoxVertices[23].Position = new Vector3(tam.X, tam.Y, -tam.Z);
            skyBoxVertices[23].TextureCoordinate.X = 0;
            skyBoxVertices[23].TextureCoordinate.Y = 0 ;
            
            vertices.SetData<VertexPositionTexture>(skyBoxVertices);
            

            // Six indices per face: two triangles over that face's four vertices.
            indices = new IndexBuffer(nGL.device, typeof(short), 36, BufferUsage.WriteOnly);
            short[] skyBoxIndices = new short[36];

            // The stores are out of line order, but the result per face is 4i, 4i+2, 4i+1, 4i+2,
            // 4i, 4i+3; for i = 1 that is 4, 6, 5, 6, 4, 7, triangles (4,6,5) and (6,4,7).
            for (int i = 0; i < 6; i++)
            {
            
                skyBoxIndices[i * 6] = (short)(i * 4);
                skyBoxIndices[i * 6 + 2] = (short)(i * 4 + 1);
                skyBoxIndices[i * 6 + 1] = (short)(i * 4 + 2);
                skyBoxIndices[i * 6 + 3] = (short)(i * 4 + 2);
                skyBoxIndices[i * 6 + 5] = (short)(i * 4 + 3);
                skyBoxIndices[i * 6 + 4] = (short)(i * 4);
            }

            indices.SetData<short>(skyBoxIndices);
        }

        public override void Draw(State state)
        {

            // Only the direction from camera position to lookAt is kept, with the camera's up; the
            // translation is dropped so the cube stays centered on the viewer.
            Matrix view = Matrix.CreateLookAt(Vector3.Zero, state.camera.lookAt - state.camera.position, state.camera.up);

            effect.CurrentTechnique = effect.Techniques["SkyBox"];
            effect.Parameters["xWorld"].SetValue(Matrix.Identity);
            effect.Parameters["xView"].SetValue(view);
            effect.Parameters["xProjection"].SetValue(state.Projection);


            effect.Begin();

            for (int i = 0; i < 6; i++)
            {
                float frustum = 0;
                if (frustum <= 0)
                {
                    GraphicsDevice device = nGL.device;
                    device.VertexDeclaration = this.vertexDecl;
                    // Stride comes from the declaration, 20 bytes per vertex.
                    device.Vertices[0].SetSource(this.vertices, 0,this.vertexDecl.GetVertexStrideSize(0));
                    device.Indices = this.indices;
                    // Set before the pass begins so this face's texture is the one the pass uses.
                    this.effect.Parameters["xTexture"].SetValue(texture[i]);

                    effect.Techniques[0].Passes[0].Begin();

                    // Draws face i alone: vertices i*4 to i*4+3, indices from i*6, two triangles.
                    // For i = 2 that is vertices 8 to 11 and indices 12 to 17.
                    device.DrawIndexedPrimitives(PrimitiveType.TriangleList, 0, i * 4, 4, i * 6, 2);

                    effect.Techniques[0].Passes[0].End();
                }
            }
            effect.End();

            // Leaves depth testing and depth writes on for whatever draws next, whatever state the
            // SkyBox technique set.
            nGL.device.RenderState.DepthBufferEnable = true;
            nGL.device.RenderState.DepthBufferWriteEnable = true;
        }
    }
}
