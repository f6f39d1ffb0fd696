/*
 * Keeps the player sprite: it loads three four-frame animations, steps the frame counter, applies
 * gravity and horizontal moves against the Map's blocks, and draws the result wrapped around an
 * 800 by 480 screen. LoadAnimations has to run first, because getRect, draw, update and move all
 * read currentAnimation. Game1 calls move on a button touch and then update once per frame. Both
 * count down the shared frameStatus, so frames advance faster while a button is held. Collision
 * tests are repeated 800 pixels to the left and right, so blocks on the far edge count once the
 * sprite wraps.
 */
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;

namespace Ludum22
{
    class Avatar
    {
        
        public enum MoveState
        {
            IdleState,
            MoveRightState,
            MoveLeftState,
            FallingState
        }
        public enum Direction
        {
            NoDirection,
            Right,
            Left,
            Up,
            Down
        }

        // Frame management
        private Texture2D[] currentAnimation;
        /// <summary>
        /// Indexed by (int)MoveState, so entries stay in enum order: idle, move right, move left.
        /// FallingState has no entry.
        /// </summary>
        private List<Texture2D[]> avatarAnimations;
        /// <summary>
        /// Index into whichever array is current. Every array holds 4 frames, so the value is kept
        /// in 0 to 3, and it carries over when the animation switches.
        /// </summary>
        private int currentFrame = 0;
        public Vector2 position = new Vector2(100, 200);

        /// <summary>
        /// Vertical speed in pixels per update. It grows by 0.3 on each free-falling update and is
        /// set to 0 on landing.
        /// </summary>
        private float ySpeed = 0;
        private float yPos = 200.0f;

        private int frameDuration = 10; //higher equals slower
        /// <summary>
        /// A frame stays up for frameDuration + 1 countdown steps: frameStatus goes 10, 9, ... 0,
        /// then the frame advances and the count resets to 10.
        /// </summary>
        private int frameStatus = 10;
        private MoveState state = MoveState.IdleState;

        public Avatar()
        {
        }

        /// <summary>
        /// Uses the size of frame 0 of the current animation, so the hit box does not change while
        /// frames play.
        /// </summary>
        public Rectangle getRect()
        {
            return new Rectangle((int)position.X, (int)position.Y, currentAnimation[0].Width, currentAnimation[0].Height);
        }

        /// <summary>
        /// Draws the frame at its position and at the eight offsets of plus or minus 800
        /// horizontally and plus or minus 480 vertically, so a sprite crossing an edge also shows
        /// on the opposite side.
        /// </summary>
        public void draw(SpriteBatch spriteBatch)
        {
            spriteBatch.Draw(currentAnimation[currentFrame], position, Color.White);

            Vector2 position2 = position;
            position2.Y += 480;
            spriteBatch.Draw(currentAnimation[currentFrame], position2, Color.White);

            position2.Y -= 960;
            spriteBatch.Draw(currentAnimation[currentFrame], position2, Color.White);

            position2 = position;
            position2.X += 800;
            spriteBatch.Draw(currentAnimation[currentFrame], position2, Color.White);

            position2.Y += 480;
            spriteBatch.Draw(currentAnimation[currentFrame], position2, Color.White);

            position2.Y -= 960;
            spriteBatch.Draw(currentAnimation[currentFrame], position2, Color.White);

            position2 = position;
            position2.X -= 800;
            spriteBatch.Draw(currentAnimation[currentFrame], position2, Color.White);

            position2.Y += 480;
            spriteBatch.Draw(currentAnimation[currentFrame], position2, Color.White);

            position2.Y -= 960;
            spriteBatch.Draw(currentAnimation[currentFrame], position2, Color.White);
        }

        public void LoadAnimations(ContentManager content)
        {
            // Each frame loads from a numbered asset, such as avatar/idle/idle1 through idle4. The
            // idle set becomes current at once, so the sprite can draw before any move.
            avatarAnimations = new List<Texture2D[]>();
            //Idle animation
            
            // Create An array for each state and define its frames
            Texture2D[] idleAnimation = new Texture2D[4];
            Texture2D[] moveRightAnimation = new Texture2D[4];
            Texture2D[] moveLeftAnimation = new Texture2D[4];

            for (int i = 0; i < 4; i++)
            {
                idleAnimation[i] = content.Load<Texture2D>("avatar/idle/idle" + (i+1));
            }

            currentAnimation = idleAnimation;

            // IMPORTANT
            // Add arrays to the animation list, in the same order as the codes in the moveState enum
            avatarAnimations.Add(idleAnimation);

            for (int i = 0; i < 4; i++)
            {
                moveRightAnimation[i] = content.Load<Texture2D>("avatar/moveright/right" + (i+1));
            }

            avatarAnimations.Add(moveRightAnimation);

            for (int i = 0; i < 4; i++)
            {
                moveLeftAnimation[i] = content.Load<Texture2D>("avatar/moveLeft/Left" + (i+1));
            }

            avatarAnimations.Add(moveLeftAnimation);
        }

        public void update(GameTime gameTime, Map map)
        {
            // Only this idle branch steps the frame here; frames during a move are stepped in
            // move.
            if (state == MoveState.IdleState)
            {
                if (frameStatus == 0)
                {
                    currentFrame++;
                    frameStatus = frameDuration;
                }
                else if (frameStatus > 0)
                {
                    frameStatus--;
                }

                if (currentFrame > 3)
                    currentFrame = 0;
            }

            Rectangle rect = getRect();
            // The cast truncates, so speeds 0, 0.3, 0.6 and 0.9 all test the current spot, and
            // movement begins once ySpeed reaches 1.2.
            rect.Y += (int)ySpeed;

            Rectangle r2 = rect;
            Rectangle r3 = rect;
            r2.X -= 800;
            r3.X += 800;

            // A hit on any of the three copies stops the fall without moving the sprite, so it can
            // rest up to ySpeed pixels above the block.
            if (map.collisionCheck(rect) || map.collisionCheck(r2) || map.collisionCheck(r3))
            {
                ySpeed = 0;
            }
            else
            {
                position.Y = rect.Y;
                ySpeed += 0.3f;
            }

            // Wraps from bottom to top: with a 40-pixel frame, Y = 441 exceeds 440 and becomes
            // -39.
            if (position.Y > 480 - currentAnimation[currentFrame].Height)
                position.Y-=480;

        }

        public void move(Direction direction, GameTime gameTime, Map map)
        {
            Rectangle rect = getRect();

            // Set the right movetype this frame
            if (direction == Direction.Right)
            {
                // Speed is 100 pixels per second. At the 1/30 s step Game1 targets, the step is
                // about 3.33, so X = 100 gives rect.X = 103 going right and (int)96.67 = 96 going
                // left.
                rect.X = (int)(position.X + (100 * (float)gameTime.ElapsedGameTime.TotalSeconds));
                currentAnimation = avatarAnimations[(int)MoveState.MoveRightState];
            }
            else if (direction == Direction.Left)
            {
                rect.X = (int)(position.X - (100 * (float)gameTime.ElapsedGameTime.TotalSeconds));
                currentAnimation = avatarAnimations[(int)MoveState.MoveLeftState];
            }

            // Any other direction leaves rect.X and the animation unchanged but still steps the
            // frame.
            if (frameStatus == 0)
            {
                currentFrame++;
                frameStatus = frameDuration;
            }
            else if (frameStatus > 0)
            {
                frameStatus--;
            }

            if (currentFrame > 3)
                currentFrame = 0;

            Rectangle r2 = rect;
            Rectangle r3 = rect;
            r2.X -= 800;
            r3.X += 800;
            // Horizontal moves are all or nothing: if the new spot or either wrapped copy touches
            // a block, X stays where it was.
            if (!map.collisionCheck(rect) && !map.collisionCheck(r2) && !map.collisionCheck(r3))
            {
                position.X = rect.X;
            }

            // Wraps once half the sprite is off screen: with a 40-pixel frame, X = -21 becomes
            // 780, and X = 781 becomes -19.
            if (position.X < - currentAnimation[currentFrame].Width / 2)
            {
                position.X = 800 - currentAnimation[currentFrame].Width / 2;
            }
            if (position.X + currentAnimation[currentFrame].Width / 2 > 800)
            {
                position.X -= 800;
            }
        }

        /// <summary>
        /// The state's number picks the list entry, so only IdleState, MoveRightState and
        /// MoveLeftState have arrays. currentFrame is not reset.
        /// </summary>
        public void setAnimation(MoveState state)
        {
            currentAnimation = avatarAnimations[(int)state];
        }
    }
}
