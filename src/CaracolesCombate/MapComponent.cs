/*
 * Builds and renders a game level as an XNA drawable component. Initialize creates a scene graph
 * with four snail meshes, loads a map file into a height field, and creates entities and spawn
 * points from the map, placing floor-bound ones at the terrain height. It then runs the
 * device-reset handler itself to set up the viewports, the shared effect and the snail models.
 * Update writes the current camera's matrices into that effect, and Draw renders the scene graph
 * either full screen or, with more than one local player, as two stacked half-height views. The
 * camera fields must be set before the first Update or Draw.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Content;

using ns.nGL;

namespace CaracolesCombate {
     public class MapComponent : DrawableGameComponent {

        public Effect effect;

        /// <summary>
        /// Read by Initialize, so changing it afterwards has no effect until Initialize runs again.
        /// </summary>
        public string mapFileName;

        IGraphicsDeviceService graphicsDeviceService;

        public Mesh[] nodeCaracol;

        public SceneGraph sceneGraph;

        public HeightField heightField;

        public bool wired;
        public Camera camera;
        public Camera camera2;

        /// <summary>
        /// A value of 1 draws a single full-screen view, and any other value draws the two-view
        /// split using camera and camera2.
        /// </summary>
        public int localPlayers;

        Viewport defaultViewport;
        Viewport topViewport;
        Viewport downViewport;

        //Model
        Model snailModel;

        Color color = Color.Gold;
        
        Random rand = new Random();

        public MapComponent(Game game): base(game) {
            localPlayers = 1;
            mapFileName = "Content/Maps/llanuras.xml";
        }

        /// <summary>
        /// Removes every child from the scene graph root, including the snail meshes and height
        /// field, and does not rebuild them. A call before Initialize does nothing.
        /// </summary>
        public void Reset() {
            if (sceneGraph != null)
                sceneGraph.root.children.Clear();
        }

        public override void Initialize()
        {
            sceneGraph = new SceneGraph();
            nodeCaracol = new Mesh[4];
            for (int i = 0; i < 4; i++) {
                nodeCaracol[i] = new Mesh();
                nodeCaracol[i].tag = "caracol" + i;
                // The node's scale field receives a rotation of -1.57 radians, about a quarter
                // turn, around Z.
                nodeCaracol[i].scale = Matrix.CreateRotationZ(-1.57f);
                sceneGraph.root.Add(nodeCaracol[i]);
            }

            heightField = new HeightField();
            heightField.tag = "suelo";

            MapImporter mapReader = new MapImporter();
            Map map = mapReader.Load(mapFileName);

            heightField.HeightMapFile = map.heightMap;
            heightField.LightMapFile = map.lightMap;
            heightField.AlphaMapFile = map.alphaMap;
            heightField.Layer0File = map.layer0;
            heightField.Layer1File = map.layer1;
            heightField.Layer2File = map.layer2;
            heightField.Layer3File = map.layer3;
            heightField.mapHeight = map.mapHeight;
            // The height field must be loaded here, before the object and spawn-point loops below
            // query GetHeight.
            heightField.LoadHeightField();
            sceneGraph.root.Add(heightField);

            // Existing game entities are cleared before the map's objects and spawn points are
            // added.
            Game1.Instance.ClearEntities();
            
            Random rand = new Random();

            foreach (GameObject obj in map.objects) {
                Entity entity = Game1.Instance.gameObjectManager.Create(obj.type);
                float x, z, y;
                x = obj.position.X;
                z = obj.position.Z;
                y = obj.position.Y;
                // When onFloor is set, the stored Y is discarded and replaced by the terrain
                // height at the object's X and Z.
                if (obj.onFloor ) {
                   y = heightField.GetHeight(x, z);
                }
                entity.node.transformation = Matrix.CreateFromAxisAngle(Vector3.Up, MathHelper.ToRadians(obj.rotation));
                entity.SetPosition(new Vector3(x, y, z));

                
                sceneGraph.root.Add(entity.node);
                Game1.simulator.rigidBody.Add(entity.body);
            }

            foreach (Map.SpawnPoint spawnPoint in map.spawnPoints) {
                SpawnPoint sp = new SpawnPoint();
                sp.time = spawnPoint.time;
                
                float x, z, y;
                x = spawnPoint.position.X;
                z = spawnPoint.position.Z;
                y = spawnPoint.position.Y;
                if (spawnPoint.onFloor) {
                    y = heightField.GetHeight(x, z);
                }
                sp.SetPosition(new Vector3(x, y, z));

                foreach (Map.SpawnPoint.ProbabilityEntity pe in spawnPoint.entities) {
                    sp.AddType(pe.name, pe.prob);
                }

                sp.continuousSpawn = spawnPoint.continuousSpawn;
                Game1.Instance.AddEntity(sp);
            }

            graphicsDeviceService = (IGraphicsDeviceService)Game.Services.GetService(typeof(IGraphicsDeviceService));
            // Called directly with null arguments to run the device setup once. It must come
            // before the tail below, which clones the effect loaded there.
            graphicsDeviceService_DeviceReset(null, null);
            
            Tail t = new Tail();
            t.effect = effect.Clone(nGL.device);
            t.points.Add(new Vector3(256, 10, 256));
            t.points.Add(new Vector3(256, 30, 256));
            t.points.Add(new Vector3(256, 30, 256));
            t.points.Add(new Vector3(25, 30, 25));
            sceneGraph.root.Add(t);

            sceneGraph.skyBox.Load(); 
            base.Initialize();
        }

        void graphicsDeviceService_DeviceReset(object sender, EventArgs e)
        {
            GraphicsDevice device = graphicsDeviceService.GraphicsDevice;
            nGL.device = device;
            
            defaultViewport = device.Viewport;

            topViewport = defaultViewport;
            // The halves use integer division: a screen 720 high starting at Y 0 gives a top view
            // at Y 0 and a bottom view at Y 360, each 360 high. With an odd height, the last row
            // belongs to neither view.
            topViewport.Height = defaultViewport.Height / 2;

            downViewport = defaultViewport;
            downViewport.Height = defaultViewport.Height / 2;
            downViewport.Y = defaultViewport.Height / 2;
            
            effect = Game1.Instance.ContentManager.Load<Effect>("Shaders\\Effects");
            LoadResources((GraphicsDeviceManager)sender);
            // The height field gets its own clone of the effect instead of the instance whose
            // parameters Update sets.
            heightField.effect = effect.Clone(device);
        }

        void LoadResources(GraphicsDeviceManager manager) {
            for (int i = 0; i < 4; i++) {
                // All four meshes load the same model asset through the content manager.
                nodeCaracol[i].model = Game1.Instance.ContentManager.Load<Model>(@"Content\Models\snail14");
                nodeCaracol[i].SetEffect(effect, 2.0f, 0.5f);
            }
        }

        public override void Update(GameTime gameTime) {
            // Only the main camera's matrices are written here, with an identity world matrix.
            effect.Parameters["xView"].SetValue(camera.modelViewMatrix);
            effect.Parameters["xProjection"].SetValue(camera.projectMatrix);
            effect.Parameters["xWorld"].SetValue(Matrix.Identity);
            base.Update(gameTime);
        }

        public override void Draw(GameTime gameTime) {
            //draw objects
            State state = new State();
            state.Projection = camera.projectMatrix;
            state.View = camera.modelViewMatrix;
            state.World = Matrix.Identity;
            state.camera = camera;
            GraphicsDevice device = graphicsDeviceService.GraphicsDevice;
            nGL.device = device;

            // Culling is turned off, so triangles are drawn whichever way they face.
            device.RenderState.CullMode = CullMode.None;
            state.device = device;

            heightField.wired = wired;
            sceneGraph.SetDevice(device);
            sceneGraph.camera = camera;
            sceneGraph.shadowMapEffect = effect;
            // The scene graph is given the first snail mesh's translation as its position.
            sceneGraph.position = nodeCaracol[0].transformation.Translation;

            
            sceneGraph.viewport = defaultViewport;
            if(localPlayers == 1) {
                sceneGraph.viewport = defaultViewport;
                sceneGraph.Draw();
            } else {
                sceneGraph.camera = camera;
                sceneGraph.viewport = topViewport;
                sceneGraph.Draw();

                
                sceneGraph.camera = camera2;
                sceneGraph.viewport = downViewport;
                sceneGraph.Draw();
                
                // The device viewport is put back to full screen after the two half-height passes.
                nGL.device.Viewport = defaultViewport;
            }
            
            base.Draw(gameTime);
        }
    }
}
