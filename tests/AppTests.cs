/*
 * Drives the app end to end through a ConsolePhone. Each test starts the app on a temporary media
 * library folder, sends commands by name with Do, and then checks the current page's view model,
 * the App's processing manager or the localized strings. Start always begins from a fresh install
 * on one 30×20 grey picture, so isolated storage left by an earlier test does not carry over.
 * Deactivate/activate, and Close followed by Phones.Start without a fresh install, check which
 * state survives tombstoning and a restart. Phones.Start sets a process-wide environment variable
 * and one test swaps Console.Out, so these tests depend on the assembly turning off parallel runs.
 */
using System;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Media.Imaging;
using PhoneStandIn;
using RalteNia.PhotoTouch.Text;
using RalteNia.PhotoTouch.View;
using RalteNia.PhotoTouch.ViewModel;
using RalteNia.PhotoTouch.ViewModel.Processing;
using Xunit;

namespace PhotoTouch.Tests
{
    public class AppTests
    {
        private static ConsolePhone Start()
        {
            // Passing true removes the isolated store first, so every test that uses this helper
            // starts with the default settings.
            return Phones.Start(Pictures.Library(Pictures.Make(30, 20, (x, y) => 0x808080)), true);
        }

        private static string UiText(ConsolePhone phone)
        {
            string text = null;
            // Reads the text through the phone's Dispatcher so the lookup runs on the dispatcher
            // thread, and hands the value back through the captured local.
            phone.Dispatcher.Invoke(() => text = LocalizableStrings.MainViewNoiseButtonText);
            return text;
        }

        [Fact]
        public void LaunchShowsMainViewWithTheDefaultsAndTheBuyOption()
        {
            ConsolePhone phone = Start();

            // Assert.IsType returns the cast value, so this line checks that the first page is a
            // MainView and that it is bound to a MainViewModel.
            MainViewModel main = Assert.IsType<MainViewModel>(Assert.IsType<MainView>(phone.Page).DataContext);
            // A fresh install has denoise, contrast and saturation on and every other option off.
            // The frame is 0, and no pictures are chosen, so CanProcessImages is false.
            Assert.True(main.Denoise && main.IncreaseContrast && main.IncreaseSaturation && main.ShowBuyOption);
            Assert.False(main.IncreaseContrastExtreme || main.AdjustWhiteBalance || main.IncreaseSaturationExtreme || main.AddFrame || main.CanProcessImages);
            Assert.Equal(0, main.ChosenFrame);

            // ShowMarketplaceDetails writes to the console, so Console.Out is redirected to a
            // StringWriter around the command and restored before the assertion.
            TextWriter console = Console.Out;
            StringWriter output = new StringWriter();
            Console.SetOut(output);
            phone.Do("ShowMarketplaceDetails");
            Console.SetOut(console);
            Assert.Contains("store", output.ToString());
        }

        [Fact]
        public void MainViewModelKeepsTheSettingsRules()
        {
            MainViewModel main = (MainViewModel)Start().Page.DataContext;

            // The extreme and normal variants of contrast exclude each other, and so do those of
            // saturation: setting one clears the other.
            main.IncreaseContrastExtreme = true;
            Assert.False(main.IncreaseContrast);
            main.IncreaseSaturationExtreme = true;
            Assert.False(main.IncreaseSaturation);
            main.IncreaseSaturation = true;
            Assert.False(main.IncreaseSaturationExtreme);

            main.IncreaseContrastExtreme = false;
            // With extreme contrast off, turning white balance on leaves normal contrast on. White
            // balance survives a switch to extreme contrast but is cleared when extreme contrast
            // is turned off again.
            main.AdjustWhiteBalance = true;
            Assert.True(main.IncreaseContrast);
            main.IncreaseContrastExtreme = true;
            Assert.True(main.AdjustWhiteBalance && !main.IncreaseContrast);
            main.IncreaseContrastExtreme = false;
            Assert.False(main.AdjustWhiteBalance);

            // Turning the frame description on turns framing on, and turning framing off clears
            // the description.
            main.AddFrameDescription = true;
            Assert.True(main.AddFrame);
            main.AddFrame = false;
            Assert.False(main.AddFrameDescription);
        }

        [Fact]
        public void ChangeLanguageClosesTheListAndSwitchesTheStrings()
        {
            ConsolePhone phone = Start();
            MainViewModel main = (MainViewModel)phone.Page.DataContext;
            LocalizableStringsProvider provider = (LocalizableStringsProvider)Application.Current.Resources["LocalizableStringsProvider"];
            int updates = 0;
            // Counts PropertyChanged events on the strings provider resource to show how many
            // refreshes each language change causes.
            provider.PropertyChanged += (sender, e) => updates++;

            phone.Do("ChooseLanguage");
            Assert.True(main.IsOpenLanguageList);
            phone.Do("ChangeLanguage de-DE");
            Assert.False(main.IsOpenLanguageList);
            Assert.Equal("Rauschen", UiText(phone));
            // One language change raises exactly one PropertyChanged on the provider.
            Assert.Equal(1, updates);

            // Each culture name switches the same key to its own translation, and en-US brings
            // back the English text.
            phone.Do("ChangeLanguage pl-PL");
            Assert.Equal("Szum", UiText(phone));
            phone.Do("ChangeLanguage ru-RU");
            Assert.Equal("Шум", UiText(phone));
            phone.Do("ChangeLanguage en-US");
            Assert.Equal("Noise", UiText(phone));
        }

        [Fact]
        public void ChoosingAFrameReturnsToMainViewWithIt()
        {
            ConsolePhone phone = Start();

            phone.Do("ChooseFrame");
            ChooseFrameViewModel choose = (ChooseFrameViewModel)Assert.IsType<ChooseFrameView>(phone.Page).DataContext;
            // The frame list holds the indices 0 to 10. Each index must convert to a sample bitmap
            // with a non-zero width.
            Assert.Equal(Enumerable.Range(0, 11), choose.Frames.Cast<int>());
            Assert.All(choose.Frames.Cast<int>(), frame => Assert.True(((BitmapSource)new FrameIndexToSampleConverter().Convert(frame, null, null, null)).PixelWidth > 0));
            // Setting SelectedFrame leaves the choose page and stores the frame in both the main
            // view model and the shared ConfigurationState.
            phone.Do("SelectedFrame=3");

            Assert.Equal(3, ((MainViewModel)Assert.IsType<MainView>(phone.Page).DataContext).ChosenFrame);
            Assert.Equal(3, Phones.App.ProcessingManager.ConfigurationState.ChosenFrame);
        }

        [Fact]
        public void ScreenLockHidesTheProcessingContent()
        {
            ConsolePhone phone = Start();
            phone.Do("ProcessImages");
            ProcessingViewModel processing = (ProcessingViewModel)phone.Page.DataContext;

            // The lock and unlock commands flip ShowContent on the processing page, so the content
            // is hidden while the screen is locked.
            phone.Do("lock");
            Assert.False(processing.ShowContent);
            phone.Do("unlock");
            Assert.True(processing.ShowContent);
        }

        [Fact]
        public void StateComesBackAfterTombstoningAndAfterClosing()
        {
            string library = Pictures.Library(Pictures.Make(30, 20, (x, y) => 0x808080));
            ConsolePhone phone = Phones.Start(library, true);
            // Picks the first picture of the first thumbnail row and confirms it, then changes a
            // setting and the language. All of these must outlive tombstoning.
            phone.Do("ChooseImages");
            phone.Do("wait");
            phone.Do("Thumbnails[0].Data.PT1.Selected=true");
            phone.Do("ConfirmPictures");
            phone.Do("Denoise=false");
            phone.Do("ChangeLanguage de-DE");
            // Kept to show that activate builds a new App instance instead of reusing the old one.
            object app = Phones.App;

            phone.Do("deactivate");
            phone.Do("activate");
            MainViewModel main = (MainViewModel)phone.Page.DataContext;
            Assert.NotSame(app, Phones.App);
            Assert.False(main.Denoise);
            Assert.True(main.CanProcessImages);
            Assert.Equal("pic0.jpg", Phones.App.ProcessingManager.ProcessingState.PictureDescriptors.Single().Name);
            Assert.Equal("Rauschen", UiText(phone));

            // After Close, a restart without a fresh install must read back the saved setting and
            // language.
            phone.Close();
            ConsolePhone next = Phones.Start(library, false);
            Assert.False(((MainViewModel)next.Page.DataContext).Denoise);
            Assert.Equal("Rauschen", UiText(next));
        }

        [Fact]
        public void ProcessingTombstonedGoesOnWhenActivatedAndGoesBackToMainView()
        {
            string library = Pictures.Library(Pictures.Make(30, 20, (x, y) => 0x808080), Pictures.Make(30, 20, (x, y) => 0x404040));
            ConsolePhone phone = Phones.Start(library, true);
            phone.Do("ChooseImages");
            phone.Do("wait");
            phone.Do("Thumbnails[0].Data.PT1.Selected=true");
            phone.Do("Thumbnails[0].Data.PT2.Selected=true");
            phone.Do("ConfirmPictures");
            // Processing starts on two pictures, and the app is tombstoned during the run. After
            // activate and wait, the processing page must show the done control.
            phone.Do("ProcessImages");

            phone.Do("deactivate");
            phone.Do("activate");
            phone.Do("wait");
            Assert.Equal(ProcessingViewModel.ProcessingControlDone, ((ProcessingViewModel)phone.Page.DataContext).MainControlName);
            // Each processed picture is written to the library under a name matching
            // pic?_TOUCHED_*.jpg, so two selected pictures give two files.
            Assert.Equal(2, Directory.GetFiles(library, "pic?_TOUCHED_*.jpg").Length);

            // GoBack from a finished run returns to the main page.
            phone.Do("GoBack");
            Assert.IsType<MainView>(phone.Page);
        }
    }
}
