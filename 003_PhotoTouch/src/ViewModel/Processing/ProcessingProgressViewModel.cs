/*
 * Reports which picture of the current batch is being processed. Initialize takes the queue size
 * as the total and starts at the first picture. Each PictureProcessed event from ProcessingState
 * then recomputes the position from the entries still queued.
 */
using System;
using RalteNia.PhotoTouch.Model.State;

using GalaSoft.MvvmLight;

namespace RalteNia.PhotoTouch.ViewModel.Processing
{
	public class ProcessingProgressViewModel : ViewModelBase
	{
		#region Constructors

		public ProcessingProgressViewModel(ProcessingState processingState)
		{
			ProcessingState = processingState;

			ProcessingState.PictureProcessed += ProcessingState_ImageProcessed;
		}

		public void Initialize()
		{
			// Must run before processing begins, while the queue still holds the whole batch.
			TotalImagesCount = ProcessingState.PictureDescriptors.Count;
			ImageUnderProcessingIndex = 1;
		}
		#endregion

		#region Properties

		private ProcessingState ProcessingState
		{
			get;
			set;
		}

		private int totalImagesCount;

		public int TotalImagesCount
		{
			get
			{
				return totalImagesCount;
			}
			set
			{
				if (totalImagesCount != value)
				{
					totalImagesCount = value;
					RaisePropertyChanged("TotalImagesCount");
				}
			}
		}

		private int imageUnderProcessingIndex;

		public int ImageUnderProcessingIndex
		{
			get
			{
				return imageUnderProcessingIndex;
			}
			set
			{
				if (imageUnderProcessingIndex != value)
				{
					imageUnderProcessingIndex = value;
					RaisePropertyChanged("ImageUnderProcessingIndex");
				}
			}
		}

		#endregion

		#region Events processing

		private void ProcessingState_ImageProcessed(object sender, EventArgs e)
		{
			// Gives the position of the next picture: the processed count plus one. For example,
			// with 5 pictures, after the first removal 4 remain and the index becomes 5 - 4 + 1 =
			// 2.
			ImageUnderProcessingIndex = TotalImagesCount - ProcessingState.PictureDescriptors.Count + 1;
		}
		#endregion

		#region Cleanup

		public override void Cleanup()
		{
			base.Cleanup();
			// Removes the handler from the shared state so processing events stop reaching this
			// instance.
			if (ProcessingState != null)
			{
				ProcessingState.PictureProcessed -= ProcessingState_ImageProcessed;
			}
		}
		#endregion
	}
}
