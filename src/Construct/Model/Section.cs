/*
 * Describes a placed piece's grid slot and the neighbouring slots it offers (Ground, Wall, Center)
 * or needs for support (SupportGround, SupportWall, SupportBarrle). Grid X and Y step once per
 * half cell and Z once per half level, so two Z steps make one full level. Slots are matched by
 * coordinates and exact Orientation, never by uid.
 */
using System;
using UnityEngine;

namespace Construct.Model
{
    public struct SectionChild
    {
        public SectionChild(int x, int y, int z, Air orientation)
        {
            X = x;
            Y = y;
            Z = z;
            Orientation = orientation;
        }

        public int X;
        public int Y;
        public int Z;
        public Air Orientation;

        /// <summary>
        /// Ignores Uid; Orientation must match exactly, not merely share a flag.
        /// </summary>
        public bool CompareTo(Section section)
        {
            return section.X == X && section.Y == Y && section.Z == Z && section.Orientation == Orientation;
        }
    }

    [Serializable]
    public class Section
    {
        public string Uid;
        public string Element;

        public int X;
        public int Y;
        public int Z;

        public Vector3 Position;
        public int Angle;
        public Air Orientation;

        public Section()
        {
            Uid = Guid.NewGuid().ToString();
        }

        /// <summary>
        /// Angle is the yaw in whole degrees, truncated.
        /// </summary>
        public Section(Location location, Air orientation, string element, Vector3 position, Quaternion rotation)
        {
            Uid = Guid.NewGuid().ToString();
            X = location.X;
            Y = location.Y;
            Z = location.Z;
            Orientation = orientation;
            Element = element;
            Angle = (int) rotation.eulerAngles.y;
            Position = position;
        }

        /// <summary>
        /// Builder calls this when a saved uid is already in use.
        /// </summary>
        public void GenerateGuid()
        {
            Uid = Guid.NewGuid().ToString();
        }

        /// <summary>
        /// The centre slot of this cell and the four wall slots one step away in X and Y, on the
        /// same level.
        /// </summary>
        public SectionChild[] Ground()
        {
            return new[]
            {
                CenterChild(X, Y, Z),
                
                WallChild(X + 1, Y, Z),
                WallChild(X - 1, Y, Z),
                WallChild(X, Y + 1, Z),
                WallChild(X, Y - 1, Z),
            };
        }

        /// <summary>
        /// Two ground slots two Z steps up, either side along X when Angle is 0, otherwise along Y;
        /// e.g. Angle 0 at (4, 5, 0) gives (5, 5, 2) and (3, 5, 2).
        /// </summary>
        public SectionChild[] Wall()
        {
            SectionChild[] childs = null;

            var z = Z + 2;
            if (Angle == 0)
            {
                childs = new[]
                {
                    GroundChild(X + 1, Y, z),
                    GroundChild(X - 1, Y, z)
                };
            }
            else
            {
                childs = new[]
                {
                    GroundChild(X, Y + 1, z),
                    GroundChild(X, Y - 1, z)
                };
            }

            return childs;
        }

        /// <summary>
        /// A 5 by 5 block of ground slots two Z steps up, X and Y from -4 to +4 in steps of 2; x
        /// rises by 2 after each row's first slot to end at X + 4, then x -= 8 resets it to X - 4.
        /// </summary>
        public SectionChild[] Center()
        {
            var childs = new SectionChild[5 * 5];
            var x = X - 4;
            var y = Y - 4;
            var z = Z + 2;

            var index = 0;
            for (var i = 0; i < 5; i++)
            {
                for (var j = 0; j < 5; j++)
                {
                    if (j > 0)
                    {
                        x += 2;
                    }
                    childs[index++] = GroundChild(x, y, z);
                }

                y += 2;
                x -= 2 * 4;
            }

            return childs;
        }

        /// <summary>
        /// The Center block again, but as centre slots two Z steps down at indices 0 to 24, then
        /// the four wall slots around this cell on that lower level at 25 to 28.
        /// </summary>
        public SectionChild[] SupportGround()
        {
            var childs = new SectionChild[5 * 5 + 4];
            var z = Z - 2;
            var x = X - 4;
            var y = Y - 4;

            var index = 0;
            for (var i = 0; i < 5; i++)
            {
                for (var j = 0; j < 5; j++)
                {
                    if (j > 0)
                    {
                        x += 2;
                    }
                    childs[index++] = CenterChild(x, y, z);
                }

                y += 2;
                x -= 2 * 4;
            }


            childs[25] = WallChild(X + 1, Y, z);
            childs[26] = WallChild(X - 1, Y, z);
            childs[27] = WallChild(X, Y + 1, z);
            childs[28] = WallChild(X, Y - 1, z);

            return childs;
        }

        /// <summary>
        /// Ground slots on this level beside the piece, along X for Angle 0, along Y otherwise.
        /// </summary>
        public SectionChild[] SupportWall()
        {
            SectionChild[] childs = null;
            if (Angle == 0)
            {
                childs = new[]
                {
                    GroundChild(X + 1, Y, Z),
                    GroundChild(X - 1, Y, Z)
                };
            }
            else
            {
                childs = new[]
                {
                    GroundChild(X, Y + 1, Z),
                    GroundChild(X, Y - 1, Z)
                };
            }

            return childs;
        }

        public SectionChild[] SupportBarrle()
        {
            return new[] { GroundChild(X, Y, Z) };
        }

        private SectionChild CenterChild(int x, int y, int z)
        {
            return new SectionChild(x, y, z, CenterAir());
        }

        private SectionChild WallChild(int x, int y, int z)
        {
            return new SectionChild(x, y, z, WallAir());
        }

        private SectionChild GroundChild(int x, int y, int z)
        {
            return new SectionChild(x, y, z, GroundAir());
        }

        /// <summary>
        /// All four side flags combined; slot matching uses equality, so a wall section must carry
        /// exactly this value.
        /// </summary>
        private Air WallAir()
        {
            return Air.Top | Air.Left | Air.Right | Air.Bottom;
        }

        private Air CenterAir()
        {
            return Air.Center;
        }

        private Air GroundAir()
        {
            return Air.Ground;
        }
    }
}
