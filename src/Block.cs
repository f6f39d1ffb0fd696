/*
 * A square block that can be lit. Each hit adds glow time that drains by one on each update, and
 * the drawn grey level climbs toward that time in steps of 10, then follows it down. Blocks sit on
 * Map's 40-pixel grid but are 30 pixels wide, so neighbouring blocks leave 10-pixel gaps.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace Ludum22
{
    class Block
    {
        public static int BLOCK_SIZE = 30;

        static Texture2D tex;
        private Rectangle mRect;
        
        public int status = 0;
        public int statusIndicator = 0;
        public Boolean goal;

        public Block(int x, int y, Boolean isGoal)
        {
            mRect = new Rectangle(x, y, BLOCK_SIZE, BLOCK_SIZE);
            goal = isGoal;
        }

        public static void loadContent(Microsoft.Xna.Framework.Content.ContentManager content)
        {
            tex = content.Load<Texture2D>("rect");
        }

        public Rectangle getRect()
        {
            return mRect;
        }

        public void update()
        {
            if (status > 0)
            {
                status--;
            }

            // After one hit, status runs 59, 58, ... while the indicator rises 10, 20, ... 60. On
            // the seventh update it drops to 53 and tracks status from then on.
            if(statusIndicator < status && statusIndicator < 245)
            {
                statusIndicator += 10;
            }
            else
            {
                statusIndicator = status;
            }
        }

        public void draw(SpriteBatch spriteBatch)
        {
            spriteBatch.Draw(tex, mRect, new Color(statusIndicator, statusIndicator, statusIndicator));
        }

        public void hit()
        {
            // Hits stack by 60 while status is below 600, so status tops out at 659.
            if (status < 600)
                status += 60;
        }

    }


}
