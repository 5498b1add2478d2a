/*
 * Holds one pixel as three floats that the transforms rewrite in place; setting ARGB splits a
 * packed integer into 0-255 channels and drops its top byte, and reading it ORs the constant A
 * back in.
 */
using System.Windows.Media;

namespace RalteNia.PhotoLibrary.Color
{
    public struct FloatColor
    {
        private const int A = -16777216;

        public float X;
        public float Y;
        public float Z;

        public int ARGB
        {
            set
            {
                this.X = (value & 0xFF0000) >> 16;
                this.Y = (value & 0x00FF00) >> 8;
                this.Z = (value & 0x0000FF);
            }

            get
            {
                return A | ((byte)this.X) << 16 | ((byte)this.Y) << 8 | ((byte)this.Z);
            }
        }
    }
}
