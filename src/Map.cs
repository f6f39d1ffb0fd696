/*
 * Holds the current level's blocks, built from a text grid, and answers collision and victory
 * queries for Game1 and Avatar. loadLevel clears the old blocks and places new ones, so it must
 * run before any query. Only goal blocks are updated and drawn. Plain blocks still stop movement
 * and particles but never show or fade.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace Ludum22
{
    class Map
    {
        List<Block> blockList = new List<Block>();
        public String introduction;

        public Map()
        {
            
        }

        public void loadLevel(Avatar avatar, String file)
        {
            blockList.Clear();

            int Rows = 12;
            int Columns = 20;

            // Read from text file
            using var stream = TitleContainer.OpenStream("Content/"+file);
            using var reader = new StreamReader(stream);
            // The file needs 12 lines of at least 20 characters, with each cell 40 pixels,
            // covering 800 by 480. '*' adds a goal block, '#' adds a plain one, 's' sets the
            // avatar's start, and any other character leaves the cell empty. Row 2, column 5 maps
            // to (200, 80).
            for (int row = 0; row < Rows; row++)
            {
                string line = reader.ReadLine();
                for (int col = 0; col < Columns; col++)
                {
                    switch (line[col])
                    {
                        case '*':
                            blockList.Add(new Block(col * 40, row * 40, true));
                            break;
                        case '#':
                            blockList.Add(new Block(col * 40, row * 40, false));
                            break;
                        case 's':
                            avatar.position.X = col * 40;
                            avatar.position.Y = row * 40;
                            break;
                    }
                }
            }

            // The 13th line is the intro text Game1 shows before the level.
            introduction = reader.ReadLine();
        }

        /// <summary>
        /// Point test for particles: unlike the rectangle overload, it calls hit on the first block
        /// that contains the point before returning.
        /// </summary>
        public Boolean collisionCheck(Vector2 point)
        {
            foreach (Block b in blockList)
            {
                Rectangle blockRect = b.getRect();
                if (blockRect.Contains((int)point.X, (int)point.Y))
                {
                    b.hit();
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// A pure test with no side effects, used for the avatar's hit box and its wrapped copies.
        /// </summary>
        public Boolean collisionCheck(Rectangle rect)
        {
            foreach (Block b in blockList)
            {
                Rectangle blockRect = b.getRect();
                if (blockRect.Intersects(rect))
                {
                    return true;
                }
            }
            return false;
        }

        // Is the level fully lit
        public Boolean checkVictory()
        {
            // Every goal block needs a status above 0. A level with no '*' cells counts as won at
            // once.
            foreach (Block b in blockList)
            {
                if (b.goal)
                {
                    if(b.status == 0)
                        return false;
                }
            }
            return true;
        }

        public void draw(SpriteBatch s)
        {
            foreach (Block b in blockList)
            {
                if (b.goal)
                    b.draw(s);
            }
        }

        public void update()
        {
            foreach (Block b in blockList)
            {
                if (b.goal)
                    b.update();
            }
        }
    }
}
