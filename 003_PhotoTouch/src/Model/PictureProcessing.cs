/*
 * Applies a picture's transformations by converting the image into a FloatColor buffer, letting
 * each transformation rewrite that buffer in place, and converting it back into the same image.
 * Framing is kept as a separate step that swaps in a new image. PictureProcessingThreadParams
 * carries the image, the caller-supplied buffer, the transformation list and the frame settings to
 * both steps.
 */
namespace RalteNia.PhotoTouch.Model
{
    using System.Collections.Generic;
    using RalteNia.PhotoLibrary.Color;
    using RalteNia.PhotoLibrary.Frame;
    using RalteNia.PhotoLibrary.Image;
    using RalteNia.PhotoLibrary.Transformation;

    public class PictureProcessing
    {
        private IDataTypeConverter dataTypeConverter = new DataTypeConverter();

        public void DoWork(PictureProcessingThreadParams argument)
        {
            // With no transformations the image is left untouched and the buffer is not written.
            if (argument.Transformations.Count > 0)
            {
                this.dataTypeConverter.ConvertImageToRGBMatrix(argument.ImageData.Image, argument.AllocatedMemory);

                // Transformations run in list order, each seeing the previous one's output in the
                // shared buffer; width and height let them address pixels in it.
                foreach (ITransformation transformation in argument.Transformations)
                {
                    transformation.Transform(argument.AllocatedMemory, argument.ImageData.Image.PixelWidth, argument.ImageData.Image.PixelHeight); 
                }

                this.dataTypeConverter.ConvertRGBMatrixToImage(argument.AllocatedMemory, argument.ImageData.Image);
            }
        }

        public void DoWorkInUIThread(PictureProcessingThreadParams argument)
        {
            // A null FrameCreator leaves the image unchanged; otherwise ImageData.Image is
            // replaced by the framed result.
            if (argument.FrameCreator != null)
            {
                argument.ImageData.Image = argument.FrameCreator.CreateFrame(argument.ImageData.Image, argument.FrameDescription);
            }
        }
    }

    /// <summary>
    /// ImageData and AllocatedMemory stay settable after construction; the transformations and
    /// frame settings are fixed.
    /// </summary>
    public class PictureProcessingThreadParams
    {
        public PictureProcessingThreadParams(ProcessingPictureData imageData, FloatColor[] allocatedMemory, IList<ITransformation> transformations, IFrameCreator frameCreator, string description)
        {
            this.ImageData = imageData;
            this.AllocatedMemory = allocatedMemory;
            this.Transformations = transformations;
            this.FrameCreator = frameCreator;
            this.FrameDescription = description;
        }

        public ProcessingPictureData ImageData { get; set; }

        public FloatColor[] AllocatedMemory { get; set; }

        public IList<ITransformation> Transformations { get; private set; }

        public IFrameCreator FrameCreator { get; private set; }

        public string FrameDescription { get; private set; }  
    }
}
