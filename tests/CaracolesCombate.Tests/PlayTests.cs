/*
 * Plays whole matches on the one Game1 that GameFixture shares, using the fixture's stubbed
 * Keyboard to hold and release keys between frames. Each test begins with Start, which leaves any
 * match, seeds the box placement with 1 and picks a menu button. Private game fields are read and
 * written by reflection, entities are found by tag, and RunUntil waits on a condition instead of
 * counting exact frames. The tests cover map loading, driving and jumping, shooting and grenades,
 * spawning and pick-ups, winning and losing, restarting from the menu and the two-player split
 * screen.
 */
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using ns.gui;
using Xunit;

namespace CaracolesCombate.Tests
{
    [Collection("Game")]
    public class PlayTests
    {
        GameFixture fixture;
        Game1 game;

        public PlayTests(GameFixture fixture)
        {
            this.fixture = fixture;
            game = fixture.game;
        }

        List<Entity> Find(string tag)
        {
            // A radius of 1000 around (256, 0, 256) reaches every point the tests place entities
            // at, so this lists all entities with the tag.
            return game.FindInRange(new Vector3(256, 0, 256), 1000, tag);
        }

        object Get(string name)
        {
            return GameFixture.Field(game, name);
        }

        void Set(string name, object value)
        {
            // Unlike Get, this looks only on Game1 itself and only at non-public instance fields.
            typeof(Game1).GetField(name, System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).SetValue(game, value);
        }

        string Hud(string name)
        {
            return ((Text)Get(name)).text;
        }

        Caracol Snail(int i)
        {
            return ((Caracol[])Get("caracol"))[i];
        }

        /// <summary>
        /// The key is released without a further frame, unlike GameFixture.Press, so the next frame
        /// run is the first to see it up.
        /// </summary>
        void Hold(Keys key, int frames)
        {
            Keyboard.SetKey(key, true);
            fixture.Frames(frames);
            Keyboard.SetKey(key, false);
        }

        /// <summary>
        /// Runs frames until the condition holds, at most ten seconds of game time.
        /// </summary>
        void RunUntil(System.Func<bool> condition)
        {
            // 600 frames make the summary's ten seconds, so a frame counts as 1/60 s; the closing
            // assert makes a timeout fail the test.
            for (int i = 0; i < 600 && !condition(); i++)
                game.RunOneFrame();
            Assert.True(condition());
        }

        [Fact]
        public void SinglePlayerLoadsTheAnthillWithOneSnailAndThirtyBoxes()
        {
            fixture.Start(0);

            MapComponent map = (MapComponent)Get("mapComponent");
            Assert.Equal("Content/Maps/el_hormiguero.xml", map.mapFileName);
            Assert.Contains(map.heightField, map.sceneGraph.root.children);
            // The anthill map is expected to put two rocks in the scene graph and six spawn points
            // among the entities.
            Assert.Equal(2, map.sceneGraph.root.children.FindAll(delegate(ns.nGL.Node n) { return n.tag == "roca"; }).Count);
            Assert.Equal(6, game.FindInRange(new Vector3(256, 0, 256), 1000).FindAll(delegate(Entity e) { return e is SpawnPoint; }).Count);

            List<Entity> snails = Find("caracol");
            Assert.Single(snails);
            Assert.Equal(256f, snails[0].Position.X);
            Assert.Equal(256f, snails[0].Position.Z);
            // Compared to one decimal place: the snail's height only has to match the terrain
            // height at (256, 256) that closely.
            Assert.Equal(map.heightField.GetHeight(256f, 256f), snails[0].Position.Y, 1);
            Assert.Equal(30, Find("box").Count);

            // A new match shows 0 of 30 bugs, health 100, time 0 and every grenade icon.
            Assert.Equal("0/30", Hud("bugsText"));
            Assert.Equal("100", Hud("healthText"));
            Assert.Equal("0", Hud("timeText"));
            Assert.True(System.Array.TrueForAll((Image[])Get("grenades"), delegate(Image i) { return i.visible; }));
        }

        [Fact]
        public void ArrowsDriveTheSnailAndSpaceJumps()
        {
            fixture.Start(0);
            Caracol snail = Snail(0);
            Vector3 start = snail.Position;

            // 300 frames of Up, five seconds, must carry the snail more than 50 units towards -Z
            // without drifting in X, at a speed between 28 and 30.5.
            Hold(Keys.Up, 300);
            Assert.True(snail.Position.Z < start.Z - 50);
            Assert.Equal(start.X, snail.Position.X, 1);
            Assert.InRange(snail.body.speed.Length(), 28f, 30.5f);

            ns.nGL.Camera camera = (ns.nGL.Camera)Get("camera");
            // The camera is expected within one unit of looking at the snail and more than 15
            // units behind it on +Z.
            Assert.True((camera.lookAt - snail.Position).Length() < 1);
            Assert.True(camera.position.Z > snail.Position.Z + 15);

            // Up stays held under the 30 frames of Left, so the snail turns while moving; a
            // heading X below -0.3 means it has turned towards -X.
            Keyboard.SetKey(Keys.Up, true);
            Hold(Keys.Left, 30);
            Keyboard.SetKey(Keys.Up, false);
            Assert.True(snail.Heading.X < -0.3f);

            // One frame of Space and five more must lift the snail above 0.3 and off the ground,
            // and it must land again within RunUntil's limit.
            Hold(Keys.Space, 1);
            fixture.Frames(5);
            Assert.True(snail.Position.Y > 0.3f);
            Assert.False(snail.body.OnGround);
            RunUntil(delegate { return snail.body.OnGround; });
        }

        [Fact]
        public void ShotsExplodeKillBugsRemoveBoxesAndScorchTheGround()
        {
            fixture.Start(0);
            // The box at Z 200 lies straight ahead of the snail, which Up drives towards -Z from
            // (256, 256), and the bug sits 2 units to its side.
            Entity box = game.gameObjectManager.Create("box");
            box.SetPosition(new Vector3(256, 0, 200));
            game.AddEntity(box);
            Entity bug = game.gameObjectManager.Create("bug");
            bug.SetPosition(new Vector3(258, 0.05f, 200));
            // With mobile off the bug stays where it was put until the shot arrives.
            bug.body.mobile = false;
            game.AddEntity(bug);

            // A second press two frames after the first must still leave exactly one bullet.
            fixture.Press(Keys.A);
            Assert.Single(Find("bullet"));
            fixture.Press(Keys.A);
            Assert.Single(Find("bullet"));

            // The hit on the box must also erase the bug beside it, count one kill and leave one
            // explosion entity.
            RunUntil(delegate { return box.erase; });
            Assert.True(bug.erase);
            Assert.Equal(1, (int)Get("bugsKilled"));
            Assert.Single(Find("explosion"));
            // The HUD is expected to show the kill only after two more frames.
            fixture.Frames(2);
            Assert.Equal("1/30", Hud("bugsText"));
            Assert.Empty(Find("bullet"));

            Caracol snail = Snail(0);
            // Two S presses must leave one grenade in flight and two in stock, so the third
            // grenade icon is hidden.
            fixture.Press(Keys.S);
            fixture.Press(Keys.S);
            Assert.Single(Find("grenade"));
            Assert.Equal(2, snail.weapon[1].ammo);
            Assert.False(((Image[])Get("grenades"))[2].visible);

            MapComponent map = (MapComponent)Get("mapComponent");
            // decals is the height field's private list; once the grenade is gone it must hold one
            // scorch mark, and the snail must still have full health.
            System.Collections.IList decals = (System.Collections.IList)GameFixture.Field(map.heightField, "decals");
            RunUntil(delegate { return Find("grenade").Count == 0; });
            Assert.Single(decals);
            Assert.Equal(100, snail.health);
        }

        [Fact]
        public void SpawnPointsSpawnBugsAndPickUpsThatRespawn()
        {
            fixture.Start(0);
            // 150 frames is 2.5 s; at least four bugs must exist by then, and more after a further
            // 120 frames, so spawning continues.
            fixture.Frames(150);
            int bugs = Find("bug").Count;
            Assert.True(bugs >= 4);
            fixture.Frames(120);
            Assert.True(Find("bug").Count > bugs);

            // A bug added at (256, 0, 513) must be gone from the bug list by the time both
            // pick-ups exist.
            Entity lost = game.gameObjectManager.Create("bug");
            lost.SetPosition(new Vector3(256, 0, 513));
            game.AddEntity(lost);

            RunUntil(delegate { return Find("HealthBox").Count == 1 && Find("GrenadeBox").Count == 1; });
            Assert.DoesNotContain(lost, Find("bug"));

            Caracol snail = Snail(0);
            Vector3 home = snail.Position;
            // Standing on the HealthBox for two frames must take health from 50 to 80, a gain of
            // 30, and remove the box.
            snail.health = 50;
            snail.SetPosition(Find("HealthBox")[0].Position);
            fixture.Frames(2);
            Assert.Equal(80, snail.health);
            Assert.Empty(Find("HealthBox"));

            // A GrenadeBox adds one grenade, taking the stock from 1 to 2.
            snail.weapon[1].ammo = 1;
            snail.SetPosition(Find("GrenadeBox")[0].Position);
            fixture.Frames(2);
            Assert.Equal(2, snail.weapon[1].ammo);
            Assert.Empty(Find("GrenadeBox"));

            // With the snail moved back, both pick-ups must spawn again.
            snail.SetPosition(home);
            RunUntil(delegate { return Find("HealthBox").Count == 1 && Find("GrenadeBox").Count == 1; });
        }

        [Fact]
        public void TheMatchIsWonWithThirtyBugsOrLostAtSixtySecondsAndPauses()
        {
            fixture.Start(0);
            // Setting the kill count straight to 30 must make the next frame declare the match
            // won.
            Set("bugsKilled", 30);
            fixture.Frames(1);
            Assert.Equal("HAS GANADO", Hud("timeText"));

            Caracol snail = Snail(0);
            Vector3 position = snail.Position;
            // After the win, 30 frames of Up must not move the snail at all.
            Hold(Keys.Up, 30);
            Assert.Equal(position, snail.Position);

            fixture.Start(0);
            // Two frames of 1/60 s take 59.99 to about 60.02 s, past 60, so the match must be lost
            // and paused.
            Set("time", 59.99f);
            fixture.Frames(2);
            Assert.Equal("PERDISTE", Hud("timeText"));
            Assert.True((bool)Get("paused"));
        }

        [Fact]
        public void EscapeGoesBackToTheMenuAndTheNextMatchStartsAfresh()
        {
            fixture.Start(0);
            Caracol old = Snail(0);
            fixture.Frames(150);
            Assert.NotEmpty(Find("bug"));

            // Escape must leave the match for the menu, where focus is still on the first button,
            // so Space starts a new single-player match.
            fixture.Press(Keys.Escape);
            Assert.Equal("MainMenu", Get("gameState").ToString());

            fixture.Press(Keys.Space);
            Assert.Equal("Playing", Get("gameState").ToString());
            // The new match must have a new snail, no bugs, the clock at 0, and no trace of the
            // old snail's body in the static simulator shared across matches.
            Assert.NotSame(old, Snail(0));
            Assert.Empty(Find("bug"));
            Assert.Equal("0", Hud("timeText"));
            Assert.DoesNotContain(old.body, Game1.simulator.rigidBody);
            // The snail, 30 boxes, 6 spawn points and 2 rocks.
            Assert.Equal(39, Game1.simulator.rigidBody.Count);
        }

        [Fact]
        public void OneVersusOneSplitsTheScreenAndTheKeyboardDrivesTheSecondSnail()
        {
            fixture.Start(1);
            MapComponent map = (MapComponent)Get("mapComponent");
            Assert.Equal("Content/Maps/llanuras.xml", map.mapFileName);
            Assert.Equal(2, map.localPlayers);
            Viewport top = (Viewport)GameFixture.Field(map, "topViewport");
            Viewport down = (Viewport)GameFixture.Field(map, "downViewport");
            // The two viewports stack without gap or overlap: the top one spans rows 0 to 300 and
            // the lower one rows 300 to 600.
            Assert.Equal(new int[] { 0, 300, 300, 300 }, new int[] { top.Y, top.Height, down.Y, down.Height });
            Assert.Equal(2, Find("caracol").Count);

            Caracol first = Snail(0), second = Snail(1);
            // The keyboard drives the second snail, so A fires from it along -Z into the first
            // snail placed 56 units ahead; one hit must cost 10 health.
            first.SetPosition(second.Position + new Vector3(0, 0, -56));
            fixture.Press(Keys.A);
            RunUntil(delegate { return first.health < 100; });
            Assert.Equal(90, first.health);

            // A second shot 15 frames later must take the first snail from 5 to 0, not below, and
            // erase it; healthText shows the 0 a frame later.
            first.health = 5;
            fixture.Frames(15);
            fixture.Press(Keys.A);
            RunUntil(delegate { return first.erase; });
            Assert.Equal(0, first.health);
            fixture.Frames(1);
            Assert.Equal("0", Hud("healthText"));

            Vector3 start = second.Position;
            // Up must still drive the second snail after the first one is gone.
            Hold(Keys.Up, 30);
            Assert.True(second.Position.Z < start.Z - 1);
        }
    }
}
