/*
 * Supplies view models to XAML bindings, building each one on first access from the services held
 * by the running App and keeping it for later use. Every get also calls Initialize, so a view that
 * binds again gets values refreshed from the shared state. All view models receive the same state
 * objects from ProcessingManager, which is how a change made on one page reaches the others.
 * Dispose disposes whichever view models were created.
 */
using System;
using System.Windows;

using RalteNia.PhotoTouch.ViewModel.Processing;

using GalaSoft.MvvmLight;

namespace RalteNia.PhotoTouch.ViewModel
{

	/// <summary>
	/// This class contains static references to all the view models in the
	/// application and provides an entry point for the bindings.
	/// </summary>
	public class ViewModelLocator : IDisposable
	{
		#region Constructors

		public ViewModelLocator()
		{
			// App stays null when Application.Current is not of type App.
			App = Application.Current as App;
		}
		#endregion

		#region Properties

		private App App
		{
			get;
			set;
		}
		#endregion

		#region View models

		private MainViewModel mainViewModel;

		/// <summary>
		/// Gets the main view model.
		/// </summary>
		public ViewModelBase MainViewModel
		{
			get
			{
				if (mainViewModel == null)
				{
					// Configuration and processing state come from ProcessingManager, so this view
					// model shares them with ProcessingManager and with the other view models.
					mainViewModel = new MainViewModel(App.ProcessingManager.ConfigurationState, App.ProcessingManager.ProcessingState,
						App.ProcessingManager, App.NavigationManager, App.TrialManager);
				}

				// Initialize runs on every access, not only after creation.
				mainViewModel.Initialize();
				return mainViewModel;
			}
		}

		private ChooseImagesViewModel chooseImagesViewModel;

		public ViewModelBase ChooseImagesViewModel
		{
			get
			{
				if (chooseImagesViewModel == null)
				{
					chooseImagesViewModel = new ChooseImagesViewModel(App.PictureFileManager,
						App.ProcessingManager.ProcessingState, App.NavigationManager);
				}

				chooseImagesViewModel.Initialize();
				return chooseImagesViewModel;
			}
		}

		private ChooseFrameViewModel chooseFrameViewModel;

		public ViewModelBase ChooseFrameViewModel
		{
			get
			{
				if (chooseFrameViewModel == null)
				{
					chooseFrameViewModel = new ChooseFrameViewModel(App.ProcessingManager.ConfigurationState,
						App.NavigationManager);
				}

				chooseFrameViewModel.Initialize();
				return chooseFrameViewModel;
			}
		}

		private ProcessingViewModel processingViewModel;

		public ViewModelBase ProcessingViewModel
		{
			get
			{
				if (processingViewModel == null)
				{
					processingViewModel = new ProcessingViewModel(App.ProcessingManager, App.ProcessingManager.ProcessingState,
						 App.NavigationManager);
				}

				processingViewModel.Initialize();
				return processingViewModel;
			}
		}


		private ProcessingProgressViewModel processingProgressViewModel;

		public ViewModelBase ProcessingProgressViewModel
		{
			get
			{
				if (processingProgressViewModel == null)
				{
					processingProgressViewModel = new ProcessingProgressViewModel(App.ProcessingManager.ProcessingState);
				}

				processingProgressViewModel.Initialize();
				return processingProgressViewModel;
			}
		}

		private ProcessingDoneViewModel processingDoneViewModel;

		public ViewModelBase ProcessingDoneViewModel
		{
			get
			{
				if (processingDoneViewModel == null)
				{
					processingDoneViewModel = new ProcessingDoneViewModel(App.NavigationManager);
				}

				processingDoneViewModel.Initialize();
				return processingDoneViewModel;
			}
		}
		#endregion

		#region IDisposable Members

		public void Dispose()
		{
			// Follows the standard dispose pattern: the view models are released only on the
			// explicit Dispose path, and finalization is then suppressed.
			Dispose(true);
			GC.SuppressFinalize(this);
		}

		protected virtual void Dispose(bool disposing)
		{
			if (disposing)
			{
				// Only view models that were requested exist; fields never accessed are still null
				// and are skipped.
				if (mainViewModel != null)
				{
					mainViewModel.Dispose();
				}
				if (chooseImagesViewModel != null)
				{
					chooseImagesViewModel.Dispose();
				}
				if (chooseFrameViewModel != null)
				{
					chooseFrameViewModel.Dispose();
				}
				if (processingViewModel != null)
				{
					processingViewModel.Dispose();
				}
				if (processingProgressViewModel != null)
				{
					processingProgressViewModel.Dispose();
				}
				if (processingDoneViewModel != null)
				{
					processingDoneViewModel.Dispose();
				}
			}
		}
		#endregion
	}
}
