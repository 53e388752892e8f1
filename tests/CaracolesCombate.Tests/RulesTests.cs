using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using Microsoft.Xna.Framework;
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
        /// the first cell, 99 at the far corner, 0 elsewhere.
        /// </summary>
        static ns.nGL.HeightField Terrain()
        {
            string file = Path.Combine(Path.GetTempPath(), "terreno" + Guid.NewGuid());
            using (Bitmap b = new Bitmap(33, 33))
            {
                b.SetPixel(0, 0, System.Drawing.Color.FromArgb(4, 0, 0));
                b.SetPixel(1, 0, System.Drawing.Color.FromArgb(10, 0, 0));
                b.SetPixel(0, 1, System.Drawing.Color.FromArgb(20, 0, 0));
                b.SetPixel(1, 1, System.Drawing.Color.FromArgb(40, 0, 0));
                b.SetPixel(32, 32, System.Drawing.Color.FromArgb(99, 0, 0));
                b.Save(file + ".png", ImageFormat.Png);
            }
            ns.nGL.HeightField terrain = new ns.nGL.HeightField();
            terrain.HeightMapFile = file;
            terrain.AlphaMapFile = file;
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
        public void HeightFieldInterpolatesAndClampsAtTheEdges()
        {
            ns.nGL.HeightField terrain = Terrain();
            Assert.Equal(10f, terrain.GetHeight(1, 0), 3);
            Assert.Equal(18.5f, terrain.GetHeight(0.5f, 0.5f), 3);
            Assert.Equal(7f, terrain.GetHeight(0.5f, 0f), 3);
            Assert.Equal(4f, terrain.GetHeight(-3f, -3f), 3);
            Assert.Equal(99f, terrain.GetHeight(40f, 40f), 3);
            Assert.Equal(49.5f, terrain.GetHeight(31.5f, 32f), 3);
        }

        [Fact]
        public void SimulatorAppliesGravityAndFriction()
        {
            RigidBody body = new RigidBody();
            body.mobile = true;
            body.position = new Vector3(20, 10, 20);
            Simulator simulator = Simulator(body);

            simulator.Update(0.1f);
            Assert.Equal(10f, body.position.Y, 3);
            Assert.Equal(-2f, body.speed.Y, 3);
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

            for (int i = 0; i < 120 && events.Count == 0; i++)
            {
                simulator.Update(1 / 60f);
                Assert.True(resting.OnGround);
            }
            Assert.Single(events);
            Assert.Null(events[0].objectCollided);
            Assert.True(falling.OnGround);
            Assert.Equal(0.05f, falling.position.Y, 3);
            Assert.Equal(0f, falling.speed.Y);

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
            near.position = new Vector3(1.5f, 0, 0);
            RigidBody far = new RigidBody();
            far.position = new Vector3(2.5f, 0, 0);
            RigidBody ghost = new RigidBody();
            ghost.position = new Vector3(0.5f, 0, 0);
            ghost.collideWithMe = false;
            List<RigidBody> hit = new List<RigidBody>();
            EventHandler<RigidBody.CollisionArgs> record = delegate(object o, RigidBody.CollisionArgs args) { hit.Add(args.objectCollided); };
            hunter.OnCollision += record;
            near.OnCollision += record;

            Simulator simulator = new Simulator();
            simulator.rigidBody.AddRange(new RigidBody[] { hunter, near, far, ghost });
            simulator.Update(0.1f);

            Assert.Equal(new RigidBody[] { near }, hit);
        }

        [Fact]
        public void SpawnPointChoosesByCumulativeProbability()
        {
            List<Entity> waiting = (List<Entity>)GameFixture.Field(fixture.game, "entities_AddAfterUpdate");
            GameTime second = new GameTime(TimeSpan.FromSeconds(1.5), TimeSpan.Zero, TimeSpan.Zero);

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
            both.AddType("HealthBox", 0.6f);
            both.AddType("GrenadeBox", 0.6f);
            for (int i = 0; i < 50; i++)
                both.Update(second);
            Assert.Equal(50, waiting.Count);
            Assert.Contains(waiting, delegate(Entity e) { return e.tag == "GrenadeBox"; });
            Assert.Contains(waiting, delegate(Entity e) { return e.tag == "HealthBox"; });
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

            snail.health = 90;
            Assert.True(pickUp("HealthBox").erase);
            Assert.Equal(100, snail.health);
            Assert.True(spawn.needSpawn);
            Assert.False(pickUp("HealthBox").erase);

            snail.weapon[1].ammo = 3;
            Assert.False(pickUp("GrenadeBox").erase);
            Assert.Equal(3, snail.weapon[1].ammo);

            snail.body.Collide(null);
            Assert.Equal(100, snail.health);
        }
    }
}
