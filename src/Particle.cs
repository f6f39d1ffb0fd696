/*
 * A short-lived dot. A burst places it, gives it a velocity and 100 updates of life, and each
 * update adds the velocity to its position until that life runs out and it hides. Game1 calls stop
 * when the dot enters a block, which holds it in place for the rest of its life. The texture is
 * shared, so loadGraphics must run before any draw.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace Ludum22
{
    class Particle
    {
        public Vector2 position = new Vector2(0, 0);
        private Vector2 speed = new Vector2(0, 0);
        public Boolean visible = false;
        public Boolean stopped = true;

        /// <summary>
        /// Remaining life in updates. Movement is per update and is not scaled by elapsed time.
        /// </summary>
        int returnToAvatar = 0;

        public Particle()
        {
        }

        private static Texture2D yellowtex;

        public static void loadGraphics(Microsoft.Xna.Framework.Content.ContentManager content)
        {
            yellowtex = content.Load<Texture2D>("particle/particle"); //yellow
        }

        public void draw(SpriteBatch spriteBatch)
        {
            if (visible)
                spriteBatch.Draw(yellowtex, position, Color.WhiteSmoke);
        }

        public void update(GameTime gameTime)
        {
            if (returnToAvatar > 0)
            {
                returnToAvatar--;
                position.X += speed.X;
                position.Y += speed.Y;
            }
            else
            {
                visible = false;
            }
        }

        /// <summary>
        /// Unlike the angle overload, this leaves stopped as it was.
        /// </summary>
        public void burst(Vector2 startPosition, Vector2 startSpeed)
        {
            position = startPosition;
            speed = startSpeed;
            visible = true;

            returnToAvatar = 100;
        }

        public void burst(Vector2 startPosition, double angle, double startSpeed)
        {
            position = startPosition;
            // Angle is in radians and speed in pixels per update: angle 0 with speed 10 moves 10
            // pixels right per update, and pi/2 moves 10 pixels down, since screen Y grows
            // downward.
            speed.X = (float)(startSpeed * Math.Cos(angle));
            speed.Y = (float)(startSpeed * Math.Sin(angle));
            visible = true;

            returnToAvatar = 100;
            stopped = false;
            
        }

        public void stop()
        {
            speed.X = 0;
            speed.Y = 0;
            stopped = true;
        }
    }
}
