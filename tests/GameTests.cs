/*
 * Tests the game's rules through one shared Game1 that the class fixture builds and steps one
 * frame. Reflection reads and writes private fields and calls the protected Update, so each test
 * can step frames without the Run loop. Most tests build a fresh Map and Avatar from a level file
 * and leave the shared game alone. The two tests that change the shared game's fields put them in
 * a known state first.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.InteropServices;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Input.Touch;
using Microsoft.Xna.Framework.Media;
using Xunit;

namespace Ludum22
{
    // One Game1, made as Program makes it, initialised with its content by one frame.
    public class GameFixture : IDisposable
    {
        /// <summary>
        /// Created here but initialised only by the one frame the constructor runs.
        /// </summary>
        public readonly Game1 Game = new Game1();

        public GameFixture()
        {
            // Added before the first frame, matching Program, so the Back button path exists for
            // BackQuitsFromTheEnding.
            Game.Components.Add(new PhoneInput(Game));
            Game.RunOneFrame();
        }

        public void Dispose() => Game.Dispose();
    }

    public class GameTests : IClassFixture<GameFixture>
    {
        /// <summary>
        /// Zero total time and 333333 ticks elapsed, so each test frame is 0.0333333 s, about a
        /// thirtieth of a second.
        /// </summary>
        static readonly GameTime Frame = new GameTime(TimeSpan.Zero, TimeSpan.FromTicks(333333));
        /// <summary>
        /// Game.Update is protected, so one frame is stepped by invoking it directly.
        /// </summary>
        static readonly MethodInfo Update = typeof(Game1).GetMethod("Update", BindingFlags.NonPublic | BindingFlags.Instance);
        readonly Game1 game;

        public GameTests(GameFixture fixture) => game = fixture.Game;

        /// <summary>
        /// Looks the field up on the object's runtime type, so private fields of Game1, Map, Avatar
        /// and Block are all reachable by name.
        /// </summary>
        static T Get<T>(object o, string name) => (T)o.GetType().GetField(name, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(o);
        static void Set(object o, string name, object value) => o.GetType().GetField(name, BindingFlags.NonPublic | BindingFlags.Instance).SetValue(o, value);

        Avatar AvatarOn(Map map, int level)
        {
            var avatar = new Avatar();
            // Animations come from the shared content manager and must be loaded before the avatar
            // is placed on a level.
            avatar.LoadAnimations(game.Content);
            map.loadLevel(avatar, "levels/level" + level + ".txt");
            return avatar;
        }

        /// <summary>
        /// Relies only on the fixture's first frame having loaded content and level one.
        /// </summary>
        [Fact]
        public void StartLoadsContentAndLevelOne()
        {
            Assert.NotNull(Get<Avatar>(game, "mAvatar"));
            Assert.Equal("It is dark. Light the blocks above you.", Get<Map>(game, "map").introduction);
        }

        [Fact]
        public void EveryLevelLoadsAStartGoalsAndIntro()
        {
            for (int level = 1; level <= 4; level++)
            {
                var map = new Map();
                var avatar = AvatarOn(map, level);
                // Passes only if loading the level moved the avatar away from (100, 200).
                Assert.NotEqual(new Vector2(100, 200), avatar.position);
                Assert.Contains(Get<List<Block>>(map, "blockList"), b => b.goal);
                Assert.False(string.IsNullOrWhiteSpace(map.introduction));
            }
        }

        [Fact]
        public void WalkMovesStopsAtBlocksAndWraps()
        {
            var map = new Map();
            var avatar = AvatarOn(map, 2); // start (360, 320), goal blocks at x 200 and 560 on that row
            // One frame right moves 360 to 363, and one frame left then gives 359, four pixels
            // back.
            avatar.move(Avatar.Direction.Right, Frame, map);
            Assert.Equal(363, avatar.position.X);
            Assert.Same(game.Content.Load<Texture2D>("avatar/moveright/right1"), Get<Texture2D[]>(avatar, "currentAnimation")[0]);
            avatar.move(Avatar.Direction.Left, Frame, map);
            Assert.Equal(359, avatar.position.X);
            Assert.Same(game.Content.Load<Texture2D>("avatar/moveLeft/Left1"), Get<Texture2D[]>(avatar, "currentAnimation")[0]);

            // A goal block sits at x 560, so a right step from 540 is expected to be refused and
            // the avatar stays at 540.
            avatar.position.X = 540;
            avatar.move(Avatar.Direction.Right, Frame, map);
            Assert.Equal(540, avatar.position.X);

            // Walking right from 789 wraps to -8 at the left edge, and one step left from there
            // wraps back to 790.
            avatar.position = new Vector2(789, 370);
            avatar.move(Avatar.Direction.Right, Frame, map);
            Assert.Equal(-8, avatar.position.X);
            avatar.move(Avatar.Direction.Left, Frame, map);
            Assert.Equal(790, avatar.position.X);
        }

        [Fact]
        public void FallLandsOnABlockAndWrapsFromTheBottom()
        {
            var map = new Map();
            var avatar = AvatarOn(map, 1); // start (360, 320), floor at y 400
            // 150 frames, five seconds of test time, is enough to come to rest, 30 above the floor
            // row at y 400.
            for (int i = 0; i < 150; i++)
                avatar.update(Frame, map);
            Assert.Equal(370, avatar.position.Y);

            // From y 455, below the level, one update is expected to wrap the avatar to a negative
            // y at the top.
            avatar.position.Y = 455;
            avatar.update(Frame, map);
            Assert.True(avatar.position.Y < 0);
        }

        [Fact]
        public void ThrownLightStopsAtTheGoalAndLightsIt()
        {
            var map = new Map();
            var avatar = AvatarOn(map, 1);
            Block goal = Get<List<Block>>(map, "blockList").First(b => b.goal);
            Vector2 direction = goal.getRect().Center.ToVector2() - avatar.position;
            var particle = new Particle();
            // The angle is atan2 of the vector from the avatar to the goal's centre, so the burst
            // aims straight at the goal with speed 10.
            particle.burst(avatar.position, Math.Atan2(direction.Y, direction.X), 10);
            for (int i = 0; i < 100; i++)
            {
                // Stopping is checked before each update, so the particle halts at its first
                // position inside a block.
                if (!particle.stopped && map.collisionCheck(particle.position))
                    particle.stop();
                particle.update(Frame);
            }
            Assert.True(particle.stopped);
            Assert.True(goal.getRect().Contains(particle.position));
            // One hit is expected to set status to 60, and each map update counts it down by one.
            Assert.Equal(60, goal.status);

            map.update();
            Assert.Equal(59, goal.status);
            Assert.Equal(10, goal.statusIndicator);
            // After the 59 remaining updates the status reaches 0 and the indicator reaches 0 as
            // well.
            for (int i = 0; i < 59; i++)
                map.update();
            Assert.Equal(0, goal.statusIndicator);
        }

        [Fact]
        public void VictoryNeedsEveryGoalLit()
        {
            var map = new Map();
            AvatarOn(map, 1);
            var goals = Get<List<Block>>(map, "blockList").Where(b => b.goal).ToList();
            // Lighting every goal but the first checks that one dark goal is enough to keep
            // victory false.
            foreach (var b in goals.Skip(1))
                b.hit();
            Assert.False(map.checkVictory());
            goals[0].hit();
            Assert.True(map.checkVictory());
        }

        [Fact]
        public void WinningLevelFourEndsTheGame()
        {
            // Sets introduction to 0 and, with every block at status 600, leaves 100 frames for
            // the level-four win to end the game.
            Set(game, "introduction", 0);
            Set(game, "currentLevel", 4);
            foreach (var b in Get<List<Block>>(Get<Map>(game, "map"), "blockList"))
                b.status = 600;
            for (int i = 0; i < 100; i++)
                Update.Invoke(game, new object[] { Frame });
            Assert.True(Get<bool>(game, "gameEnded"));
        }

        [DllImport("libSDL2-2.0.so.0")] static extern void SDL_JoystickUpdate();

        [Fact]
        public void BackQuitsFromTheEnding()
        {
            // The Escape key's window event, as the stand-in gets it from the player.
            void Escape(string keyEvent)
            {
                // Raises the window's key event the way a real keypress would, so PhoneInput's
                // handler sets the Back button.
                typeof(GameWindow).GetMethod(keyEvent, BindingFlags.NonPublic | BindingFlags.Instance).Invoke(game.Window, new object[] { new InputKeyEventArgs(Keys.Escape) });
                // Refreshes SDL's joystick state so the virtual button change is visible to
                // GamePad in the next Update.
                SDL_JoystickUpdate();
            }
            var shouldExit = typeof(Game).GetField("_shouldExit", BindingFlags.NonPublic | BindingFlags.Instance);
            Set(game, "gameEnded", true);
            Escape("OnKeyDown");
            Update.Invoke(game, new object[] { Frame });
            Assert.True((bool)shouldExit.GetValue(game));

            // Releases Escape and clears the exit request and ending flag, so the shared game can
            // still run the remaining tests.
            Escape("OnKeyUp");
            shouldExit.SetValue(game, false);
            Set(game, "gameEnded", false);
        }

        [Fact]
        public void MusicPlaysAndRepeats()
        {
            // Playback started during the fixture's one frame.
            Assert.Equal(MediaState.Playing, MediaPlayer.State);
            Assert.True(MediaPlayer.IsRepeating);
        }

        [Fact]
        public void Rules()
        {
            var block = new Block(0, 0, true);
            // Each hit is expected to add 60, so 20 hits would reach 1200 uncapped, and the test
            // expects a cap at 600.
            for (int i = 0; i < 20; i++)
                block.hit();
            Assert.Equal(600, block.status);

            var button = new Button(740, 220);
            button.loadContent("button/right", game.Content);
            // With the button at (740, 220), touches at (730, 210) and (799, 279) count as inside,
            // while (729, 220) falls just outside on the left.
            Assert.True(button.pressed(new TouchLocation(1, TouchLocationState.Pressed, new Vector2(730, 210))));
            Assert.True(button.pressed(new TouchLocation(1, TouchLocationState.Pressed, new Vector2(799, 279))));
            Assert.False(button.pressed(new TouchLocation(1, TouchLocationState.Pressed, new Vector2(729, 220))));

            var map = new Map();
            AvatarOn(map, 1); // goal blocks at x 320, 360 and 400 on y 160
            // Besides reporting a collision, collisionCheck is expected to hit the block it finds,
            // so only the middle goal, at x 360, ends at 60.
            Assert.False(map.collisionCheck(new Vector2(355, 170)));
            Assert.True(map.collisionCheck(new Vector2(365, 170)));
            Assert.Equal(new[] { 0, 60, 0 }, Get<List<Block>>(map, "blockList").Where(b => b.goal).Select(b => b.status));
        }
    }
}
