/*
 * An on-screen button that draws its texture at a fixed spot and tests touches against that
 * texture's bounds; loadContent must run before draw or pressed.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input.Touch;

namespace Ludum22
{
    class Button
    {
        private Texture2D tex;
        public Vector2 position;

        public Button(int x, int y)
        {
            position = new Vector2(x, y);
        }

        public void draw(SpriteBatch spriteBatch)
        {
            spriteBatch.Draw(tex, position, Color.White);
        }

        public void loadContent(string contentName, Microsoft.Xna.Framework.Content.ContentManager content)
        {
            tex = content.Load<Texture2D>(contentName);
        }

        public bool pressed(TouchLocation tl)
        {
            // The hit area extends 10 pixels past each edge of the texture, so near misses still
            // count.
            Rectangle r = new Rectangle((int)position.X-10, (int)position.Y-10, tex.Width+20, tex.Height+20);
            return r.Contains((int)tl.Position.X, (int)tl.Position.Y);
        }
    }
}
