/*
 * Backs the main page by exposing the processing options stored in ConfigurationState as bindable
 * properties and keeping dependent options consistent. Its commands navigate to other pages,
 * toggle the language list or show marketplace details. CanProcessImages follows the number of
 * pictures queued in ProcessingState, and ChosenFrame follows ConfigurationState. Events
 * subscribed in the constructor keep both current and are removed in Cleanup. Initialize reads
 * their starting values before the view binds.
 */
using System;
using System.Windows.Input;

using RalteNia.PhotoTouch.Model.State;
using RalteNia.PhotoTouch.Model;
using RalteNia.PhotoTouch.Model.Trial;

using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Command;

namespace RalteNia.PhotoTouch.ViewModel
{
	/// <summary>
	/// This class contains properties that the main View can data bind to.
	/// </summary>
	public class MainViewModel : ViewModelBase
	{
		#region Constructors

		public MainViewModel(ConfigurationState configurationState, ProcessingState processingState,
			ProcessingManager processingManager, NavigationManager navigationManager,
			TrialManager trialManager)
		{
			ConfigurationState = configurationState;
			ProcessingState = processingState;
			ProcessingManager = processingManager;
			NavigationManager = navigationManager;
			TrialManager = trialManager;

			// Both list events share one handler, because each only needs the remaining count
			// checked again.
			ProcessingState.PicturesToProcessSet += ProcessingState_PictureStatesChanged;
			ProcessingState.PictureProcessed += ProcessingState_PictureStatesChanged;
            ConfigurationState.ChosenFrameChanged += ConfigurationState_ChosenFrameChanged;
		}

		public void Initialize()
		{
			// The event handlers cover only later changes, so these reads bring the cached values
			// up to date with what the shared state already holds.
			CanProcessImages = ProcessingState.PictureDescriptors.Count > 0;
            ChosenFrame = ConfigurationState.ChosenFrame;
		}
		#endregion

		#region Properties

		private ConfigurationState ConfigurationState
		{
			get;
			set;
		}

		private ProcessingState ProcessingState
		{
			get;
			set;
		}

		private ProcessingManager ProcessingManager
		{
			get;
			set;
		}

		private NavigationManager NavigationManager
		{
			get;
			set;
		}
		
		private TrialManager TrialManager
		{
			get;
			set;
		}

		#endregion

		#region Event handlers

		private void ProcessingState_PictureStatesChanged(object sender, EventArgs e)
		{
			CanProcessImages = ProcessingState.PictureDescriptors.Count > 0;
		}

        private void ConfigurationState_ChosenFrameChanged(object sender, EventArgs e)
        {
            ChosenFrame = ConfigurationState.ChosenFrame;
        }

		#endregion

		#region Bindable properties

		/// <summary>
		/// The option properties below write straight into ConfigurationState and raise a
		/// notification only on a real change. That equality check also ends the chains of setters
		/// calling one another.
		/// </summary>
		public bool Denoise
		{
			get
			{
				return ConfigurationState.Denoise;
			}
			set
			{
				if (ConfigurationState.Denoise != value)
				{
					ConfigurationState.Denoise = value;
					RaisePropertyChanged("Denoise");
				}
			}
		}

		public bool IncreaseContrast
		{
			get
			{
				return ConfigurationState.IncreaseContrast;
			}
			set
			{
				if (ConfigurationState.IncreaseContrast != value)
				{
					ConfigurationState.IncreaseContrast = value;
					// The two contrast levels exclude each other, and white balance needs one of
					// them. The new value is stored before IncreaseContrastExtreme is cleared, so
					// that setter sees IncreaseContrast already true and leaves AdjustWhiteBalance
					// alone.
					if (ConfigurationState.IncreaseContrast)
					{
						IncreaseContrastExtreme = false;
					}
					else if (!IncreaseContrastExtreme)
					{
						AdjustWhiteBalance = false;
					}

					RaisePropertyChanged("IncreaseContrast");
				}
			}
		}

		public bool IncreaseContrastExtreme
		{
			get
			{
				return ConfigurationState.IncreaseContrastExtreme;
			}
			set
			{
				if (ConfigurationState.IncreaseContrastExtreme != value)
				{
					ConfigurationState.IncreaseContrastExtreme = value;
					// Mirrors IncreaseContrast: enabling this clears the normal level, whose
					// setter then finds the extreme level set and keeps white balance.
					if (ConfigurationState.IncreaseContrastExtreme)
					{
						IncreaseContrast = false;
					}
					else if (!IncreaseContrast)
					{
						AdjustWhiteBalance = false;
					}

					RaisePropertyChanged("IncreaseContrastExtreme");
				}
			}
		}

		public bool AdjustWhiteBalance
		{
			get
			{
				return ConfigurationState.AdjustWhiteBalance;
			}
			set
			{
				if (ConfigurationState.AdjustWhiteBalance != value)
				{
					ConfigurationState.AdjustWhiteBalance = value;
					// Enabling white balance with no contrast level selected switches on the
					// normal level. For example, with everything off, AdjustWhiteBalance = true
					// gives IncreaseContrast = true while the extreme level stays off.
					if (ConfigurationState.AdjustWhiteBalance && !ConfigurationState.IncreaseContrast
						&& !ConfigurationState.IncreaseContrastExtreme)
					{
						IncreaseContrast = true;
					}

					RaisePropertyChanged("AdjustWhiteBalance");
				}
			}
		}

		public bool IncreaseSaturation
		{
			get
			{
				return ConfigurationState.IncreaseSaturation;
			}
			set
			{
				if (ConfigurationState.IncreaseSaturation != value)
				{
					ConfigurationState.IncreaseSaturation = value;
					// Only the exclusion between the two saturation levels is kept here; no other
					// option depends on them.
					if (ConfigurationState.IncreaseSaturation)
					{
						IncreaseSaturationExtreme = false;
					}

					RaisePropertyChanged("IncreaseSaturation");
				}
			}
		}

		public bool IncreaseSaturationExtreme
		{
			get
			{
				return ConfigurationState.IncreaseSaturationExtreme;
			}
			set
			{
				if (ConfigurationState.IncreaseSaturationExtreme != value)
				{
					ConfigurationState.IncreaseSaturationExtreme = value;
					if (ConfigurationState.IncreaseSaturationExtreme)
					{
						IncreaseSaturation = false;
					}

					RaisePropertyChanged("IncreaseSaturationExtreme");
				}
			}
		}

		public bool AddFrame
		{
			get
			{
				return ConfigurationState.AddFrame;
			}
			set
			{
				if (ConfigurationState.AddFrame != value)
				{
					ConfigurationState.AddFrame = value;
					// Removing the frame also removes its description; the reverse rule is in
					// AddFrameDescription.
					if (!value)
					{
						AddFrameDescription = false;
					}

					RaisePropertyChanged("AddFrame");
				}
			}
		}

	    /// <summary>
	    /// Local copy of ConfigurationState.ChosenFrame, refreshed by Initialize and by the
	    /// ChosenFrameChanged handler. Setting it does not write back to the configuration.
	    /// </summary>
	    private int chosenFrame;

	    public int ChosenFrame
	    {
	        get
	        {
	            return chosenFrame;
	        }
	        set
	        {
                if (chosenFrame != value)
                {
                    chosenFrame = value;
                    RaisePropertyChanged("ChosenFrame");
                }
	        }
	    }

		public bool AddFrameDescription
		{
			get
			{
				return ConfigurationState.AddFrameDescription;
			}
			set
			{
				if (ConfigurationState.AddFrameDescription != value)
				{
					ConfigurationState.AddFrameDescription = value;
					// A description needs a frame, so enabling it also enables AddFrame.
					// AddFrame's setter receives true and leaves the description set.
					if (value)
					{
						AddFrame = true;
					}

					RaisePropertyChanged("AddFrameDescription");
				}
			}
		}

		public string FrameDescription
		{
			get
			{
				return ConfigurationState.FrameDescription;
			}
			set
			{
				// There is no equality check, so every assignment raises a notification, even of
				// the same text.
				ConfigurationState.FrameDescription = value;
				RaisePropertyChanged("FrameDescription");
			}
		}

		/// <summary>
		/// These two values are complementary and are read from TrialManager on each get. No change
		/// notification is raised for them.
		/// </summary>
		public bool ShowBuyOption
		{
			get
			{
				return TrialManager.IsTrial;
			}
		}

		public bool ShowInfoOption
		{
			get
			{
				return !TrialManager.IsTrial;
			}
		}

        #endregion

        #region Commands

        #region Show marketplace details

        private ICommand showMarketplaceDetails;

        public ICommand ShowMarketplaceDetails
        {
            get
            {
                // Each command is created on first access and reused after that.
                if (showMarketplaceDetails == null)
                {
                    showMarketplaceDetails = new RelayCommand(() =>
                    {
                        TrialManager.ShowMarketplaceDetails();
                    });
                }
                return showMarketplaceDetails;
            }
        }

        #endregion

		#region Choose Images

		private ICommand chooseImages;

		public ICommand ChooseImages
		{
			get
			{
				if (chooseImages == null)
				{
					chooseImages = new RelayCommand(() =>
					{
						NavigationManager.Navigate(NavigationManager.ChooseImagesUri);
					});
				}
				return chooseImages;
			}
		}

		#endregion

		private bool canProcessImages;

		/// <summary>
		/// Initialize and the picture-list handler set this to whether any pictures are queued.
		/// </summary>
		public bool CanProcessImages
		{
			get
			{
				return canProcessImages;
			}
			set
			{
				if (value != canProcessImages)
				{
					canProcessImages = value;
					RaisePropertyChanged("CanProcessImages");
				}
			}
		}

		#region Start Processing

		private ICommand processImages;

		public ICommand ProcessImages
		{
			get
			{
				if (processImages == null)
				{
					processImages = new RelayCommand(() =>
					{
						NavigationManager.Navigate(NavigationManager.ProcessingUri);
					});
				}
				return processImages;
			}
		}
		#endregion

		/// <summary>
		/// Open state of the language list; ChooseLanguage toggles it and ChangeLanguage closes it.
		/// </summary>
		private bool isOpenLanguageList;

		public bool IsOpenLanguageList
		{
			get
			{
				return isOpenLanguageList;
			}
			set
			{
				if (isOpenLanguageList != value)
				{
					isOpenLanguageList = value;
					RaisePropertyChanged("IsOpenLanguageList");
				}
			}
		}

		#region Choose Language List visibility
		private ICommand chooseLanguage;

		public ICommand ChooseLanguage
		{
			get
			{
				if (chooseLanguage == null)
				{
					chooseLanguage = new RelayCommand(() =>
					{
						IsOpenLanguageList = !IsOpenLanguageList;
					});
				}
				return chooseLanguage;
			}
		}
		#endregion

		public string Language
		{
			get
			{
				return ProcessingManager.CurrentUICultureName;
			}
			set
			{
				// Passes through to ProcessingManager.CurrentUICultureName and notifies only when
				// the name differs.
				if (value != ProcessingManager.CurrentUICultureName)
				{
					ProcessingManager.CurrentUICultureName = value;
					RaisePropertyChanged("Language");
				}
			}
		}

		#region Change Language
		private ICommand changeLanguage;

		public ICommand ChangeLanguage
		{
			get
			{
				if (changeLanguage == null)
				{
					// The command parameter is the culture name. The list is closed before the
					// language is switched.
					changeLanguage = new RelayCommand<string>((language) =>
					{
						IsOpenLanguageList = false;
						Language = language;
					});
				}
				return changeLanguage;
			}
		}

		#endregion

		#region Choose Frame
		private ICommand chooseFrame;


		public ICommand ChooseFrame
		{
			get
			{
				if (chooseFrame == null)
				{
					chooseFrame = new RelayCommand(() =>
					{
						NavigationManager.Navigate(NavigationManager.ChooseFrameUri);
					});
				}
				return chooseFrame;
			}
		}

		#endregion
		#endregion

		#region Cleanup

        /// <summary>
        /// Removes the handlers added in the constructor, so the shared state objects stop calling
        /// into this view model.
        /// </summary>
        public override void Cleanup()
        {
			if (ProcessingState != null)
			{
				ProcessingState.PicturesToProcessSet -= ProcessingState_PictureStatesChanged;
				ProcessingState.PictureProcessed -= ProcessingState_PictureStatesChanged;
			}

			ConfigurationState.ChosenFrameChanged -= ConfigurationState_ChosenFrameChanged;
        }

		#endregion
	}
}
