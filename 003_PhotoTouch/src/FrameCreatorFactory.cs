using System.Windows.Media;
using RalteNia.PhotoLibrary.Frame;

namespace RalteNia.PhotoTouch.Model
{
    /// <summary>
    /// Creates an IFrameCreator by the given settings.
    /// </summary>
    public class FrameCreatorFactory
    {
        /// <summary>
        /// Create an IFrameCreator depending on the given selected index of the frame.
        /// </summary>
        /// <param name="index">The selected index of the frame.</param>
        public static IFrameCreator Create(int index)
        {
            // Each case number must match an index in ChooseFrameViewModel.Frames. Colors built
            // with FromArgb use alpha 255, which is fully opaque; for example (255, 0, 0, 128) is
            // blue at half intensity.
            switch (index)
            {
                case 0:
                    //Standard (White Backround, Black Frame)
                    return new SimpleFrameCreator(Colors.White, Colors.Black);
                case 1:
                    //Black Backround, White Frame
                    return new SimpleFrameCreator(Colors.Black, Colors.White);
                case 2:
                    //Blue Backround, White Frame
                    return new SimpleFrameCreator(Color.FromArgb(255, 0, 0, 128), Colors.White);
                case 3:
                    //Purple Backround, White Frame
                    return new SimpleFrameCreator(Color.FromArgb(255, 96, 0, 96), Colors.White);
                case 4:
                    //Green Backround, Black Frame
                    return new SimpleFrameCreator(Color.FromArgb(255, 0, 128, 0), Colors.Black);
                case 5:
                    //Red Backround, Black Frame
                    return new SimpleFrameCreator(Colors.Red, Colors.Black);
                case 6:
                    //Yellow Backround, Black Frame
                    return new SimpleFrameCreator(Colors.Yellow, Colors.Black);
                case 7:
                    //White Outter Backround, Black Line, Black Inner Frame
                    return new ThinOuterFrameCreator(Colors.White, Colors.Black, Colors.Black);
                case 8:
                    //Black Outter Backround, White Line, White Inner Frame
                    return new ThinOuterFrameCreator(Colors.Black, Colors.White, Colors.White);
                case 9:
                    //White Inner Backround, Black Line, Black Outter Frame
                    return new ThinInnerFrameCreator(Colors.White, Colors.Black, Colors.Black);
                case 10:
                    //Black Inner Backround, White Line, White Outter Frame
                    return new ThinInnerFrameCreator(Colors.Black, Colors.White, Colors.White);

                // Any index outside 0 to 10, such as -1, yields null, so callers must check the
                // result before using it.
                default:
                    return null;
            }
        }
    }
}
