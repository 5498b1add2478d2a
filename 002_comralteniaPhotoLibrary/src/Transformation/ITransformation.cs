/*
 * One in-place operation on a row-major width-by-height array of FloatColor pixels.
 */
using RalteNia.PhotoLibrary.Color;

namespace RalteNia.PhotoLibrary.Transformation
{
    public interface ITransformation
    {
        void Transform(FloatColor[] image, int width, int height);
    }
}
