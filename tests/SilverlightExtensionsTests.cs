/*
 * Tests the Silverlight extension helpers without starting the app: gesture triggers fed events by
 * Device.Raise on an element's GestureListener, the drag-and-drop behavior, clip-to-bounds, two
 * value converters, the virtualized data source, and SilverlightSerializer round trips. Recorder
 * is a TriggerAction that keeps every parameter it is invoked with. This lets a test see exactly
 * which event args reached a trigger's actions and how often.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Interactivity;
using System.Windows.Media;
using Microsoft.Phone.Controls;
using PhoneStandIn;
using RalteNia.PhotoTouch.Model.State;
using RalteNia.SilverlightExtensions.ClipToBounds;
using RalteNia.SilverlightExtensions.Converter;
using RalteNia.SilverlightExtensions.DataSource;
using RalteNia.SilverlightExtensions.GestureBehaviour;
using RalteNia.SilverlightExtensions.Serialization;
using Xunit;

namespace PhotoTouch.Tests
{
    public class SilverlightExtensionsTests
    {
        private class Recorder : TriggerAction
        {
            public List<object> Parameters = new List<object>();

            protected override void Invoke(object parameter)
            {
                Parameters.Add(parameter);
            }
        }

        /// <summary>
        /// Each row pairs a trigger type with the listener event it should answer and the event
        /// args type that event carries.
        /// </summary>
        [Theory]
        [InlineData(typeof(TapTrigger), "Tap", typeof(GestureEventArgs))]
        [InlineData(typeof(DoubleTapTrigger), "DoubleTap", typeof(GestureEventArgs))]
        [InlineData(typeof(HoldTrigger), "Hold", typeof(GestureEventArgs))]
        [InlineData(typeof(FlickTrigger), "Flick", typeof(FlickGestureEventArgs))]
        [InlineData(typeof(DragStartedTrigger), "DragStarted", typeof(DragStartedGestureEventArgs))]
        [InlineData(typeof(DragDelta), "DragDelta", typeof(DragDeltaGestureEventArgs))]
        [InlineData(typeof(DragCompletedTrigger), "DragCompleted", typeof(DragCompletedGestureEventArgs))]
        [InlineData(typeof(PinchStartedTrigger), "PinchStarted", typeof(PinchStartedGestureEventArgs))]
        [InlineData(typeof(PinchCompletedTrigger), "PinchCompleted", typeof(PinchGestureEventArgs))]
        public void GestureTriggerInvokesItsActionsWithTheGestureUntilDetached(Type triggerType, string gesture, Type argsType)
        {
            FrameworkElement element = new FrameworkElement();
            // Triggers are created from their type, so one test body covers them all. Each type
            // must derive from GestureTrigger.
            GestureTrigger trigger = (GestureTrigger)Activator.CreateInstance(triggerType);
            Recorder recorder = new Recorder();
            trigger.Actions.Add(recorder);
            Interaction.GetTriggers(element).Add(trigger);
            GestureListener listener = GestureService.GetGestureListener(element);
            EventArgs args = (EventArgs)Activator.CreateInstance(argsType);

            // A different gesture is raised first, Hold when testing Tap and Tap otherwise, and it
            // must not invoke the actions.
            Device.Raise(listener, gesture == "Tap" ? "Hold" : "Tap", (EventArgs)Activator.CreateInstance(typeof(GestureEventArgs)));
            Device.Raise(listener, gesture, args);
            // Once the trigger is removed from the element, raising the gesture again must reach
            // nothing, so exactly one args object is recorded.
            Interaction.GetTriggers(element).Remove(trigger);
            Device.Raise(listener, gesture, args);

            // Checks both the count and that the event args themselves are passed on as the
            // action's parameter.
            Assert.Equal(new object[] { args }, recorder.Parameters);
        }

        [Fact]
        public void DragAndDropBehaviorKeepsTheElementsTriggersWorking()
        {
            FrameworkElement element = new FrameworkElement();
            TapTrigger trigger = new TapTrigger();
            Recorder recorder = new Recorder();
            trigger.Actions.Add(recorder);
            Interaction.GetTriggers(element).Add(trigger);
            DragAndDropBehavior behavior = new DragAndDropBehavior();

            // Attaching and then detaching the behavior must leave the element's own Tap trigger
            // working and its trigger collection exactly as before.
            behavior.Attach(element);
            Device.Raise(GestureService.GetGestureListener(element), "Tap", new GestureEventArgs());
            behavior.Detach();

            Assert.Single(recorder.Parameters);
            Assert.Equal(new TriggerBase[] { trigger }, Interaction.GetTriggers(element));
            // The behavior still reports Enabled after being detached.
            Assert.True(behavior.Enabled);
        }

        [Fact]
        public void ClipToBoundsClipsToTheActualSizeAndFollowsIt()
        {
            FrameworkElement element = new FrameworkElement { Width = 40, Height = 30 };

            // The clip follows the element's set size, first 40×30 and then 70×30 once Width
            // changes, without another SetClip call.
            ClipToBounds.SetClip(element, true);
            Rect clip = ((RectangleGeometry)element.Clip).Rect;
            Assert.Equal(new Rect(0, 0, 40, 30), clip);

            element.Width = 70;
            Assert.Equal(new Rect(0, 0, 70, 30), ((RectangleGeometry)element.Clip).Rect);

            // Turning the property off removes the clip entirely.
            ClipToBounds.SetClip(element, false);
            Assert.Null(element.Clip);
        }

        [Fact]
        public void ConvertersNegateAndShowOnlyTheParameter()
        {
            // The negation converter returns the opposite boolean, boxed.
            Assert.Equal(false, new BoolToNegationConverter().Convert(true, typeof(bool), null, null));
            Assert.Equal(true, new BoolToNegationConverter().Convert(false, typeof(bool), null, null));

            // The visibility converter shows the element only when the value equals the converter
            // parameter, so Done matches Done and Progress does not.
            StringToVisibilityConverter visibility = new StringToVisibilityConverter();
            Assert.Equal(Visibility.Visible, visibility.Convert("Done", typeof(Visibility), "Done", null));
            Assert.Equal(Visibility.Collapsed, visibility.Convert("Progress", typeof(Visibility), "Done", null));
        }

        [Fact]
        public void VirtualizedDataSourceListsItsItemsByIndex()
        {
            VirtualizedDataSource<string> source = new VirtualizedDataSource<string>(new[] { "a", "b", "c" });

            // The indexer wraps each item in a DataItem that carries its position along with the
            // data.
            DataItem<string> item = (DataItem<string>)source[1];
            Assert.Equal(3, source.Count);
            Assert.Equal(1, item.Index);
            Assert.Equal("b", item.Data);
            // IndexOf finds an item returned by the indexer and gives −1 for null.
            Assert.Equal(2, source.IndexOf(source[2]));
            Assert.Equal(-1, source.IndexOf(null));
        }

        /// <summary>
        /// Album holds an array and an ObservableCollection, so the serializer is checked on both
        /// collection kinds.
        /// </summary>
        private class Album
        {
            public string[] Names { get; set; }

            public ObservableCollection<int> Sizes { get; set; }
        }

        [Fact]
        public void SilverlightSerializerRoundTripsTheStates()
        {
            ProcessingState processing = new ProcessingState { ProcessingStarted = true };
            // The first time carries sub-millisecond ticks and Local kind, and the second is
            // DateTime.MinValue. Equal descriptors after the round trip show that both are kept
            // exactly.
            processing.SetToProcess(new[] { new PictureDescriptor("a.jpg", new DateTime(2012, 5, 6, 7, 8, 9, 123, DateTimeKind.Local).AddTicks(4567)), new PictureDescriptor("b.jpg", DateTime.MinValue) });
            ConfigurationState configuration = new ConfigurationState { Denoise = false, AddFrame = true, ChosenFrame = 7 };

            ProcessingState processingBack = SilverlightSerializer.Deserialize<ProcessingState>(SilverlightSerializer.Serialize(processing));
            // The configuration goes through the Serialize overload that takes true as a second
            // argument, and its values must still read back.
            ConfigurationState configurationBack = SilverlightSerializer.Deserialize<ConfigurationState>(SilverlightSerializer.Serialize(configuration, true));

            Assert.Equal(processing.PictureDescriptors, processingBack.PictureDescriptors);
            Assert.True(processingBack.ProcessingStarted);
            // Values that were never set come back as the class defaults: ProcessingPaused false,
            // IncreaseContrast true and FrameDescription null.
            Assert.False(processingBack.ProcessingPaused);
            Assert.False(configurationBack.Denoise);
            Assert.True(configurationBack.AddFrame);
            Assert.Equal(7, configurationBack.ChosenFrame);
            Assert.True(configurationBack.IncreaseContrast);
            Assert.Null(configurationBack.FrameDescription);

            Album album = SilverlightSerializer.Deserialize<Album>(SilverlightSerializer.Serialize(new Album { Names = new[] { "a", "b" }, Sizes = new ObservableCollection<int> { 3 } }));
            Assert.Equal(new[] { "a", "b" }, album.Names);
            Assert.Equal(new[] { 3 }, album.Sizes);
        }
    }
}
