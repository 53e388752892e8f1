/*
 * Tests engine parts and game rules mostly outside a running match: height-field sampling, the
 * physics Simulator, sphere collisions, SpawnPoint choices, pick-up caps, AI steering, plane and
 * geometry collision and mesh drawing. Terrain writes a small heightmap PNG to the temp folder and
 * loads it, and Simulator wraps that terrain in a physics height field together with the given
 * bodies. Only the spawn-point test and the pick-up test touch the shared game: the first reads
 * Game1's private queue of entities added after the update, and the second starts a match to get a
 * snail.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using ns.Phys;
using Xunit;

namespace CaracolesCombate.Tests
{
    [Collection("Game")]
    public class RulesTests
    {
        GameFixture fixture;

        public RulesTests(GameFixture fixture)
        {
            this.fixture = fixture;
        }

        /// <summary>
        /// A 33x33 heightmap whose red channel is the height: 4, 10, 20 and 40 at the corners of
        /// the first cell, 50 (grey) at (2, 0), 99 at the far corner, 0 elsewhere; it is the light
        /// map too.
        /// </summary>
        static ns.nGL.HeightField Terrain()
        {
            // A new GUID in each name keeps every call's terrain in a file of its own.
            string file = Path.Combine(Path.GetTempPath(), "terreno" + Guid.NewGuid());
            using (Bitmap b = new Bitmap(33, 33))
            {
                b.SetPixel(0, 0, System.Drawing.Color.FromArgb(4, 0, 0));
                b.SetPixel(1, 0, System.Drawing.Color.FromArgb(10, 0, 0));
                b.SetPixel(0, 1, System.Drawing.Color.FromArgb(20, 0, 0));
                b.SetPixel(1, 1, System.Drawing.Color.FromArgb(40, 0, 0));
                b.SetPixel(2, 0, System.Drawing.Color.FromArgb(50, 50, 50));
                b.SetPixel(32, 32, System.Drawing.Color.FromArgb(99, 0, 0));
                b.Save(file + ".png", ImageFormat.Png);
            }
            ns.nGL.HeightField terrain = new ns.nGL.HeightField();
            // The file name is given without the .png that Save added, so the loader is expected
            // to add the extension itself.
            terrain.HeightMapFile = file;
            terrain.AlphaMapFile = file;
            terrain.LightMapFile = file;
            // The asserts below expect each red value to read back as exactly that height (red 10
            // gives 10), and 65536/257 is the mapHeight that makes it so.
            terrain.mapHeight = 65536f / 257f;
            terrain.LoadHeightField();
            return terrain;
        }

        static Simulator Simulator(params RigidBody[] bodies)
        {
            Simulator simulator = new Simulator();
            simulator.heightField = new ns.Phys.HeightField();
            simulator.heightField.heightField = Terrain();
            simulator.rigidBody.AddRange(bodies);
            return simulator;
        }

        [Fact]
        public void HeightFieldInterpolatesClampsAndGivesNormalsDecalsAndLight()
        {
            ns.nGL.HeightField terrain = Terrain();
            // Heights are sampled at x along the bitmap's columns and z along its rows, so (1, 0)
            // is the red-10 pixel.
            Assert.Equal(10f, terrain.GetHeight(1, 0), 3);
            // Bilinear at a cell's centre gives the mean of its corners, (4 + 10 + 20 + 40) / 4 =
            // 18.5, and halfway along the first edge gives (4 + 10) / 2 = 7.
            Assert.Equal(18.5f, terrain.GetHeight(0.5f, 0.5f), 3);
            Assert.Equal(7f, terrain.GetHeight(0.5f, 0f), 3);
            // Points outside the grid are clamped to the nearest edge: (-3, -3) reads the corner
            // value 4, and (40, 40) reads the far corner's 99.
            Assert.Equal(4f, terrain.GetHeight(-3f, -3f), 3);
            Assert.Equal(99f, terrain.GetHeight(40f, 40f), 3);
            // At the far edge interpolation still works: halfway between 0 at (31, 32) and 99 at
            // (32, 32) gives 49.5.
            Assert.Equal(49.5f, terrain.GetHeight(31.5f, 32f), 3);

            // The normal is not normalized and is taken from the cell's first corner: X is minus
            // the rise 10 - 4 along x, Z minus the rise 20 - 4 along z, and Y is 1.
            Vector3 normal = terrain.GetNormal(0.5f, 0.5f);
            Assert.Equal(-6f, normal.X, 3);
            Assert.Equal(1f, normal.Y, 3);
            Assert.Equal(-16f, normal.Z, 3);

            // The light map is the same image, so the grey pixel at (2, 0) reads as 50.
            Assert.Equal(50, terrain.GetColor(2, 0));

            // The decal's last vertex must sit on grid point (6, 6), where the terrain height is
            // 0.
            terrain.AddDecal(new Vector2(2.5f, 2.5f), new Vector2(3, 3), null);
            object decal = ((System.Collections.IList)GameFixture.Field(terrain, "decals"))[0];
            VertexPositionNormalTexture[] points = (VertexPositionNormalTexture[])GameFixture.Field(decal, "points");
            Assert.Equal(new Vector3(6, 0, 6), points[points.Length - 1].Position);
        }

        [Fact]
        public void SimulatorAppliesGravityAndFriction()
        {
            RigidBody body = new RigidBody();
            body.mobile = true;
            body.position = new Vector3(20, 10, 20);
            Simulator simulator = Simulator(body);

            // With gravity 20, a step of 0.1 s moves by the old speed before changing it: position
            // stays 10 while speed goes from 0 to -2.
            simulator.Update(0.1f);
            Assert.Equal(10f, body.position.Y, 3);
            Assert.Equal(-2f, body.speed.Y, 3);
            // Second step: position 10 - 2 × 0.1 = 9.8, and speed -2 × 0.99 - 2 = -3.98, so the
            // carried speed loses 1% to friction in this step.
            simulator.Update(0.1f);
            Assert.Equal(9.8f, body.position.Y, 3);
            Assert.Equal(-3.98f, body.speed.Y, 3);
            Assert.False(body.OnGround);
        }

        [Fact]
        public void LandingRaisesOneGroundCollisionAndAnAbsorverStaysOnTheGround()
        {
            RigidBody falling = new RigidBody();
            falling.mobile = true;
            falling.OnGround = false;
            falling.position = new Vector3(20, 1, 20);
            RigidBody resting = new RigidBody();
            resting.mobile = true;
            resting.absorver = true;
            resting.position = new Vector3(25, 0, 25);
            List<RigidBody.CollisionArgs> events = new List<RigidBody.CollisionArgs>();
            EventHandler<RigidBody.CollisionArgs> record = delegate(object o, RigidBody.CollisionArgs args) { events.Add(args); };
            falling.OnCollision += record;
            resting.OnCollision += record;
            Simulator simulator = Simulator(falling, resting);

            // Steps until the first collision event, for at most two seconds, checking on every
            // step that the absorver stays on the ground.
            for (int i = 0; i < 120 && events.Count == 0; i++)
            {
                simulator.Update(1 / 60f);
                Assert.True(resting.OnGround);
            }
            // Landing raises exactly one event, with a null body to mean the ground, and leaves
            // the body resting at height 0.05 with no vertical speed.
            Assert.Single(events);
            Assert.Null(events[0].objectCollided);
            Assert.True(falling.OnGround);
            Assert.Equal(0.05f, falling.position.Y, 3);
            Assert.Equal(0f, falling.speed.Y);

            // Three more steps must raise no second event; the falling body is expected off the
            // ground again while the absorver stays within 0.1 of it.
            for (int i = 0; i < 3; i++)
                simulator.Update(1 / 60f);
            Assert.Single(events);
            Assert.False(falling.OnGround);
            Assert.True(resting.OnGround);
            Assert.InRange(resting.position.Y, 0f, 0.1f);
        }

        [Fact]
        public void OverlappingSpheresRaiseEventsOnTheBodyThatCollidesWithOthers()
        {
            RigidBody hunter = new RigidBody();
            hunter.collideWithOthers = true;
            RigidBody near = new RigidBody();
            // From the hunter at the origin, the near body at 1.5 overlaps and the far body at 2.5
            // does not.
            near.position = new Vector3(1.5f, 0, 0);
            RigidBody far = new RigidBody();
            far.position = new Vector3(2.5f, 0, 0);
            RigidBody ghost = new RigidBody();
            ghost.position = new Vector3(0.5f, 0, 0);
            // The ghost overlaps the hunter but must raise nothing, since collideWithMe is false.
            ghost.collideWithMe = false;
            List<RigidBody> hit = new List<RigidBody>();
            EventHandler<RigidBody.CollisionArgs> record = delegate(object o, RigidBody.CollisionArgs args) { hit.Add(args.objectCollided); };
            hunter.OnCollision += record;
            near.OnCollision += record;

            Simulator simulator = new Simulator();
            simulator.rigidBody.AddRange(new RigidBody[] { hunter, near, far, ghost });
            simulator.Update(0.1f);

            // Only the hunter's handler records a hit; near's handler is attached too, yet it must
            // add nothing because near does not collide with others.
            Assert.Equal(new RigidBody[] { near }, hit);
        }

        [Fact]
        public void SpawnPointChoosesByCumulativeProbability()
        {
            List<Entity> waiting = (List<Entity>)GameFixture.Field(fixture.game, "entities_AddAfterUpdate");
            // The GameTime reports 1.5 s of total time, which the spawn points must treat as time
            // to spawn.
            GameTime second = new GameTime(TimeSpan.FromSeconds(1.5), TimeSpan.Zero, TimeSpan.Zero);

            // With both probabilities 0 the first type, HealthBox, must be chosen; a second update
            // must not spawn again, because needSpawn is cleared and the spawn is not continuous.
            SpawnPoint once = new SpawnPoint();
            once.AddType("HealthBox", 0f);
            once.AddType("GrenadeBox", 0f);
            once.Update(second);
            once.Update(second);
            Assert.Single(waiting);
            Assert.Equal("HealthBox", waiting[0].tag);
            Assert.Same(once, waiting[0].parent);
            Assert.False(once.needSpawn);

            waiting.Clear();
            SpawnPoint both = new SpawnPoint();
            both.continuousSpawn = true;
            // Cumulative probabilities are 0.6 and 1.2, so a draw below 0.6 picks HealthBox and
            // any other draw GrenadeBox; over 50 continuous spawns both must appear.
            both.AddType("HealthBox", 0.6f);
            both.AddType("GrenadeBox", 0.6f);
            for (int i = 0; i < 50; i++)
                both.Update(second);
            Assert.Equal(50, waiting.Count);
            Assert.Contains(waiting, delegate(Entity e) { return e.tag == "GrenadeBox"; });
            Assert.Contains(waiting, delegate(Entity e) { return e.tag == "HealthBox"; });
            // The queue belongs to the running game, so it is emptied again before the game's next
            // update picks these entities up.
            waiting.Clear();
        }

        [Fact]
        public void SnailPickUpsAreCappedAtFullHealthAndThreeGrenades()
        {
            fixture.Start(0);
            Caracol snail = ((Caracol[])GameFixture.Field(fixture.game, "caracol"))[0];
            SpawnPoint spawn = new SpawnPoint();
            spawn.needSpawn = false;
            Func<string, Entity> pickUp = delegate(string type)
            {
                Entity e = fixture.game.gameObjectManager.Create(type);
                e.parent = spawn;
                snail.body.Collide(e.body);
                return e;
            };

            // 90 plus the 30 a HealthBox gives would be 120, but health is capped at 100; taking
            // the box erases it and sets its spawn point's needSpawn.
            snail.health = 90;
            Assert.True(pickUp("HealthBox").erase);
            Assert.Equal(100, snail.health);
            Assert.True(spawn.needSpawn);
            // At full health the second box must be left, not erased.
            Assert.False(pickUp("HealthBox").erase);

            // With three grenades a GrenadeBox is left too, and the stock stays at 3.
            snail.weapon[1].ammo = 3;
            Assert.False(pickUp("GrenadeBox").erase);
            Assert.Equal(3, snail.weapon[1].ammo);

            // A null body, which the physics uses for the ground, must leave health unchanged.
            snail.body.Collide(null);
            Assert.Equal(100, snail.health);
        }

        [Fact]
        public void AITurnsAnEntityTowardsItsTargetAndStopsThere()
        {
            Entity entity = new Entity();
            AI.AI ai = new AI.AI();
            ai.Add(entity);
            ai.SetPosition(entity, new Vector3(10, 0, 0));
            ai.SetAction(entity, AI.Action.Move);

            // The target lies straight along +X, so the heading must be (1, 0, 0), and the speed
            // must be 0.03.
            ai.Update(16);
            Assert.Equal(1f, entity.Heading.X, 3);
            Assert.Equal(0f, entity.Heading.Z, 3);
            Assert.Equal(0.03f, entity.velocity);

            // Once the entity stands on its target, the next update must stop it.
            entity.SetPosition(new Vector3(10, 0, 0));
            ai.Update(16);
            Assert.Equal(0f, entity.velocity);
        }

        [Fact]
        public void PlanesMoveWithTheirMatrixAndOnlyOverlappingGeometriesCollide()
        {
            Matrix along = Matrix.Identity;
            along.Translation = new Vector3(3, 0, 0);
            // A plane whose normal is Up keeps its D of 5 under a translation along X, which runs
            // parallel to the plane.
            Assert.Equal(5f, Helper.Transform(new Plane(Vector3.Up, 5), along).D, 3);
            Assert.Equal(-5f, Helper.Transform(new Plane(Vector3.Up, -5), Matrix.Identity).D, 3);

            CollisionGeometry cube = new CollisionGeometry();
            List<Plane> planes = (List<Plane>)GameFixture.Field(cube, "planes");
            foreach (Vector3 n in new Vector3[] { Vector3.Right, -Vector3.Right, Vector3.Up, -Vector3.Up, Vector3.UnitZ, -Vector3.UnitZ })
                planes.Add(new Plane(n, 1));
            CollisionGeometry inside = new CollisionGeometry();
            ((List<Vector3>)GameFixture.Field(inside, "vertices")).AddRange(new Vector3[] { new Vector3(0.5f, 0, 0), new Vector3(2, 0, 0) });
            CollisionGeometry apart = new CollisionGeometry();
            ((List<Vector3>)GameFixture.Field(apart, "vertices")).AddRange(new Vector3[] { new Vector3(3, 0, 0), new Vector3(4, 0, 0) });

            // One vertex inside the six-plane cube, the one at 0.5, is enough to collide; with
            // both vertices at 3 and beyond there is no collision.
            Assert.True(cube.Collide(inside));
            Assert.False(cube.Collide(apart));
        }

        [Fact]
        public void MeshChainsBonesChildFirstCullsAsDrawnAndKeepsItsAmbient()
        {
            ns.nGL.State state = new ns.nGL.State();
            state.camera = new ns.nGL.Camera();
            state.World = Matrix.Identity;
            Func<ModelBone, ns.nGL.Mesh> make = delegate(ModelBone bone)
            {
                ModelMesh part = new ModelMesh();
                part.BoundingSphere = new BoundingSphere(Vector3.Zero, 1);
                part.ParentBone = bone;
                part.MeshParts.Add(new ModelMeshPart());
                part.MeshParts[0].Effect = new BasicEffect();
                ns.nGL.Mesh mesh = new ns.nGL.Mesh();
                mesh.model = new Model();
                mesh.model.Meshes.Add(part);
                return mesh;
            };

            ModelBone root = new ModelBone();
            root.Transform = Matrix.CreateFromAxisAngle(Vector3.Up, MathHelper.PiOver2);
            ModelBone child = new ModelBone();
            child.Parent = root;
            child.Transform.Translation = new Vector3(1, 0, 0);
            ns.nGL.Mesh boned = make(child);
            boned.transformation.Translation = new Vector3(0, 0, 50);
            boned.Draw(state);
            // Matrices act on row vectors, so the child bone's transform applies first, then its
            // parent's, then a fixed quarter turn about X, then the mesh's own transformation;
            // only the translations are compared, within 0.001.
            Matrix expected = child.Transform * root.Transform * Matrix.CreateRotationX(MathHelper.PiOver2) * boned.transformation;
            Matrix drawn = ((BasicEffect)boned.model.Meshes[0].MeshParts[0].Effect).World;
            Assert.True((expected.Translation - drawn.Translation).Length() < 0.001f);

            // With no bone, a unit bounding sphere scaled by 100 at Z -60 must still be drawn, so
            // culling has to use the sphere at its drawn size.
            ns.nGL.Mesh big = make(null);
            big.scale = Matrix.CreateScale(100);
            big.transformation.Translation = new Vector3(0, 0, -60);
            big.Draw(state);
            Assert.Equal(-60f, ((BasicEffect)big.model.Meshes[0].MeshParts[0].Effect).World.Translation.Z);

            // Drawing must keep the ambient given to SetEffect, 0.5, in the shader's xAmbient; the
            // 0.8 passed alongside it is not checked.
            boned.SetEffect(ns.nGL.nGL.contentManager.Load<Effect>("Shaders/Effects"), 0.8f, 0.5f);
            boned.Draw(state);
            Assert.Equal(0.5f, boned.model.Meshes[0].MeshParts[0].Effect.Parameters["xAmbient"].Value);
        }
    }
}
