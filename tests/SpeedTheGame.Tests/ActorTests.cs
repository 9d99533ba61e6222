/*
 * Exercises the level's actors inside the live Terminus level that the shared GameFixture switches
 * to before each test. Each test either takes the players the level's spawner made or adds its own
 * objects through Place, then advances the game with fixed ticks of the context manager and checks
 * positions, HP, flags and spawned effects. Objects added this way join the active scene's object
 * layer, so later ticks update them with the rest of the scene. Elapsed time is always the tick
 * size times the count, e.g. Tick(0.5f, 12) is 6 s of game time.
 */
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
using Paris;
using Paris.Damage;
using Paris.Engine;
using Paris.Engine.Messaging;
using Paris.Engine.Physic;
using Paris.Engine.Scene;
using Paris.Engine.System;
using Paris.Game;
using Paris.Game.Actor;
using Paris.Game.Actor.Objects;
using Paris.Game.Data;
using Paris.System.Input;
using Xunit;

namespace SpeedTheGame.Tests
{
    /// <summary>The level's actors, placed in the Terminus level as its scene places them (added, inited, reset) or spawned from their pools.</summary>
    [Collection("Game")]
    public class ActorTests
    {
        /// <summary>
        /// Shared by every test in the "Game" collection, so the game, its singletons and the
        /// active scene carry over from one test to the next.
        /// </summary>
        readonly GameFixture fixture;

        /// <summary>
        /// xUnit builds a new instance for each test, so this setup runs before every test: a
        /// keyboard player is added, the Terminus context is loaded again, and 0.2 s of ticks let
        /// the level's own spawner act.
        /// </summary>
        public ActorTests(GameFixture fixture)
        {
            this.fixture = fixture;
            PlayerManager.Singleton.AddPlayer(ParisInputType.Keyboard);
            fixture.SwitchTo("Paris.Game.TerminusContext");
            fixture.Tick(0.1f, 2); // the level's spawner spawns the players
        }

        /// <summary>
        /// Adds obj to the active scene and then calls Init and Reset on it, in the same order
        /// Scene2d uses for the objects in its level file. Position is set first, so Init and Reset
        /// already see the final spot.
        /// </summary>
        static T Place<T>(T obj, float x, float y) where T : GameObject2d
        {
            obj.Position = new Vector3(x, y, 0);
            Scene2d.Active.Playfield.GOLayer.AddGameObject(obj);
            obj.Init();
            obj.Reset();
            return obj;
        }

        /// <summary>
        /// Records the PlayerInfo carried by the last message it receives. The cast assumes the
        /// message's extra info is a JoinLeaveGameExtraInfo.
        /// </summary>
        class JoinListener : ParisObject
        {
            public PlayerInfo Joined;

            public override void ProcessMessage(ParisObject sender, int messageType, MessageExtraInfo param)
            {
                Joined = ((JoinLeaveGameExtraInfo)param).PlayerInfo;
            }
        }

        [Fact]
        public void SpawnerSpawnsJupiterPlayersLetsOneJoinAndRemovesIt()
        {
            PlayerSpawner spawner = (PlayerSpawner)Scene2d.Active.PlayerSpawner;
            // Players are placed relative to a point 30 units left of the spawner, 15 units
            // further right per PlayerID. PlayerID 2 therefore lands exactly on the spawner's X.
            Vector3 spot = spawner.Position - new Vector3(30, 0, 0);
            Player host = spawner.Players[0];
            Assert.Same(PlayerManager.Singleton.Players[0], host.PlayerInfo);
            Assert.Equal(spot + new Vector3(15 * host.PlayerInfo.PlayerID, 0, 0), host.Position);
            Assert.True(host.Active);

            // The listener is linked before the controller player is added, so it receives the
            // join message sent during the next ticks.
            JoinListener listener = new JoinListener();
            listener.LinkMessage((int)GameMessages.MESSAGE_ID.PLAYER_JOINED_GAME);
            PlayerManager.Singleton.AddPlayer(ParisInputType.Controller3);
            fixture.Tick(0.1f, 2);
            listener.Uninit();
            // The newest player is expected at the end of the spawner's list, with one spawned
            // player for each player the manager holds.
            Player guest = spawner.Players.Last();
            Assert.Equal(PlayerManager.Singleton.Players.Count, spawner.Players.Count);
            Assert.Equal(ParisInputType.Controller3, guest.PlayerInfo.Input);
            Assert.Same(guest.PlayerInfo, listener.Joined);
            Assert.Equal(spot + new Vector3(15 * guest.PlayerInfo.PlayerID, 0, 0), guest.Position);

            // The camera is read before removal because RemovePlayer leaves guest.Camera null, and
            // the test still has to check that camera afterwards.
            GameCamera2d camera = guest.Camera;
            Assert.True(camera.Active);
            spawner.RemovePlayer(guest);
            Assert.False(guest.Active);
            Assert.DoesNotContain(guest.PlayerInfo, PlayerManager.Singleton.Players);
            Assert.False(camera.Active);
            Assert.Null(guest.Camera);
        }

        [Fact]
        public void PlayerDiesAndExplodesWhenTheBusIsTooSlow()
        {
            Player player = ((PlayerSpawner)Scene2d.Active.PlayerSpawner).Players[0];
            Assert.False(player.IsDying);
            // Sets GameStarted and a low Speed of 10; after 0.6 s of ticks the player must be
            // dying, with an effect spawned inside the given rectangle.
            GameInfo.Singleton.GameStarted = true;
            GameInfo.Singleton.Speed = 10;
            fixture.Tick(0.1f, 6);
            Assert.True(player.IsDying);
            Assert.Contains(Scene2d.Active.GetGameObjectsOfType<GameFX>(), fx => new Rectangle(0, 38, 177, 66).Contains(fx.Position2D));
        }

        [Fact]
        public void NpcsCallForActionByTheirRulesDrainSandraAndSandraDies()
        {
            GameInfo info = GameInfo.Singleton;
            // All three NPCs share Y 228 and differ only in type. The worker must be ready after 6
            // s while the thug is not, and SandraHP is expected to be exactly 99 by then.
            NPC worker = Place(new NPC { NPCT = NPC.NPCType.Worker }, 100, 228);
            NPC thug = Place(new NPC { NPCT = NPC.NPCType.Thug }, 150, 228);
            NPC sandra = Place(new NPC { NPCT = NPC.NPCType.Sandra }, 300, 228);
            info.Fuel = 30;
            fixture.Tick(0.5f, 12);
            Assert.True(worker.IsReadyForAction());
            Assert.False(thug.IsReadyForAction());
            Assert.Equal(99, info.SandraHP);

            // After 25 s more the thug is also ready. Sandra becomes ready only once SandraHP is
            // set to 40, and she must be dying after it is set to 0.
            fixture.Tick(0.5f, 50);
            Assert.True(thug.IsReadyForAction());
            Assert.False(sandra.IsReadyForAction());
            info.SandraHP = 40;
            fixture.Tick(0.1f, 2);
            Assert.True(sandra.IsReadyForAction());
            info.SandraHP = 0;
            fixture.Tick(0.1f, 2);
            Assert.True(sandra.IsDying);
            Assert.Equal(Events.Thug, thug.GetEvent());
            Assert.Equal(Events.Count, new NPC { NPCT = NPC.NPCType.Camera }.GetEvent());
        }

        [Fact]
        public void PlayerTouchingAnNpcCallingForActionStartsItsEventWithTheActionButton()
        {
            Player player = ((PlayerSpawner)Scene2d.Active.PlayerSpawner).Players[0];
            // The worker sits on the player's position with a 16×32 box around its feet, so the
            // two overlap.
            NPC worker = Place(new NPC { NPCT = NPC.NPCType.Worker, CollisionBox = new Rectangle(-8, -32, 16, 32) }, player.Position.X, player.Position.Y);
            GameInfo.Singleton.Fuel = 30;
            fixture.Tick(0.5f, 40); // the opening instructions play out (5 lines of 3 s) while the worker calls
            Assert.True(worker.IsReadyForAction());
            // Hold clears the previous frame's keys, so J counts as newly pressed during the
            // single 0.01 s tick. The keys are released before the HUD's private current event is
            // read by reflection.
            GameFixture.Hold(new[] { Keys.J }); // the "[x] Action" button: Talk (J, pad X)
            fixture.Tick(0.01f);
            GameFixture.Hold(new Keys[0]);
            Assert.Equal(Events.Worker, GameFixture.Field<Events>(Scene2d.Active.HUD, "m_currentEvent"));
        }

        [Fact]
        public void BusPicksUpFuelAndSpeedClampedInItsLaneOnly()
        {
            GameInfo info = GameInfo.Singleton;
            info.Fuel = 20;
            info.Speed = 30;
            float lane = TerminusContext.LANES[1];
            // One pickup comes from the pool and one is placed in lane 1; a third sits in lane 0.
            // The tank's fuel may be up to 0.1 below the full sum after the one 0.1 s tick.
            Pickup tank = (Pickup)GameObjectPoolManager.Singleton.SpawnObject("FuelTank", new Vector3(80, lane, 0));
            Pickup boost = Place(new Pickup { SpeedImpact = 100 }, 90, lane);
            Pickup other = Place(new Pickup { Fuel = 50 }, 90, TerminusContext.LANES[0]);
            fixture.Tick(0.1f, 1);
            Assert.InRange(info.Fuel, 20 + tank.Fuel - 0.1f, 20 + tank.Fuel);
            // Speed goes from 30 to 72, and only the lane-0 pickup stays active. A pickup must
            // also refuse damage.
            Assert.Equal(72, info.Speed);
            Assert.False(tank.Active);
            Assert.False(boost.Active);
            Assert.True(other.Active);
            Assert.False(other.DoDamage(new Player(), new DamageInfo(null, 1, DamageType.Normal)));
        }

        [Fact]
        public void SecurityDeviceExplodesThenBreaksIntoDebris()
        {
            // MaxHP 2 means two accepted hits kill it. Placing it must also make a BigExplosionFX
            // available in the pool.
            SecurityDevice device = Place(new SecurityDevice { MaxHP = 2, DeathTimer = 0.3f, SpawnDebrisOnDeath = true,
                Material = DebrisFX.Materials.Glass, CollisionBox = new Rectangle(-16, -16, 32, 32) }, 300, 150);
            Assert.True(GameObjectPoolManager.Singleton.ObjectAvailable("FX\\BigExplosionFX"));
            Hazard attacker = new Hazard();
            DamageInfo hit = new DamageInfo(attacker, 1, DamageType.Normal);
            // A hit with no attacker is refused. The same DamageInfo is accepted once, then
            // refused until RefreshID gives it a new ID, which makes the second accepted hit.
            Assert.False(device.DoDamage(null, hit));
            Assert.True(device.DoDamage(attacker, hit));
            Assert.False(device.DoDamage(attacker, hit));
            hit.RefreshID();
            Assert.True(device.DoDamage(attacker, hit));
            fixture.Tick(0.1f, 1);
            Assert.True(device.IsDying);
            // During its 0.3 s DeathTimer the device refuses new hits but stays active. After 0.7
            // s more it is gone, leaving one explosion and eight glass debris with animations 26
            // to 29.
            Assert.False(device.DoDamage(attacker, new DamageInfo(attacker, 1, DamageType.Normal)));
            Assert.True(device.Active);

            fixture.Tick(0.1f, 7);
            Assert.False(device.Active);
            Assert.Single(Scene2d.Active.GetGameObjectsOfType<BigExplosionFX>());
            var debris = Scene2d.Active.GetGameObjectsOfType<DebrisFX>();
            Assert.Equal(8, debris.Count);
            Assert.All(debris, d => Assert.InRange(d.Animator.CurrentAnimation, 26, 29));
        }

        [Fact]
        public void DamageGoesThroughShieldAndResistanceOnceAHitAndKills()
        {
            BreakableObject box = Place(new BreakableObject { MaxHP = 10, RawResistance = 0.5f }, 300, 150);
            box.Shield = 1;
            Hazard attacker = new Hazard();
            DamageInfo hit = new DamageInfo(new Player(), 4, DamageType.Normal);
            // The first hit is taken by the shield: HP stays 10 and Shield falls to 0.
            Assert.True(box.DoDamage(attacker, hit));
            Assert.Equal(10, box.HP);
            Assert.Equal(0, box.Shield);
            hit.RefreshID();
            // With the shield gone, a damage of 4 leaves HP at 8, matching 4 halved by the
            // RawResistance of 0.5.
            Assert.True(box.DoDamage(attacker, hit));
            Assert.Equal(8, box.HP);
            // A damage of 40 takes HP to 0 rather than below it.
            hit.Damage = 40;
            hit.RefreshID();
            Assert.True(box.DoDamage(attacker, hit));
            Assert.Equal(0, box.HP);
            fixture.Tick(0.1f, 1);
            Assert.True(box.IsDying);

            // The piston refuses the hit but still records its ID as processed.
            HazardPiston piston = Place(new HazardPiston(), 100, 100);
            Assert.False(piston.DoDamage(attacker, hit));
            Assert.True(piston.HitAlreadyProcessed(hit.DamageID));
        }

        [Fact]
        public void SpoutWaitsItsStartDelaySpoutsThenHides()
        {
            // The spout must stay hidden for 2.5 s, be visible by 3.5 s, and be hidden again by 6
            // s.
            HazardSpout spout = Place(new HazardSpout { StartDelay = 1 }, 100, 100);
            fixture.Tick(0.1f, 25);
            Assert.False(spout.Animator.Visible);
            fixture.Tick(0.1f, 10);
            Assert.True(spout.Animator.Visible);
            fixture.Tick(0.1f, 25);
            Assert.False(spout.Animator.Visible);
        }

        [Fact]
        public void HazardZoneHurtsOnlyNearAPlayer()
        {
            // Both zones share a Y. Only the one at X 300 is expected to be armed after a tick.
            HazardZone near = Place(new HazardZone(), 300, 228);
            HazardZone far = Place(new HazardZone(), 3000, 228);
            fixture.Tick(0.1f, 1);
            Assert.Equal(CollisionMask.Hazard | CollisionMask.IgnoreCollision, near.GetAttackBoxType());
            // The attack box is 20×20 centred on the zone: 300−10 = 290 and 228−10 = 218.
            Assert.Equal(new Rectangle(290, 218, 20, 20), near.GetAttackBox());
            Assert.Equal(CollisionMask.None, far.GetAttackBoxType());
            Assert.True(far.GetAttackBox().IsEmpty);
        }

        [Fact]
        public void PlatformAndRingGoBackAndForthWithAPause()
        {
            // MovingZone spans X −20 to +20 around the start at 100. After 0.6 s the platform must
            // sit between 70 and 80 and the ring at Y 95.
            Platform platform = Place(new Platform { MovePattern = Platform.MovingPatterns.Horizontal, MovingZone = new Rectangle(-20, 0, 40, 0) }, 100, 100);
            Ring ring = Place(new Ring { MovementPattern = Ring.MovementPatterns.Vertical }, 100, 100);
            fixture.Tick(0.1f, 6);
            float stop = platform.Position.X;
            Assert.InRange(stop, 70, 80);
            Assert.Equal(95, ring.Position.Y, 2);
            // The platform must keep its X for a further 0.3 s pause, then move back right, while
            // the ring moves below its start.
            fixture.Tick(0.1f, 3);
            Assert.Equal(stop, platform.Position.X);
            fixture.Tick(0.1f, 6);
            Assert.True(platform.Position.X > stop);
            Assert.True(ring.Position.Y > 100);
        }

        [Fact]
        public void RopeReachesItsEndsAndZipLinesRunDownhill()
        {
            // A rope of 5 links has its last link at index 4. With no curve that link is exactly
            // on the end point; with a curve of 0.3 it must still lie within 0.01 of it.
            Rope rope = new Rope(5);
            rope.Init();
            rope.ApplyCurve(Vector2.Zero, new Vector2(10, 40), 0);
            Assert.Equal(new Vector2(10, 40), rope.GetRopePosAtLink(4));
            rope.ApplyCurve(Vector2.Zero, new Vector2(100, 40), 0.3f);
            Assert.True(Vector2.Distance(new Vector2(100, 40), rope.GetRopePosAtLink(4)) < 0.01f);

            // Both zip lines start at (100, 0). The sign of the maximum speed follows the end's
            // side, and halfway to (0, 50), at X 50, the line's Y is 25.
            ZipLine left = Place(new ZipLine { End = new Vector2(0, 50) }, 100, 0);
            ZipLine right = Place(new ZipLine { End = new Vector2(200, 50) }, 100, 0);
            Assert.Equal(-240, left.GetMaxSpeed());
            Assert.Equal(240, right.GetMaxSpeed());
            Assert.Equal(25, left.GetYAtPos(50));
        }

        [Fact]
        public void MeleeWeaponHitsForItsDamageStopsAtWallsAndPausesTheScene()
        {
            BreakableObject owner = Place(new BreakableObject { CollisionBox = new Rectangle(-8, -16, 16, 16) }, 100, 200);
            // The wall's zone starts at X 110. Its collision type is set to Platform so it blocks
            // the weapon.
            Trigger wall = Place(new Trigger { Zone = new Rectangle(0, -50, 10, 100) }, 110, 200);
            wall.BodyComponent.CollisionType = CollisionMask.Platform;
            MeleeWeapon weapon = Place(new MeleeWeapon(), 0, 0);
            weapon.SetOwner(owner);
            // Owner (100, 200) plus offset (20, −8) would give X 120, but the wall stops the
            // weapon at 110, while Y becomes 200 − 8 = 192.
            weapon.StartPos(new Vector3(20, -8, 0));
            weapon.Start(Vector2.UnitX, 7);
            Assert.Equal(7, weapon.GetDmgInfo().Damage);
            Assert.Equal(new Vector3(110, 192, 0), weapon.Position);

            BreakableObject target = Place(new BreakableObject { MaxHP = 20 }, 130, 200);
            // The weapon's damage of 7 takes the target from 20 to 13 HP and sets the scene's hit
            // pause to 0.04 s.
            Assert.True(target.DoDamage(weapon, weapon.attackBoxDmgInfo));
            Assert.Equal(13, target.HP);
            Assert.Equal(0.04f, Scene2d.Active.PauseDuration);
            weapon.Start(Vector2.UnitY, 7); // straight down: no sideways offset
            Assert.Equal(100, weapon.Position.X);
        }
    }
}
