/*
 * Holds the user's processing options as plain settable flags, with defaults set in the
 * constructor, plus a chosen frame index whose changes can be observed.
 */
namespace RalteNia.PhotoTouch.Model.State
{
    using System;

    public class ConfigurationState
    {
        public event EventHandler ChosenFrameChanged;

        public bool Denoise { get; set; }
        public bool IncreaseSaturation { get; set; }
        public bool IncreaseSaturationExtreme { get; set; }
        public bool AdjustWhiteBalance { get; set; }
        public bool IncreaseContrast { get; set; }
        public bool IncreaseContrastExtreme { get; set; }
        public bool AddFrame { get; set; }
        public int ChosenFrame { get; set; }
        public bool AddFrameDescription { get; set; }
        public string FrameDescription { get; set; }

        public ConfigurationState()
        {
            Denoise = true;
            IncreaseSaturation = true;
            IncreaseSaturationExtreme = false;
            AdjustWhiteBalance = false;
            IncreaseContrast = true;
            IncreaseContrastExtreme = false;
            AddFrame = false;
            ChosenFrame = 0;
            AddFrameDescription = false;
            FrameDescription = null;
        }

        /// <summary>
        /// Only this method raises ChosenFrameChanged, and only when the index actually differs.
        /// Assigning the ChosenFrame property directly changes the value silently, and setting the
        /// same index twice raises nothing.
        /// </summary>
        public void SetChosenFrame(int chosenFrame)
        {
            if (ChosenFrame != chosenFrame)
            {
                ChosenFrame = chosenFrame;
                if (ChosenFrameChanged != null)
                {
                    ChosenFrameChanged(this, EventArgs.Empty);
                }
            }
        }
    }
}
