/*
 * Runs the game: it owns the graphics device, the map, the cameras, the HUD, the physics simulator
 * and the list of live entities, and switches between the main menu and a round of play. A start
 * method resets the map, spawns snails and thirty boxes, and enters Playing. Each Update then
 * reads input, applies drive forces and shots, moves the follow cameras, updates and prunes
 * entities and steps the simulator. Collision handlers on snail and projectile bodies apply
 * pickups, damage and the kill count that decides the sixty-second round.
 */
#region Using Statements
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Storage;
using nGL = ns.nGL;

using Vector2 = Microsoft.Xna.Framework.Vector2;
using Vector3 = Microsoft.Xna.Framework.Vector3;
using Matrix = Microsoft.Xna.Framework.Matrix;

using AI = CaracolesCombate.AI;

using gui = ns.gui;
#endregion

namespace CaracolesCombate
{
    /// <summary>
    /// This is the main type for your game
    /// </summary>
    public class Game1 : Microsoft.Xna.Framework.Game
    {
        GraphicsDeviceManager graphics;
        /// <summary>
        /// Handed to nGL as its shared content manager and the only manager emptied in
        /// UnloadGraphicsContent; the contentManager field below is a separate instance exposed
        /// through the ContentManager property.
        /// </summary>
        ContentManager content;

        ScoreComponent scoreComponent;
        MapComponent mapComponent;

        ContentManager contentManager;

        ns.nGL.Camera camera;
        ns.nGL.Camera camera2;
        

        ns.nGL.ParticleEmissor particleEmissor;

        /// <summary>
        /// Shared random source; StartGame uses it to scatter boxes over 0 to 512 on X and Z.
        /// </summary>
        public System.Random rand = new Random();
        /// <summary>
        /// Indexed by player and sized for two, so numPlayers must not exceed 2; slot 0 is driven
        /// by gamepad one and followed by the first camera.
        /// </summary>
        Caracol[] caracol;

        int numPlayers;
        int numLocalPlayers;
        int[] indexLocalPlayers;

        AI.AI ai;
        /// <summary>
        /// Static so other classes reach the physics world; StartGame registers bodies and the
        /// terrain in it, and Update steps it once per unpaused frame.
        /// </summary>
        public static ns.Phys.Simulator simulator;

        public ContentManager ContentManager
        {
            get { return contentManager; }
        }

        /// <summary>
        /// Toggled by Start and set when a round is won or lost; while true, round time, jumps,
        /// shots, entity updates and physics stand still, though input and cameras are still
        /// processed.
        /// </summary>
        bool paused;

        /// <summary>
        /// Seconds of unpaused play in the current round; drives the 60 second limit and the exit
        /// past 65.
        /// </summary>
        float time;

        GameState gameState;
        enum GameState
        {
            MainMenu,
            Loading,
            Playing,
        }


        gui.Text fpsText;
        gui.Text patchesText;
        gui.Text timeText;
        gui.GUI Gui;
        gui.Image caracolSpeedo;
        gui.Image[] grenades;
        gui.Text bugsText;
        gui.Text healthText;

        /// <summary>
        /// Bugs removed by projectile blasts this round; reaching 30 wins.
        /// </summary>
        int bugsKilled;


        MenuComponent mainMenuComponent;
        MainMenu mainMenu;
        HUD hud;
        /// <summary>
        /// Set in the constructor so entities such as SpawnPoint can reach the object manager and
        /// entity list without holding a reference.
        /// </summary>
        public static Game1 Instance;

        List<Entity> entities;
        /// <summary>
        /// Entities created while the entities list is being enumerated; List&lt;T&gt; throws if
        /// changed inside a foreach, so these are added after the entity update loop.
        /// </summary>
        List<Entity> entities_AddAfterUpdate;
        List<Zone> zones;
        List<Mine> mines;

        /// <summary>
        /// en-US number format, which uses "." as the decimal separator regardless of the machine's
        /// culture.
        /// </summary>
        public System.Globalization.NumberFormatInfo nfi;

        ns.nGL.ParticleEmissor particleEmissor2;

        public GameObjectManager gameObjectManager;

        /// <summary>
        /// Start button state from the previous frame, so pause toggles only on the press edge.
        /// </summary>
        bool wasStartPressed;

        /// <summary>
        /// Creates managers, cameras, simulator and components but adds none of the components to
        /// Components; the menu component is added in Initialize and the map component only when a
        /// mode starts.
        /// </summary>
        public Game1()
        {
            ns.LogFile.Create();
            Game1.Instance = this;
            numLocalPlayers = 1;
            numPlayers = 1;
            ns.Log.Instance.Info("Caracoles de Combate iniciándose");

            nfi = new System.Globalization.CultureInfo("en-US").NumberFormat;

            gameObjectManager = new GameObjectManager();

            graphics = new GraphicsDeviceManager(this);
            content = new Microsoft.Xna.Framework.Content.ContentManager(Services);
            // nGL loads textures through this static manager, and Initialize loads the HUD icons
            // through it, so it must be set before Initialize runs.
            ns.nGL.nGL.contentManager = content;

            simulator = new ns.Phys.Simulator();

            scoreComponent = new ScoreComponent(this);
            mapComponent = new MapComponent(this);

            camera = new ns.nGL.Camera();
            camera2 = new ns.nGL.Camera();
            camera.position.X = 10.0f;
            camera.position.Y = 10.0f;
            camera.position.Z = 20.0f;
            if (numLocalPlayers == 2)
            {
                camera.aspectRatio *= 2.0f;
                camera2.aspectRatio *= 2.0f;
            }
            mapComponent.camera = camera;
            mapComponent.camera2 = camera2;
            mapComponent.localPlayers = numLocalPlayers;
            caracol = new Caracol[2];

            entities = new List<Entity>();
            entities_AddAfterUpdate = new List<Entity>();
            zones = new List<Zone>();

            mainMenu = new MainMenu();

            bugsKilled = 0;

            gameState = GameState.MainMenu;
            ai = new AI.AI();

            particleEmissor = new ns.nGL.ParticleEmissor();
            particleEmissor2 = new ns.nGL.ParticleEmissor();
            contentManager = new Microsoft.Xna.Framework.Content.ContentManager(Services);

            graphics.IsFullScreen = true;
            graphics.ApplyChanges();
            // Vertical sync is turned off so frame rate is not capped to the display refresh; each
            // setting is followed by ApplyChanges.
            graphics.SynchronizeWithVerticalRetrace = false;
            graphics.ApplyChanges();
        }

        /// <summary>
        /// Allows the game to perform any initialization it needs to before starting to run.
        /// This is where it can query for any required services and load any non-graphic
        /// related content.  Calling base.Initialize will enumerate through any components
        /// and initialize them as well.
        /// </summary>
        protected override void Initialize()
        {
            // The object manager is initialized before anything calls Create on it, as StartGame
            // and shots do.
            gameObjectManager.Initialize();
            Microsoft.Xna.Framework.Graphics.IGraphicsDeviceService graphicsDeviceService =
                (Microsoft.Xna.Framework.Graphics.IGraphicsDeviceService)Services.GetService(
                    typeof(Microsoft.Xna.Framework.Graphics.IGraphicsDeviceService));
            Microsoft.Xna.Framework.Graphics.GraphicsDevice graphicsDevice = graphicsDeviceService.GraphicsDevice;
            // Publishes the device as nGL's static device; Update later switches its fill mode
            // through it.
            ns.nGL.nGL.device = graphicsDevice;

            base.Initialize();

            mainMenu.Initialize();

            // The menu component is the first component added, so the game opens on the main menu.
            mainMenuComponent = new MenuComponent(this);
            mainMenuComponent.SetMenu(mainMenu);
            Components.Add(mainMenuComponent);

            fpsText = new gui.Text("FPS", new Vector2(100.0f, 0.0f));
            fpsText.color = Microsoft.Xna.Framework.Graphics.Color.White;
            fpsText.visible = false;

            patchesText = new gui.Text("", new Vector2(40.0f, 550.0f));
            patchesText.color = Microsoft.Xna.Framework.Graphics.Color.Yellow;

            Gui = new gui.GUI();
            Gui.Add(fpsText);
            patchesText.visible = false;
            Gui.Add(patchesText);


            // Kill counter against the fixed target of thirty, drawn at the same spot as the
            // hidden patches text.
            bugsText = new gui.Text("0/30", new Vector2(40.0f, 550.0f));
            bugsText.color = Microsoft.Xna.Framework.Graphics.Color.Yellow;
            bugsText.visible = true;
            Gui.Add(bugsText);

            healthText = new gui.Text("100", new Vector2(700.0f, 540.0f));
            healthText.color = Microsoft.Xna.Framework.Graphics.Color.Blue;
            healthText.font = new gui.Font("Fonts/HealthFont");
            Gui.Add(healthText);

            timeText = new gui.Text("0", new Vector2(350.0f, 20.0f));
            timeText.color = Microsoft.Xna.Framework.Graphics.Color.Yellow;
            timeText.font = new gui.Font("Fonts/HealthFont");
            Gui.Add(timeText);

            // One icon per grenade a snail can hold; Draw shows as many of them as snail 0 has
            // ammo.
            grenades = new gui.Image[3];
            for (int i=0;i<3;i++)
            {
                grenades[i] = new gui.Image(new Vector2(500.0f + 100.0f * i, 0.0f),
                    new Vector2(75.0f, 75.0f), nGL.nGL.contentManager.Load<Texture2D>("Content/Textures/icono_granada"));
                grenades[i].visible = true;
                Gui.Add(grenades[i]);
            }

            caracolSpeedo = new gui.Image(new Vector2(10.0f, 0.0f),
                    new Vector2(75.0f, 75.0f), nGL.nGL.contentManager.Load<Texture2D>("Content/Textures/icono_turbo"));
            caracolSpeedo.visible = false;
            Gui.Add(caracolSpeedo);

            Sound.Initialize();
            // Sound must be initialized before Play, since Play reads the sound bank created
            // there.
            Sound.Play("Stopped");
        }

        /// <summary>
        /// Sets up one round; numPlayers must be set and the map reset first, because snails take
        /// their scene nodes from mapComponent.nodeCaracol and their heights from its height field.
        /// </summary>
        public void StartGame()
        {
            time = 0.0f;
            paused = false;
            timeText.position = new Vector2(350.0f, 20.0f);

            bugsKilled = 0;

            mapComponent.sceneGraph.root.Add(particleEmissor);

            for (int i = 0; i < numPlayers; i++)
            {
                // Snails start 10 units apart along X at Z 256, e.g. player 1 at (266, h, 256),
                // with h sampled from the terrain so each rests on the ground.
                caracol[i] = (Caracol)gameObjectManager.Create("caracol");
                caracol[i].tag = "caracol";
                caracol[i].node = mapComponent.nodeCaracol[i];
                float height = mapComponent.heightField.GetHeight(256 + i * 10, 256);
                caracol[i].SetPosition(new Vector3(256 + i * 10, height, 256));
                // The snail body goes straight into the simulator rather than through AddEntity,
                // and its collision handler is where pickups are applied.
                simulator.rigidBody.Add(caracol[i].body);
                caracol[i].body.OnCollision += new EventHandler<ns.Phys.RigidBody.CollisionArgs>(CaracolCollision);
                // parent lets collision handlers map a body back to its Caracol.
                caracol[i].body.parent = caracol[i];
                caracol[i].body.absorver = true;
                caracol[i].body.mobile = true;
                caracol[i].body.collideWithOthers = true;

                entities.Add(caracol[i]);
            }

            // Thirty static boxes at random X and Z in 0 to 512, each set to the terrain height;
            // AddEntity puts them in the scene and, if they collide, in the simulator.
            for (int i = 0; i < 30; i++)
            {
                Entity box = Game1.Instance.gameObjectManager.Create("box");
                float x = (float)rand.NextDouble() * 512.0f;
                float z = (float)rand.NextDouble() * 512.0f;
                float y = mapComponent.heightField.GetHeight(x, z);
                box.SetPosition(new Vector3(x, y, z));
                box.body.mobile = false;
                AddEntity(box);
            }

            // The physics terrain wraps the map's height field so bodies meet the same ground that
            // is drawn.
            simulator.heightField = new ns.Phys.HeightField();
            simulator.heightField.heightField = mapComponent.heightField;

            // The second emitter, type 1, starts at (256, 20, 256); Update then moves it along a
            // path around that point.
            particleEmissor2.position = new Vector3(256.0f, 20.0f, 256.0f);
            particleEmissor2.type = 1;
            mapComponent.sceneGraph.root.Add(particleEmissor2);
        }


        protected override void LoadGraphicsContent(bool loadAllContent)
        {
            // Both emitters get their texture whenever graphics content is loaded.
            particleEmissor.texture = ns.nGL.Texture.Load("Content\\Textures\\plasma");
            particleEmissor2.texture= ns.nGL.Texture.Load("Content\\Textures\\plasma");
        }


        protected override void UnloadGraphicsContent(bool unloadAllContent)
        {
            // Only the content manager is emptied, and only when all content is being unloaded.
            if (unloadAllContent == true)
            {
                content.Unload();
            }
        }

        #region Sound
        /// <summary>
        /// Static wrapper over one XACT audio engine, wave bank and sound bank; Initialize must run
        /// before Play, Update is called every frame from Game1.Update, and Shutdown disposes in
        /// reverse order of creation.
        /// </summary>
        public static class Sound
        {
            static AudioEngine engine;
            static WaveBank wavebank;
            static SoundBank soundbank;

            /// <summary>
            /// Plays the named cue and returns it so the caller can end it later with Stop.
            /// </summary>
            public static Cue Play(string name)
            {
                Cue cue = soundbank.GetCue(name);
                cue.Play();

                return cue;
            }

            public static void Stop(Cue cue)
            {
                // AsAuthored lets the cue finish as authored, for example with its release or
                // fade, instead of cutting it off.
                cue.Stop(AudioStopOptions.AsAuthored);
            }

            public static void Initialize()
            {
                engine = new AudioEngine("Content\\Sound\\test.xgs");
                wavebank = new WaveBank(engine, "Content\\Sound\\Wave Bank.xwb");
                soundbank = new SoundBank(engine, "Content\\Sound\\Sound Bank.xsb");
            }

            public static void Update()
            {
                engine.Update();
            }

            public static void Shutdown()
            {
                soundbank.Dispose();
                wavebank.Dispose();
                engine.Dispose();
            }
        }
        #endregion

        private Entity CreateEntity(string name)
        {
            return null;
        }

        /// <summary>
        /// Only flags the entity and its body; the next unpaused Update removes it from the list
        /// and scene graph, so this is safe to call while entities is being enumerated.
        /// </summary>
        void RemoveEntity(Entity entity)
        {
            entity.body.erase = true;
            entity.erase = true;
            
        }

        /// <summary>
        /// Creates a positioned explosion but does not register it; the caller must add it to
        /// entities and the scene.
        /// </summary>
        Explosion CreateExplosion(Vector3 position)
        {
            Explosion explosion = (Explosion)gameObjectManager.Create("explosion");
            explosion.SetPosition(position);
            return explosion;
        }

        /// <summary>
        /// Registers an entity in the update list, in the scene graph when it has a node, and in
        /// the simulator only if its body takes part in collisions. Must not run while entities is
        /// being enumerated; use AddEntityAfterUpdate then.
        /// </summary>
        public void AddEntity(Entity entity)
        {
            entities.Add(entity);
            if (entity.node != null)
                mapComponent.sceneGraph.root.Add(entity.node);
            if (entity.body.collideWithMe || entity.body.collideWithOthers)
            {
                simulator.rigidBody.Add(entity.body);
            }
        }

        public void AddEntityAfterUpdate(Entity entity)
        {
            entities_AddAfterUpdate.Add(entity);
        }

        /// <summary>
        /// Also empties the simulator's body list, so snail bodies must be registered again, as
        /// StartGame does.
        /// </summary>
        public void ClearEntities()
        {
            entities.Clear();
            entities_AddAfterUpdate.Clear();
            simulator.rigidBody.Clear();
        }

        /// <summary>
        /// Records a 1 by 0.5 by 1 zone at the position in the zones list.
        /// </summary>
        public void AddMine(Vector3 position)
        {
            Zone zone = new Zone();
            zone.position = position;
            zone.size = new Vector3(1.0f, 0.5f, 1.0f);
            zones.Add(zone);
        }

        /// <summary>
        /// Linear scan with a strict distance test, so range 10 includes an entity 9.99 away but
        /// not one exactly 10 away.
        /// </summary>
        public List<Entity> FindInRange(Vector3 center, float range)
        {
            List<Entity> entitiesFound = new List<Entity>();

            foreach(Entity e in entities)
            {
                float distance = (e.Position - center).Length();
                if (distance < range)
                    entitiesFound.Add(e);
            }
            return entitiesFound;
        }

        /// <summary>
        /// Same scan, filtered by an exact, case-sensitive tag match.
        /// </summary>
        public List<Entity> FindInRange(Vector3 center, float range, string type)
        {
            List<Entity> entitiesFound = new List<Entity>();

            foreach (Entity e in entities)
            {
                float distance = (e.Position - center).Length();
                if (distance < range && e.tag == type)
                    entitiesFound.Add(e);
            }
            return entitiesFound;
        }

        public List<Entity> FindInRange(Vector3 center, Vector3 vector, float range, float angle)
        {
            List<Entity> entitiesFound = new List<Entity>();

            return entitiesFound;
        }

        void CaracolOnMine(object o, Zone.OnOverArgs args)
        {

        }

        /// <summary>
        /// A null objectCollided carries no entity to inspect and is ignored.
        /// </summary>
        void CaracolCollision(object o, ns.Phys.RigidBody.CollisionArgs args)
        {
            if (args.objectCollided == null)
            {
                return;
            }

            ns.Phys.RigidBody rb = (ns.Phys.RigidBody)o;
            Caracol car = (Caracol)rb.parent;
            Entity other = args.objectCollided.parent;

            // A health box is taken only below 100 health; it adds 30 and clamps, e.g. 85 + 30 =
            // 115 becomes 100. Setting needSpawn on the box's SpawnPoint parent restarts that
            // point's timer for a replacement.
            if (other.tag=="HealthBox" && car.health < 100)
            {
                ((SpawnPoint)other.parent).needSpawn = true;
                other.erase = true;
                car.health += 30;
                if (car.health > 100)
                    car.health = 100;
            }

            // A grenade box adds one grenade only while ammo is under 3, which keeps the count
            // within the three HUD icons.
            if (other.tag == "GrenadeBox" && car.weapon[1].ammo < 3)
            {
                ((SpawnPoint)other.parent).needSpawn = true;
                other.erase = true;
                car.weapon[1].ammo++;
            }
        }

        /// <summary>
        /// Removes the projectile from the scene at once, spawns an explosion whose kind follows
        /// the projectile's tag, kills every bug within damageRange, then either marks the ground
        /// or damages what was hit.
        /// </summary>
        void ProjectileCollision(object o, ns.Phys.RigidBody.CollisionArgs args)
        {
            ns.Phys.RigidBody rb = (ns.Phys.RigidBody)o;
            Projectile p = (Projectile)rb.parent;
            p.erase = true;
            mapComponent.sceneGraph.Remove(p.node);
            rb.erase = true;

            Explosion explosion;

            if (p.tag == "bullet")
                explosion = (Explosion)gameObjectManager.Create("bulletExplosion");
            else if (p.tag == "grenade")
                explosion = (Explosion)gameObjectManager.Create("grenadeExplosion");
            else
                explosion = (Explosion)gameObjectManager.Create("explosion");

            // Explosion lifetime scales with blast radius, e.g. a damageRange of 20 gives maxTime
            // 2.
            explosion.maxTime = p.damageRange/10.0f;
            explosion.SetPosition(rb.position);
            entities.Add(explosion);
            mapComponent.sceneGraph.root.Add(explosion.node);

            Sound.Play("Explosion");

            // Every entity tagged bug within the radius is flagged and counted, so one blast can
            // raise bugsKilled by several; the foreach cast requires each bug-tagged entity to be
            // a Bug.
            List<Entity> bugs = FindInRange(p.Position, p.damageRange, "bug");
            foreach (Bug enemy in bugs)
            {
                RemoveEntity(enemy);
                bugsKilled++;
            }
            // With no body hit, an 8 by 8 scorch mark is painted on the terrain centred on the
            // impact, hence the 4 unit offset of its corner.
            if (args.objectCollided == null)
            {
                Texture2D texture = ns.nGL.Texture.Load("Content\\Textures\\explosionMark");
                mapComponent.heightField.AddDecal(new Vector2(p.Position.X - 4.0f, p.Position.Z - 4.0f), new Vector2(8.0f, 8.0f), texture);

            }
            else
            {
                ns.Log.Instance.Info("Le hemos dado a un "+args.objectCollided.parent.tag);
                if (p.damageRange != 0.0f)
                {
                    List<Entity> entitiesInRange = FindInRange(p.Position, p.damageRange);
                }

                // Snails lose the projectile's damage truncated to int; at or below zero health is
                // clamped to 0 and the snail is flagged for removal.
                if (args.objectCollided.parent.tag == "caracol")
                {
                    Caracol enemy = (Caracol)args.objectCollided.parent;
                    enemy.health -= (int)p.damage;
                    if (enemy.health <= 0)
                    {
                        enemy.health = 0;
                        RemoveEntity(enemy);
                    }
                }

                if (args.objectCollided.parent.tag == "box")
                {
                    Entity box = args.objectCollided.parent;
                    RemoveEntity(box);
                }
            }
        }


        /// <summary>
        /// Swaps the map component out for the menu component; entities are left as they are until
        /// a mode starts.
        /// </summary>
        public void StartMenu()
        {
            Components.Add(mainMenuComponent);
            Components.Remove(mapComponent);
            gameState = GameState.MainMenu;
        }

        /// <summary>
        /// Single-player mode on el_hormiguero; numPlayers and localPlayers are set before
        /// StartGame, which creates one snail per player.
        /// </summary>
        public void StartPlaga()
        {
            numPlayers = numLocalPlayers = 1;
            mapComponent.localPlayers = 1;
            mapComponent.Reset();
            entities.Clear();
            mapComponent.mapFileName = "Content/Maps/el_hormiguero.xml";
            Components.Remove(mainMenuComponent);
            Components.Add(mapComponent);
            StartGame();
            gameState = GameState.Playing;
        }

        /// <summary>
        /// Two-player split-screen mode on llanuras, following the same sequence as StartPlaga with
        /// two snails.
        /// </summary>
        public void StartDeathMatch()
        {
            numPlayers=numLocalPlayers = 2;
            mapComponent.localPlayers = 2;
            mapComponent.Reset();
            entities.Clear();
            mapComponent.mapFileName = "Content/Maps/llanuras.xml";
            Components.Remove(mainMenuComponent);
            Components.Add(mapComponent);
            StartGame();
            gameState = GameState.Playing;
        }

        /// <summary>
        /// Allows the game to run logic such as updating the world,
        /// checking for collisions, gathering input, and playing audio.
        /// </summary>
        /// <param name="gameTime">Provides a snapshot of timing values.</param>
        protected override void Update(GameTime gameTime)
        {
            float dt = (float)gameTime.ElapsedGameTime.TotalSeconds;

            if (gameState == GameState.Playing)
            {
                // Back on gamepad one or Escape returns to the menu; StartMenu changes the state,
                // so the rest of the playing logic is skipped that same frame.
                if (GamePad.GetState(PlayerIndex.One).Buttons.Back == ButtonState.Pressed)
                {
                    StartMenu();
                }
            }

            if (gameState == GameState.Playing)
            {
                if (Keyboard.GetState().IsKeyDown(Keys.Escape))
                {
                    StartMenu();
                }
            }


            if (gameState == GameState.Playing)
            {

                #region Player Controls
                KeyboardState ks = Keyboard.GetState();

                Vector2 lookAround = new Vector2(0.0f, 0.0f);
                // Per local player inputs; shot holds the weapon index to fire, with -1 meaning
                // none.
                float[] throtle = new float[numLocalPlayers];
                float[] direction = new float[numLocalPlayers];
                bool[] jump = new bool[numLocalPlayers];
                int[] shot = new int[numLocalPlayers];
    
                for (int i = 0; i < numLocalPlayers; i++)
                {
                    throtle[i] = 0.0f;
                    direction[i] = 0.0f;
                    jump[i] = false;
                    shot[i] = -1;

                }

                if (GamePad.GetState(PlayerIndex.One).IsConnected)
                {
                    // Gamepad one drives snail 0: the triggers give throttle from -1 to 1 and the
                    // left stick X steers, negated so left is positive. A later button overrides
                    // an earlier one, so B's grenade wins over A.
                    throtle[0] = GamePad.GetState(PlayerIndex.One).Triggers.Right - GamePad.GetState(PlayerIndex.One).Triggers.Left;
                    direction[0] = -GamePad.GetState(PlayerIndex.One).ThumbSticks.Left.X;

                    if (GamePad.GetState(PlayerIndex.One).Buttons.A == ButtonState.Pressed && caracol[0].CanShot(0))
                        shot[0] = 0;
                    if (GamePad.GetState(PlayerIndex.One).Buttons.B == ButtonState.Pressed && caracol[0].CanShot(1))
                        shot[0] = 1;

                    if (GamePad.GetState(PlayerIndex.One).Buttons.X == ButtonState.Pressed && caracol[0].body.OnGround)
                        jump[0] = true;

                    lookAround.X = GamePad.GetState(PlayerIndex.One).ThumbSticks.Right.X;
                    lookAround.Y = GamePad.GetState(PlayerIndex.One).ThumbSticks.Right.Y;

                    // Pause flips only when Start goes from released to pressed; without
                    // wasStartPressed it would flip every frame the button is held.
                    bool startPressed = GamePad.GetState(PlayerIndex.One).Buttons.Start == ButtonState.Pressed;
                    if (!wasStartPressed)
                    {
                        if (startPressed)
                            paused = !paused;
                    }
                    wasStartPressed = startPressed;


                    if (GamePad.GetState(PlayerIndex.One).Buttons.RightShoulder == ButtonState.Pressed)
                    {
                        nGL.nGL.device.RenderState.FillMode = Microsoft.Xna.Framework.Graphics.FillMode.WireFrame;
                    }
                    else
                    {
                        nGL.nGL.device.RenderState.FillMode = Microsoft.Xna.Framework.Graphics.FillMode.Solid;
                    }

                    // Vibration grows with speed, e.g. at half of maxSpeed the motor runs at 0.05.
                    float shake = 0.1f*System.Math.Abs(caracol[0].velocity / caracol[0].maxSpeed);
                    GamePad.SetVibration(PlayerIndex.One, shake, 0.0f);
                }

                // The keyboard drives snail 0 alongside the gamepad in one-player mode and snail 1
                // in two-player mode; keys add to gamepad input, so Up with the right trigger
                // fully pressed gives a throttle of 2.
                int playerLocal2;
                if (numLocalPlayers == 1)
                    playerLocal2 = 0;
                else
                    playerLocal2 = 1;

                if (ks.IsKeyDown(Keys.Up))
                    throtle[playerLocal2]+=1.0f;

                if (ks.IsKeyDown(Keys.Down))
                    throtle[playerLocal2]-=1.0f;

                if (ks.IsKeyDown(Keys.Left))
                    direction[playerLocal2]+=1.0f;

                if (ks.IsKeyDown(Keys.Right))
                    direction[playerLocal2]-=1.0f;

                if (ks.IsKeyDown(Keys.Space) && caracol[playerLocal2].body.OnGround)
                    jump[playerLocal2] = true;

                // Keyboard shots skip CanShot here; it is checked again before firing.
                if (ks.IsKeyDown(Keys.A))
                    shot[playerLocal2] = 0;

                if (ks.IsKeyDown(Keys.S))
                    shot[playerLocal2] = 1;

                // The exhaust emitter emits only while snail 0's throttle is at least 0.1 in size.
                if (System.Math.Abs(throtle[0]) < 0.1f)
                    particleEmissor.autoEmit = false;
                else
                    particleEmissor.autoEmit = true;

                for (int i = 0; i < numLocalPlayers;i++)
                {
                    // Angular velocity is reset every frame, so a snail turns only while steering
                    // is held.
                    caracol[i].body.angularVelocity = Quaternion.Identity;


                    if (caracol[i].body.OnGround)
                    {
                        // Drive and steering act only on the ground, and force is set only below
                        // the snail's max speed. Turning scales with speed, e.g. full steer at
                        // speed 20 gives 0.02 rad, so a stopped snail cannot turn.
                        if (caracol[i].body.speed.Length() < caracol[i].GetMaxSpeed())
                            caracol[i].body.force = 10.0f * caracol[i].body.Heading * throtle[i];

                        if (direction[i] != 0.0f)
                        {
                            Quaternion giro = Quaternion.CreateFromAxisAngle(Vector3.Up, 0.001f * direction[i] * caracol[i].body.speed.Length());
                            caracol[i].body.angularVelocity = giro;
                        }
                    }

                }
#endregion

                // Past 65 seconds of round time the game exits; time grows only while unpaused, so
                // after a win or loss pauses the round this takes a Start press to unpause.
                if (time>65.0f)
                    Exit();

                if (paused == false)
                {
                    time += (float)gameTime.ElapsedGameTime.TotalSeconds;
                    // Under 60 seconds the timer shows whole seconds until 30 kills, which shows
                    // the win message centred and pauses; reaching 60 with fewer kills shows the
                    // loss message and pauses.
                    if (time < 60.0f)
                    {
                        if (bugsKilled < 30)
                        {
                            int seconds = (int)time;
                            timeText.text = seconds.ToString("d");
                        }
                        else
                        {
                            timeText.text = "HAS GANADO";
                            timeText.position = new Vector2(250.0f, 300.0f);
                            paused = true;
                        }
                    }
                    else if (bugsKilled < 30)
                    {
                        timeText.text = "PERDISTE";
                        timeText.position = new Vector2(250.0f, 300.0f);
                        paused = true;
                    }
                    else
                    {
                        timeText.text = "HAS GANADO";
                    }

                    for (int i = 0; i < numLocalPlayers; i++)
                    {
                        if (jump[i])
                        {
                            // A jump adds 8 upward to the body speed; jump was only set while the
                            // snail was on the ground.
                            caracol[i].body.speed += Vector3.Up * 8.0f;
                        }

                        // CanShot is checked again here because keyboard input skipped it. Weapon
                        // 1 is a grenade launched from 5 above the snail with spin about Right;
                        // any other index fires a bullet from 4 above.
                        if (shot[i] >= 0 && caracol[i].CanShot(shot[i]))
                        {
                            caracol[i].Shot(shot[i]);

                            float height = 0.0f;
                            Projectile p;
                            
                            if (shot[i]==1) {
                                Sound.Play("granada");
                                 p = (Projectile)gameObjectManager.Create("grenade");
                                height = 5.0f;
                                p.body.angularVelocity = Quaternion.CreateFromAxisAngle(Vector3.Right, 0.1f);
                                p.body.OnGround = false;
                                }
                            else {
                                Sound.Play("bazooka");
                                 p = (Projectile)gameObjectManager.Create("bullet");
                                height = 4.0f;
                                }



                            p.SetPosition(caracol[i].Position + height * Vector3.Up);

                            // Launch velocity sums the projectile's speed along the heading, its
                            // angle value as upward speed, and the snail's velocity, e.g. speed 30
                            // and angle 5 from a snail moving at (0,0,10) with heading (0,0,1)
                            // gives (0,5,40).
                            p.body.speed = p.speed * caracol[i].Heading + p.angle * Vector3.Up + caracol[i].body.speed;
                            p.body.orientation = caracol[i].body.orientation;
                            p.body.collideWithOthers = true;
                            p.body.mobile = true;
                            p.body.OnCollision += new EventHandler<ns.Phys.RigidBody.CollisionArgs>(ProjectileCollision);
                        
                            // Added directly rather than queued, since this runs before the
                            // entities list is enumerated.
                            AddEntity(p);
                        }
                    }
                }

                #region Camera
                // The follow camera sits 20 units behind the heading and 8 above the terrain, both
                // halved in split-screen, e.g. heading (1,0,0) from X 100 puts it at X 80, or 90
                // with two players. The right stick raises or lowers it by up to 5 and swings it
                // sideways by up to 20.
                Vector3 cPos = new Vector3();
                float multi = 1.0f;
                if (numLocalPlayers == 2)
                    multi = 0.5f;

                Vector3 lookAt = caracol[0].body.Heading;
                // The heading is normalized so the camera distance does not depend on its length.
                lookAt.Normalize();
                cPos = caracol[0].Position - lookAt * 20.0f * multi;
                cPos.Y = mapComponent.heightField.GetHeight(cPos.X, cPos.Z) + (8.0f + lookAround.Y * 5.0f) * multi;
                cPos += 20.0f * lookAround.X * Vector3.Cross(lookAt, Vector3.Up);

                camera.position = cPos;
                camera.lookAt = caracol[0].Position;
                camera.updateMatrices();
                // The second camera follows snail 1 the same way but without right-stick
                // adjustment.
                if (numLocalPlayers == 2)
                {
                    lookAt = caracol[1].body.Heading;
                    lookAt.Normalize();
                    cPos = caracol[1].Position - lookAt * 20.0f * multi;
                    cPos.Y = mapComponent.heightField.GetHeight(cPos.X, cPos.Z) + 8.0f * multi;

                    camera2.position = cPos;
                    camera2.lookAt = caracol[1].Position;
                    camera2.updateMatrices();
                }
                #endregion

                if (paused == false)
                {

                    // Entity updates run over the live list, so anything created during them must
                    // go through AddEntityAfterUpdate; that queue is flushed straight after.
                    foreach (Entity entity in entities)
                    {
                        entity.Update(gameTime);
                    }

                    foreach (Entity entity2 in entities_AddAfterUpdate)
                        AddEntity(entity2);
                    entities_AddAfterUpdate.Clear();
                    particleEmissor.Update(gameTime);
                    particleEmissor2.Update(gameTime);

                    particleEmissor.position = caracol[0].Position;


                    // TimeSpan's Seconds and Milliseconds are components, so ms runs from 0 to
                    // 59999 and starts over each minute.
                    int ms = gameTime.TotalGameTime.Milliseconds + 1000 * gameTime.TotalGameTime.Seconds;

                    // Emitter 2 traces a curve within 50 units of (256, 256), 3 above the terrain;
                    // the different sine and cosine rates keep it off a plain circle.
                    particleEmissor2.position.X = 256.0f + 50.0f * (float)Math.Sin(ms * 0.0003);
                    particleEmissor2.position.Z = 256.0f + 50.0f * (float)Math.Cos(ms * 0.0002);
                    particleEmissor2.position.Y = mapComponent.heightField.GetHeight(particleEmissor2.position.X, particleEmissor2.position.Z) + 3.0f;


                    // Erased entities leave the scene graph and have their bodies flagged for the
                    // simulator before being dropped from the list.
                    List<Entity> eraseList = entities.FindAll(Entity.Erased);
                    foreach (Entity ie in eraseList)
                    {
                        mapComponent.sceneGraph.Remove(ie.node);
                        ie.body.erase = true;
                    }
                    entities.RemoveAll(Entity.Erased);

                    // AI runs after entity updates and removals but before physics, with the frame
                    // time in whole milliseconds.
                    ai.Update(gameTime.ElapsedGameTime.Milliseconds);

                    simulator.Update(dt);
                }
            }

            // Components and the audio engine update every frame whatever the state; XACT needs
            // its engine updated regularly.
            base.Update(gameTime);
            Sound.Update();
        }

        /// <summary>
        /// This is called when the game should draw itself.
        /// </summary>
        /// <param name="gameTime">Provides a snapshot of timing values.</param>
        protected override void Draw(GameTime gameTime)
        {
            {
                // The emitters take the map's current effect each frame before anything draws.
                particleEmissor.effect = mapComponent.effect;
                particleEmissor2.effect = mapComponent.effect;
            }

            // Instantaneous rate from one frame's real time, e.g. 0.016 seconds gives 62.5.
            fpsText.text = "fps: " + (1.0f / (float)gameTime.ElapsedRealTime.TotalSeconds);
            patchesText.text = "";

            if (gameState == GameState.Playing)
            {
                bugsText.text = bugsKilled + "/30";
                healthText.text = caracol[0].health.ToString();

                for (int i = 0; i < 3; i++)
                    grenades[i].visible = false;

                // One icon per grenade held by snail 0; the pickup rule keeps ammo at most 3,
                // which this indexing requires.
                for (int i = 0; i < caracol[0].weapon[1].ammo; i++)
                    grenades[i].visible = true;
            }

            // Components such as the map or menu draw first, so the GUI lands on top.
            base.Draw(gameTime);

            if (gameState == GameState.Playing)
            {
                Gui.Draw();
            }

            // Restores depth testing and turns blending off so the next frame's 3D drawing starts
            // from a known state.
            graphics.GraphicsDevice.RenderState.DepthBufferEnable = true;
            graphics.GraphicsDevice.RenderState.AlphaBlendEnable = false;
        }
    }
}
