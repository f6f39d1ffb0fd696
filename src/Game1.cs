/*
 * Runs the game loop. Each level begins with 100 updates of intro text taken from the level file,
 * and then touches drive play until all of the level's goal blocks are lit. A touch on a side
 * button moves the avatar. Any other touch fires every particle from the avatar toward the touch,
 * and a particle that hits a block lights it through Map.collisionCheck. Once Map.checkVictory
 * holds, a further 100-update wait runs before the next level loads. After level 4, the ending
 * verse replaces play.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Input.Touch;
using Microsoft.Xna.Framework.Media;

namespace Ludum22
{
    public class Game1 : Microsoft.Xna.Framework.Game
    {
        GraphicsDeviceManager graphics;
        SpriteBatch spriteBatch;
        private Avatar mAvatar;
        Random rand = new Random();

        Button rightButton, leftButton;
        /// <summary>
        /// Picks levels/levelN.txt. Levels 1 to 4 are played, and reaching 5 ends the game.
        /// </summary>
        int currentLevel = 1;

        /// <summary>
        /// A fixed pool of 30 particles. Each burst reuses all of them and restarts any that are
        /// still in flight.
        /// </summary>
        Particle[] particles;
        Map map;

        Song music;
        SpriteFont font;

        public Game1()
        {
            graphics = new GraphicsDeviceManager(this);
            Content.RootDirectory = "Content";
            TargetElapsedTime = TimeSpan.FromTicks(333333); // Cap fps to 30
            InactiveSleepTime = TimeSpan.FromSeconds(1); // If not focused
        }

        protected override void Initialize()
        {
            // Create array of particles
            particles = new Particle[30];
            for (int i = 0; i < 30; i++)
            {
                particles[i] = new Particle();
            }

            map = new Map();

            base.Initialize();
        }

        protected override void LoadContent()
        {
            spriteBatch = new SpriteBatch(GraphicsDevice);


            mAvatar = new Avatar();

            mAvatar.LoadAnimations(Content);

            rightButton = new Button(740, 220);
            leftButton = new Button(7, 220);

            rightButton.loadContent("button/right", Content);
            leftButton.loadContent("button/left", Content);

            Particle.loadGraphics(Content);

            Block.loadContent(Content);

            map.loadLevel(mAvatar, "levels/level" + currentLevel + ".txt");

            music = Content.Load<Song>("clip11");


            // Music starts only when nothing is playing, and then loops.
            if (MediaPlayer.State.Equals(MediaState.Stopped) || MediaPlayer.State.Equals(MediaState.Paused))
            {
                MediaPlayer.Play(music);
                MediaPlayer.IsRepeating = true;
            }

            font = Content.Load<SpriteFont>("SpriteFont1");
        }

        protected override void UnloadContent()
        {

        }

        Boolean victory = false;
        Boolean gameEnded = false;
        /// <summary>
        /// Updates left between victory and loading the next level.
        /// </summary>
        int wait = 0;

        /// <summary>
        /// Intro countdown in updates; at 30 per second, 100 is about 3.3 seconds. Touch and play
        /// wait until it reaches 0.
        /// </summary>
        int introduction = 100;

        protected override void Update(GameTime gameTime)
        {
            // Back is read on every screen, the intro and the ending included.
            if (GamePad.GetState(PlayerIndex.One).Buttons.Back == ButtonState.Pressed)
                Exit();

            // While the intro counts down or after the game ends, no touch is read.
            if (introduction <= 0 && !gameEnded)
            {
                // Handling touch
                TouchCollection touchCollection = TouchPanel.GetState();
                if (touchCollection.Count > 0)
                {
                    // Only the first touch point is read on each update.
                    TouchLocation tl = touchCollection[0];
                    if (rightButton.pressed(tl))
                        mAvatar.move(Avatar.Direction.Right, gameTime, map);
                    else if (leftButton.pressed(tl))
                        mAvatar.move(Avatar.Direction.Left, gameTime, map);
                    else
                    {
                        mAvatar.setAnimation(Avatar.MoveState.IdleState);

                        // Emit particles
                        int angle = 0;

                        // Particles aim at the touch with random spread: w is the distance divided
                        // by 6, and each offset is rand.Next(-w, w) / 60 radians. A touch 300
                        // pixels away gives w = 50 and offsets from -50/60 to 49/60. Under 6
                        // pixels, w is 0 and every particle flies straight. Each particle moves 10
                        // pixels per update.
                        Vector2 direction = tl.Position - mAvatar.position;
                        var theta = Math.Atan2(direction.Y, direction.X);
                        var thetaW = (direction.Length()/6);
                        
                        foreach (var particle in particles)
                        {
                            particle.burst(mAvatar.position, theta+rand.Next(-(int)thetaW,(int)thetaW)/60.0, 10);
                            angle += 2;
                        }

                    }
                } 
                else
                    mAvatar.setAnimation(Avatar.MoveState.IdleState);

                // Gravity and the idle frame step run on every update, whether or not a button was
                // pressed.
                mAvatar.update(gameTime, map);
                map.update();
                
                // The victory flag latches, so later updates do not restart the wait. Since wait
                // also drops in the update that sets it, the level changes 100 updates after
                // victory.
                if(map.checkVictory() && !victory)
                {
                    victory = true;
                    wait = 100;
                }

                if (victory)
                    wait--;

                if (victory && wait == 0)
                {
                    // Next level
                    currentLevel++;
                    // Returning here skips the particle pass and base.Update for this update.
                    if (currentLevel == 5)
                    {
                        gameEnded = true;
                        return;
                    }

                    // loadLevel also moves the avatar to the level's start cell, and resetting
                    // introduction shows the new level's text.
                    map.loadLevel(mAvatar, "levels/level" + currentLevel + ".txt");
                    introduction = 100;
                    victory = false;
                }

                foreach (Particle particle in particles)
                {
                    // A particle is tested only while it moves. The first block it enters is hit
                    // once and the particle stops there, staying visible until its life ends.
                    if(!particle.stopped)
                        if (map.collisionCheck(particle.position))
                        {
                            particle.stop();
                        }
                    
                    particle.update(gameTime);
                }
                base.Update(gameTime);
            }
            else
                introduction--;
        }

        protected override void Draw(GameTime gameTime)
        {
            GraphicsDevice.Clear(Color.Black);

            spriteBatch.Begin();
            // Play is drawn only once the intro count is exactly 0. After the game ends the count
            // keeps falling, but gameEnded selects the ending text anyway.
            if (introduction == 0 && !gameEnded)
            {
                map.draw(spriteBatch);

                mAvatar.draw(spriteBatch);
                leftButton.draw(spriteBatch);
                rightButton.draw(spriteBatch);

                foreach (Particle particle in particles)
                    particle.draw(spriteBatch);
            }
            else
            {
                // During the intro, the level file's text line is shown.
                if (!gameEnded)
                    spriteBatch.DrawString(font, map.introduction, new Vector2(100, 100), Color.White);
                else
                {
                    spriteBatch.DrawString(font, "And this is how I wake up", new Vector2(100, 100), Color.White);
                    spriteBatch.DrawString(font, "Fearing every coming night", new Vector2(100, 150), Color.White);
                    spriteBatch.DrawString(font, "Fearing not to find the light", new Vector2(100, 200), Color.White);
                    spriteBatch.DrawString(font, "Fearing that my time is up", new Vector2(100, 250), Color.White);
                    spriteBatch.DrawString(font, "Sam Porter, Ludum Dare 22, 11min till the deadline", new Vector2(100, 300), Color.White);
                }
            }
            spriteBatch.End();
            base.Draw(gameTime);
        }
    }
}
