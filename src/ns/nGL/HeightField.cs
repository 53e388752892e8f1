/*
 * Holds terrain as a square grid of heights loaded from a heightmap texture. Positions can be
 * queried for clamped, bilinearly interpolated heights and for normals. It draws as 32-cell
 * patches culled against the view frustum, followed by fading ground decals. File names, mapHeight
 * and the effect must be set first, then LoadHeightField reads the textures and calls Rebuild.
 * Decals sample heights, so they are added after loading.
 */
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

using ns.nGL;


namespace ns.nGL
{
	//Definir Heightmap
   public class HeightField : Node
    {
        /// <summary>
        /// A textured grid that follows the terrain over a rectangle; the Vector2 position and size
        /// hold x and z, so their Y is world Z.
        /// </summary>
        private class Decal
        {

            Vector2 position;
            Vector2 size;
            Texture2D texture;
            Vector3 center;
            int[] index;
            VertexPositionNormalTexture[] points;
            int width;
            int height;
            float distanceMin;
            float distanceMax;

            public Effect effect;

            public Decal(Vector2 position, Vector2 size, Texture2D texture, HeightField heightField)
            {
                this.position = position;
                this.size = size;
                this.texture = texture;

                //Hallar el centro
                center = new Vector3();

                // The centre is the rectangle's midpoint at terrain height and is only used for
                // the fade distance. Position (10,20) with size (4,6) gives a centre of (12, h,
                // 23).
                center.X = position.X + size.X / 2;
                center.Z = position.Y + size.Y / 2;
                center.Y = heightField.GetHeight(center.X, center.Z);

                //valores para el lod
                distanceMin = 100;
                // Fully opaque within 100 units of the camera, fading to zero at 150, and not
                // drawn beyond that.
                distanceMax = 150;

                //Comprobamos los trozos que tenemos
                int x1 = (int)Math.Truncate(position.X);
                // Grid bounds are rounded outwards to whole cells: position 2.5 with size 3 covers
                // x from 2 to 6, so width is 5 vertices.
                int x2 = (int)Math.Ceiling(position.X + size.X);
                int z1 = (int)Math.Truncate(position.Y);
                int z2 = (int)Math.Ceiling(position.Y + size.Y);

                // These count vertices, one more than the cells covered.
                width = x2 - x1 + 1;
                height = z2 - z1 + 1;

                points = new VertexPositionNormalTexture[width * height];

                for (int x = 0; x < width; x++)
                {
                    for (int z = 0; z < height; z++)
                    {
                        // Vertices are stored column by column at z + x * height, so each x column
                        // is contiguous, which Draw relies on by offsetting x * height. Texture
                        // coordinates run 0 to 1 across the rounded grid: with width 5, x = 4
                        // gives u = 1.
                        points[z + x * height] = new VertexPositionNormalTexture(
                            new Vector3(x + x1, heightField.GetHeight(x + x1, z + z1), z + z1),
                            Vector3.Up,
                            new Vector2((float)x / (width-1), (float)z / (height-1)));
                    }
                }

                // One strip zigzags between column 0 and column 1. With height 3 it is
                // 0,3,1,4,2,5, and Draw reuses it for every column pair by shifting the vertex
                // offset.
                index = new int[height * 2];

                //creamos la lista de indices
                for (int z = 0; z < height; z++)
                {
                    index[2 * z] = z;
                    index[2 * z + 1] = z + height;
                }
            }

            public void Draw(State state)
            {

                //Calcular el LOD
                float distance = (state.camera.position - center).Length();
                if (distance > distanceMax)
                    return;

                // Between 100 and 150 alpha falls linearly: a distance of 125 gives (150 - 125) /
                // 50 = 0.5.
                float alpha = 1.0f;

                if (distance > distanceMin)
                    alpha = (distanceMax - distance) / (distanceMax - distanceMin);

           
                //Dibujado
                effect.CurrentTechnique = effect.Techniques["Decal"];

                effect.Parameters["xTexture"].SetValue(texture);
                effect.Parameters["xAlpha"].SetValue(alpha);

                effect.Begin();

                foreach (EffectPass pass in effect.CurrentTechnique.Passes) {

                    pass.Begin();
                        
                    state.device.VertexDeclaration = new VertexDeclaration(state.device, VertexPositionNormalTexture.VertexElements);

                    // One strip per pair of adjacent columns, width - 1 strips in all. Each uses 2
                    // * height vertices and draws 2 * height - 2 triangles, so height 3 gives 6
                    // vertices and 4 triangles.
                    for (int x = 0; x < width - 1; x++)
                    {
                        state.device.DrawUserIndexedPrimitives<VertexPositionNormalTexture>(
                            PrimitiveType.TriangleStrip, points,
                            x * height,
                            2 * height,
                            index,
                            0,
                            2 * height - 2);
                    }
                    pass.End();
                }
                effect.End();

            }
        }

        //Lista de decals
        List<Decal> decals;

        /// <summary>
        /// A 33 x 33 vertex block covering 32 x 32 cells; neighbouring patches repeat their shared
        /// edge vertices.
        /// </summary>
        private class Patch
        {
            private int patchSize = 33;
            public VertexPositionNormalTexture[] gridPoints;
            //Todos los índices posibles
            private int[] indexStrip;
            private int[] indexStrip2;
            private int[] indexStrip3;
            //Caja en los límites
            public BoundingBox bbox;

            private int indexSize;
            private int indexSize2;
            private int indexSize3;
            

            public Patch() {
                gridPoints = new VertexPositionNormalTexture[patchSize * patchSize];
                bbox = new BoundingBox();

                //LOD 0
                indexSize = (patchSize - 1) * (patchSize * 2 + 4);
                // For 33 vertices per side this is 32 rows * 70 = 2240 indices.
                indexStrip = new int[indexSize];

                indexSize2 = ((patchSize / 2) - 1) * ((patchSize / 2) * 2 + 4);
                indexStrip2 = new int[indexSize];

                indexSize3 = ((patchSize / 4) - 1) * ((patchSize / 4) * 2 + 4);
                indexStrip3 = new int[indexSize];

                int offset = 0;

                // Each row of cells zigzags through 66 indices between vertex rows i and i + 1.
                for (int i = 0; i < patchSize - 1; i++) {
                    for (int j = 0; j < patchSize; j++) {
                        indexStrip[offset++] = (j) + (i) * patchSize;
                        indexStrip[offset++] = (j) + (i) * patchSize + patchSize;
                    }
                    // Then the row's last vertex and first vertex each appear twice. Every
                    // triangle formed across these repeats has zero area, so the whole patch draws
                    // as one strip without visible joins.
                    indexStrip[offset++] = i * patchSize + patchSize - 1;
                    indexStrip[offset++] = i * patchSize + patchSize - 1;
                    indexStrip[offset++] = i * patchSize;
                    indexStrip[offset++] = i * patchSize;
                }

            }

            //Dibuja el trozo
            public void Draw(int lod) {
                  // A strip of n indices makes n - 2 triangles, 2238 here.
                  nGL.device.DrawUserIndexedPrimitives<VertexPositionNormalTexture>(
                    PrimitiveType.TriangleStrip, gridPoints,
                        0,
                        patchSize * patchSize,
                        indexStrip,
                        0,
                        indexSize - 2);
            }
        }
        
        //Lista de patches para dibujar
        List<Patch> patchList;
        /// <summary>
        /// Reset at the start of each DrawPass, so it holds the count from the most recent pass,
        /// which may be a shadow pass.
        /// </summary>
        public int drawedPatches;

        //Pintar la rejilla
        public bool wired;
        
       //Declaraciones para el heightfield
        VertexPositionNormalTexture[] gridPoints;
        /// <summary>
        /// Row-major by z at x + z * size; size is taken from the texture height, so the heightmap
        /// is expected to be square.
        /// </summary>
        float[] height;
        /// <summary>
        /// Four bytes per lightmap pixel, read as loaded.
        /// </summary>
        byte[] heightFieldLightMap;

        //número de vertices por lado
        int size;

        //Índice de dibujado para GL
        int[] indexStrip;
        int[] index;

        //variables adicionales
        public float mapHeight;
        /// <summary>
        /// Four textures, passed to the effect as Layer0 to Layer3, each with its own scale in the
        /// X, Y, Z and W components of layerScale.
        /// </summary>
        public Texture2D[] layer;
        public Vector4 layerScale;
        public Texture2D alpha;
        public Effect effect;

        public GraphicsDevice device;

        /// <summary>
        /// DrawShadowMap does nothing unless this is true.
        /// </summary>
        public bool autoShadow;

        //Ficheros necesarios para cargarlo con XML
        public string HeightMapFile;
        public string LightMapFile;
        public string AlphaMapFile;
        public string Layer0File;
        public string Layer1File;
        public string Layer2File;
        public string Layer3File;
        

        /// <summary>
        /// Only the top-left corner is checked, and x or z equal to size still passes. A decal that
        /// extends past the edge samples clamped edge heights there.
        /// </summary>
        public void AddDecal(Vector2 position, Vector2 size, Texture2D texture)
        {

            //Por ahora descartamos los que caen fuera del mapa
            if (position.X < 0 || position.Y < 0 || position.X > this.size || position.Y > this.size)
                return;

            Decal d = new Decal(position, size, texture,this);
            decals.Add(d);           
        }
         
        //Constructor
        public HeightField()
        {
            // size stays 0 and height stays null until LoadHeightField runs, so height queries
            // before then fail.
            patchList = new List<Patch>();
            decals = new List<Decal>();
          
            //Layers de textura por defecto
            layer = new Texture2D[4];

            //Escala de textura por cada capa
            layerScale.X = 40f;
            layerScale.Y = 40f;
            layerScale.Z = 40f;
            layerScale.W = 40f;

            //altura máxima del mapa
            mapHeight = 65f;

        }

        //Métods
        public void SetTexture(Texture2D texture, int index)
        {
            // index must be 0 to 3, the length of layer.
            layer[index]=texture;
        }
        
         //Coge el color en la lightMap
        public byte GetColor(int x, int z)
        {
            //Coger el byte del canal rojo
            return heightFieldLightMap[(size * z + x) * 4 + 1];
        }

        //Coge el valor de la altura en terreno en esa coordenada x,z
        public float GetHeight(int x, int z)
        {
            // Out-of-range coordinates clamp to the nearest edge: with size 257, x = -5 reads
            // column 0 and x = 300 reads column 256.
            if (x < 0)
                x = 0;
            if (z < 0)
                z = 0;
            if (x > size - 1)
                x = size - 1;
            if (z > size - 1)
                z = size - 1;

            return height[x + z * size];
        }

        //Coge una altura interpolada
        public float GetHeight(float x, float z)
        {
            // The cast truncates toward zero. For x = 3.25 and z = 7.5 it gives cell (3, 7) with
            // mx 0.25 and mz 0.5, and the result is the 0.25 blend along x of each row, then the
            // 0.5 blend between the rows. For x = -0.5 the cast gives x1 = 0 and mx = -0.5.
            int x1 = (int)x;
            int z1 = (int)z;

            //Alturas de los vertices de la parcelita
            float h00 = GetHeight(x1, z1);
            float h10 = GetHeight(x1 + 1, z1);
            float h01 = GetHeight(x1, z1 + 1);
            float h11 = GetHeight(x1 + 1, z1 + 1);

            //Cantidad de movimiento dentro de la parcelita
            float mx = x - x1;
            float mz = z - z1;

            //Interpolación bilinear de las alturas
            float px0 = MathHelper.Lerp(h00, h10, mx);
            float px1 = MathHelper.Lerp(h01, h11, mx);
            float h = MathHelper.Lerp(px0, px1, mz);

            return h;
        }

        //Coge la normal en el punto x,z
        public Vector3 GetNormal(float x, float z)
        {
            //alturas
            float h00 = GetHeight(x - 0.5f, z - 0.5f);
            // Samples half a unit around the point. The cross product V2 x V1 works out to (-(h10
            // - h00), 1, -(h01 - h00)), which is not normalized; flat ground gives (0, 1, 0).
            float h10 = GetHeight(x + 0.5f, z - 0.5f);
            float h01 = GetHeight(x - 0.5f, z + 0.5f);
            float h11 = GetHeight(x + 0.5f, z + 0.5f);

            Vector3 V1 = new Vector3(1.0f, h10 - h00, 0.0f);
            Vector3 V2 = new Vector3(0.0f, h01-h00, 1.0f);

            Vector3 cross;
            Vector3.Cross(ref V2, ref V1, out cross);

            return cross;
        }
   
        //Rebuild
        public void Rebuild()
        {

                index = new int[size];
                
                indexStrip = new int[size * 2];

                // One vertex per height sample at integer x and z. The texture coordinate is the
                // raw grid position, not a 0 to 1 range.
                gridPoints = new VertexPositionNormalTexture[size * size];

                //El tamaño de cada cuadradito
                float squareSize = 1;

                //Crear la rejilla de índices
                for (int z = 0; z < size; z++)
                {
                    index[z] = z;
                    indexStrip[2 * z] = z;
                    indexStrip[2 * z + 1] = size + z;
                }

                //Crear los puntos del mapa
                for (int x = 0; x < size; x++)
                    for (int z = 0; z < size; z++)
                    {
                        //Calculo de la altura
                        float height = this.height[x + z * size];
                        Vector2 coordTexAlfa = new Vector2(x, z);

                        gridPoints[x + z * size] = new VertexPositionNormalTexture(new Vector3(x * squareSize, height, z * squareSize), GetNormal(x, z), coordTexAlfa);
                    }

                // Each patch reads vertices up to j * 32 + 32, so the grid must have at least
                // numPatches * 32 + 1 vertices per side. Size 257 gives 8 x 8 patches reaching
                // vertex 256.
                int numPatches = size / 32;

                patchList.Clear();

                //Crear las cajas
                for (int i = 0; i < numPatches; i++)
                {
                    for (int j = 0; j < numPatches; j++)
                    {
                        Patch p = new Patch();
                        // The box spans the patch in x and z and the full range from 0 to
                        // mapHeight in y, and only serves the frustum test.
                        p.bbox.Min.X = j * (32);
                        p.bbox.Min.Y = 0;
                        p.bbox.Min.Z = i * (32);
                        p.bbox.Max.X = j * 32 + 32;
                        p.bbox.Max.Y = mapHeight;
                        p.bbox.Max.Z = i * 32 + 32;

                        for (int k = 0; k < 33; k++)
                        {
                            for (int l = 0; l < 33; l++)
                            {
                                int minx = j * 32;
                                int minz = i * 32;

                                // Vertices are structs, so each patch holds its own copies;
                                // Rebuild has to run again after heights change.
                                p.gridPoints[l + k * 33] = gridPoints[l + minx + (k + minz) * size];
                            }
                        }
                        patchList.Add(p);
                    }
                }
            }
        
 


        //Cargar el mapa de alturas, de color y de alpha
        public bool LoadHeightField()
        {
            Log.Instance.Info("Cargando mapa");

            //Cargamos el mapa de alturas
            Texture2D t = Texture.Load(HeightMapFile);

            //Ajustamos el tamaño
            size = t.Height;

            //Cargamos los datos en crudo a un array temporal
            ushort[] hm = new ushort[t.Height * t.Width * 4];
            // The first 16-bit value of each pixel's four is used. Heights scale as value / 65536
            // * mapHeight, so 32768 gives 32.5 with the default 65, and mapHeight must be set
            // before loading.
            height = new float[t.Height * t.Width];
            t.GetData<ushort>(hm);

            //copiamos al heightfield
            for (int i = 0; i < t.Height * t.Width; i++)
            {
                height[i] = mapHeight * (hm[i*4] / 65536.0f);
            }

            //Cargamos cada mapa
            Texture2D textureLayer0 = Texture.Load("Content\\Textures\\" + Layer0File);
            SetTexture(textureLayer0, 0);

            Texture2D textureLayer1 = Texture.Load("Content\\Textures\\" + Layer1File);
            SetTexture(textureLayer1, 1);

            Texture2D textureLayer2 = Texture.Load("Content\\Textures\\" + Layer2File);
            SetTexture(textureLayer2, 2);

            Texture2D textureLayer3 = Texture.Load("Content\\Textures\\" + Layer3File);
            SetTexture(textureLayer3, 3);

            alpha = Texture.Load(AlphaMapFile);

            Texture2D lightMap = Texture.Load(LightMapFile);
            heightFieldLightMap = new byte[lightMap.Width * lightMap.Height * 4];
            lightMap.GetData<byte>(heightFieldLightMap);

            // Rebuild needs size and height, so it must follow the copy above.
            Rebuild();

          
            // No path returns false; a failing texture load throws from its call instead.
            return true;

        }

        //Métodos de dibujado
        public override void Draw(State state)
        {
            // The effect is shared, and the decals leave it on the Decal technique, so each draw
            // method sets its own technique first.
            effect.CurrentTechnique = effect.Techniques["Layered"];

            effect.Parameters["xMapSize"].SetValue(size);
            effect.Parameters["xProjection"].SetValue(state.Projection);
            effect.Parameters["xView"].SetValue(state.View);
            effect.Parameters["xWorld"].SetValue(Matrix.Identity);
            effect.Parameters["Layer0"].SetValue(layer[0]);
            effect.Parameters["Layer1"].SetValue(layer[1]);
            effect.Parameters["Layer2"].SetValue(layer[2]);
            effect.Parameters["Layer3"].SetValue(layer[3]);
            effect.Parameters["Alpha"].SetValue(alpha);
            effect.Parameters["LayerScale"].SetValue(layerScale);
            effect.Parameters["xShadowMap"].SetValue(state.shadowTexture);
            effect.Parameters["xMaxDepth"].SetValue(256.0f);
            effect.Parameters["xLightDirection"].SetValue(new Vector3(0.52981f, -0.319427f, 0.785664f));
            effect.Parameters["xAmbient"].SetValue(0.3f);
            effect.Parameters["xSkyColor"].SetValue(Color.LightCyan.ToVector4());

            state.device.VertexDeclaration = new VertexDeclaration(state.device, VertexPositionNormalTexture.VertexElements);

            effect.Begin();
            foreach (EffectPass pass in effect.CurrentTechnique.Passes)
            {
                pass.Begin();

                DrawPass(state);

                pass.End();
            }
            effect.End();

            //Dibujar los decals
            foreach (Decal d in decals)
            {
                // Decals get the terrain's effect each frame, since Decal.Draw uses it.
                d.effect = effect;
                d.Draw(state);
            }
        }

        /// <summary>
        /// Redraws the visible patches with the Shadow technique, using the light's view-projection
        /// and the shadow map held in state.
        /// </summary>
        public override void DrawShadow(State state)
        {
            //El efecto
            effect.CurrentTechnique = effect.Techniques["Shadow"];

            //El resto de parámetros
            effect.Parameters["xProjection"].SetValue(state.Projection);
            effect.Parameters["xView"].SetValue(state.View);
            effect.Parameters["xWorld"].SetValue(Matrix.Identity);
            effect.Parameters["xTextureEnabled"].SetValue(0);
            effect.Parameters["xLightWorldViewProjection"].SetValue(state.lightViewProjection);
            effect.Parameters["xShadowMap"].SetValue(state.shadowTexture);
            effect.Parameters["xLightDirection"].SetValue(new Vector3(0.52981f, -0.319427f, 0.785664f));
            effect.Parameters["xDiffuseColor"].SetValue(Color.White.ToVector3());

            state.device.VertexDeclaration = new VertexDeclaration(state.device, VertexPositionNormalTexture.VertexElements);

            effect.Begin();
            foreach (EffectPass pass in effect.CurrentTechnique.Passes)
            {
                pass.Begin();

                DrawPass(state);

                pass.End();

            }
            effect.End();
        }

        public override void DrawShadowMap(State state)
        {
            if (!autoShadow)
                return;

            // This uses state's effect, not the terrain's own, and sets the product of state's
            // World, View and Projection as xLightWorldViewProjection.
            state.effect.Parameters["xLightWorldViewProjection"].SetValue(state.World * state.View * state.Projection);
            state.effect.Parameters["xTextureEnabled"].SetValue(0);

            state.device.VertexDeclaration = new VertexDeclaration(state.device, VertexPositionNormalTexture.VertexElements);

            state.effect.Begin();
            foreach (EffectPass pass in state.effect.CurrentTechnique.Passes)
            {
                pass.Begin();

                DrawPass(state);

                pass.End();

            }
            state.effect.End();
        }

        protected void DrawPass(State state)
        {
            drawedPatches = 0;
            int lod=0;
            // The frustum comes from the view and projection current in state, so each kind of
            // pass culls with its own camera.
            BoundingFrustum bf = new BoundingFrustum(state.View*state.Projection);
          
            foreach (Patch p in patchList) {
                // Patches partly inside the frustum are drawn as well as those fully inside; lod
                // stays 0 for every patch.
                if (bf.Contains(p.bbox) != ContainmentType.Disjoint)
                {
                    p.Draw(lod);
                    drawedPatches++;
                } 
            }
        }
    }
}
