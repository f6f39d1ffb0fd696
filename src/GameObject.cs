/*
 * A single-texture sprite that slides horizontally toward a touch point at 100 pixels per second.
 * It stays put while the touch's X lies within the sprite's width.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input.Touch;
using Microsoft.Xna.Framework.Content;

namespace Ludum22
{
    class GameObject
    {
        // Frame management
        public Vector2 position = new Vector2(0, 0);
        private Texture2D currentFrame;

        public GameObject(Texture2D tex)
        {
            currentFrame = tex;
        }

        public virtual void draw(SpriteBatch spriteBatch)
        {
            spriteBatch.Draw(currentFrame, position, Color.White);
        }

        public void update(GameTime gameTime, TouchLocation tl)
        {
            // At a 1/30 s step, each call moves about 3.3 pixels. Y never changes.
            if (tl.Position.X > position.X + currentFrame.Width)
                position.X += 100 * (float)gameTime.ElapsedGameTime.TotalSeconds;
            else if (tl.Position.X < position.X)
                position.X -= 100 * (float)gameTime.ElapsedGameTime.TotalSeconds;
        }
    }
}
