using System;
using System.IO;
using System.Linq;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using PhoneStandIn;
using RalteNia.PhotoTouch.Model.State;
using RalteNia.PhotoTouch.View;
using RalteNia.PhotoTouch.View.Processing;
using RalteNia.PhotoTouch.ViewModel.Processing;
using Xunit;

namespace PhotoTouch.Tests
{
    public class ProcessingTests
    {
        /// <summary>
        /// Saved pictures are named after the source with this suffix and today's date.
        /// PictureNameToBrushConverter treats exactly this suffix as touched today.
        /// </summary>
        private static readonly string Suffix = "_TOUCHED_" + DateTime.Now.ToString("yyyyMMdd") + ".jpg";

        private static ConsolePhone StartWithChosen(string library, params string[] names)
        {
            ConsolePhone phone = Phones.Start(library, true);
            Choose(phone, library, names);
            return phone;
        }

        private static void Choose(ConsolePhone phone, string library, params string[] names)
        {
            // Each descriptor takes the file's current last-write time, so the file must exist
            // when it is chosen. The state is changed through the phone's dispatcher.
            phone.Dispatcher.Invoke(() => Phones.App.ProcessingManager.ProcessingState.SetToProcess(
                names.Select(name => new PictureDescriptor(name, File.GetLastWriteTime(Path.Combine(library, name)))).ToList()));
        }

        private static string MainControlName(ConsolePhone phone)
        {
            return ((ProcessingViewModel)phone.Page.DataContext).MainControlName;
        }

        private static int DarkPixels(WriteableBitmap bitmap, int left, int top, int right, int bottom)
        {
            // Counts near-black pixels (tolerance 80) in the half-open rectangle [left, right) x
            // [top, bottom), reading pixels row by row. For example, 18..62 by 18..34 covers 44 *
            // 16 = 704 pixels.
            return Enumerable.Range(top, bottom - top).SelectMany(y => Enumerable.Range(left, right - left).Select(x => bitmap.Pixels[y * bitmap.PixelWidth + x]))
                .Count(pixel => Pictures.Near(0, pixel, 80));
        }

        [Fact]
        public void ProcessingSavesTheChosenPicturesFramedWithTheDescriptionAndTheTrialStamp()
        {
            WriteableBitmap picture = Pictures.Make(300, 200, (x, y) => 0xC0C0C0);
            string library = Pictures.Library(picture, picture);
            ConsolePhone phone = StartWithChosen(library, "pic0.jpg", "pic1.jpg");
            phone.Do("AddFrameDescription=true");
            phone.Do("FrameDescription=Holiday");

            phone.Do("ProcessImages");
            phone.Do("wait");

            Assert.Equal(ProcessingViewModel.ProcessingControlDone, MainControlName(phone));
            // Once processing finishes, the chosen list is emptied.
            Assert.Empty(Phones.App.ProcessingManager.ProcessingState.PictureDescriptors);
            TextToProcessingControlValueConverter controls = (TextToProcessingControlValueConverter)phone.Page.Resources["ProcessingControl"];
            // The progress control counted both chosen pictures.
            Assert.Equal(2, ((ProcessingProgressViewModel)controls.ProcessingProgressControl.DataContext).TotalImagesCount);
            foreach (string name in new[] { "pic0", "pic1" })
            {
                WriteableBitmap saved = Pictures.Load(Path.Combine(library, name + Suffix));
                // The frame grows the 300x200 source to 320x240.
                Assert.Equal(new[] { 320, 240 }, new[] { saved.PixelWidth, saved.PixelHeight });
                Assert.True(Pictures.Near(-1, saved.Pixels[0], 8));
                // The marks are checked by ranges of dark-pixel counts rather than exact counts.
                // The top-left area must hold some text.
                Assert.InRange(DarkPixels(saved, 18, 18, 62, 34), 20, 500);
                // The bottom-left strip must also hold some text.
                Assert.InRange(DarkPixels(saved, 10, 220, 100, 240), 10, 1000);
                // The bottom-right strip of 120x20 must have no dark pixel at all.
                Assert.Equal(0, DarkPixels(saved, 200, 220, 320, 240));
            }

            phone.Do("GoBack");
            Assert.IsType<MainView>(phone.Page);
        }

        [Fact]
        public void BackWhileProcessingResumesOnCancelAndStopsOnOk()
        {
            WriteableBitmap picture = Pictures.Make(300, 200, (x, y) => 0xC0C0C0);
            string library = Pictures.Library(picture, picture);
            ConsolePhone phone = StartWithChosen(library, "pic0.jpg", "pic1.jpg");

            // Back is pressed in the same dispatcher call as the start, so it arrives while
            // processing runs. Cancel answers the prompt and keeps the processing page.
            Phones.Answering("Cancel\n", () => phone.Dispatcher.Invoke(() => { phone.Do("ProcessImages"); phone.Do("back"); }));
            Assert.IsType<ProcessingView>(phone.Page);
            phone.Do("wait");
            Assert.Equal(ProcessingViewModel.ProcessingControlDone, MainControlName(phone));
            // After a cancelled back, processing still saves both pictures.
            Assert.Equal(2, Directory.GetFiles(library, "*" + Suffix).Length);

            phone.Do("GoBack");
            // The first run's output is removed so that the check after OK sees only the second
            // run.
            Array.ForEach(Directory.GetFiles(library, "*" + Suffix), File.Delete);
            // The pictures are chosen again because the finished run emptied the chosen list.
            Choose(phone, library, "pic0.jpg", "pic1.jpg");
            Phones.Answering("OK\n", () => phone.Dispatcher.Invoke(() => { phone.Do("ProcessImages"); phone.Do("back"); }));
            // OK leaves for the main page at once.
            Assert.IsType<MainView>(phone.Page);
            phone.Do("wait");
            // After OK, no picture is saved, not even after waiting.
            Assert.Empty(Directory.GetFiles(library, "*" + Suffix));
        }

        [Theory]
        [InlineData("pic0.jpg", "pic1")]
        [InlineData("pic1.jpg", "pic0")]
        public void APictureNoLongerInTheLibraryIsSkipped(string deleted, string saved)
        {
            WriteableBitmap picture = Pictures.Make(300, 200, (x, y) => 0xC0C0C0);
            string library = Pictures.Library(picture, picture);
            ConsolePhone phone = StartWithChosen(library, "pic0.jpg", "pic1.jpg");
            // The file is deleted after it was chosen, so its descriptor points at a missing file.
            // Both the first and the last position are covered.
            File.Delete(Path.Combine(library, deleted));

            phone.Do("ProcessImages");
            phone.Do("wait");

            // Only the remaining picture is saved, and processing still reaches Done.
            Assert.Equal(new[] { saved + Suffix }, Directory.GetFiles(library, "*" + Suffix).Select(Path.GetFileName));
            Assert.Equal(ProcessingViewModel.ProcessingControlDone, MainControlName(phone));
        }

        [Fact]
        public void APictureThatCannotBeSavedIsSkipped()
        {
            WriteableBitmap picture = Pictures.Make(300, 200, (x, y) => 0xC0C0C0);
            string library = Pictures.Library(picture, picture);
            ConsolePhone phone = StartWithChosen(library, "pic0.jpg", "pic1.jpg");
            // A directory with the output name makes saving pic0 fail. pic1 must still be saved.
            Directory.CreateDirectory(Path.Combine(library, "pic0" + Suffix));

            phone.Do("ProcessImages");
            phone.Do("wait");

            Assert.True(File.Exists(Path.Combine(library, "pic1" + Suffix)));
            Assert.Equal(ProcessingViewModel.ProcessingControlDone, MainControlName(phone));
        }

        [Fact]
        public void PictureNameToBrushConverterMarksTouchedPictures()
        {
            Brush normal = new SolidColorBrush(Colors.Black), touched = new SolidColorBrush(Colors.Yellow), today = new SolidColorBrush(Colors.Red);
            PictureNameToBrushConverter converter = new PictureNameToBrushConverter { NormalBrush = normal, TouchedBrush = touched, TouchedTodayBrush = today };

            Assert.Same(today, converter.Convert("pic" + Suffix, typeof(Brush), null, null));
            // An older date in the suffix counts as touched but not today.
            Assert.Same(touched, converter.Convert("pic_TOUCHED_20120101.jpg", typeof(Brush), null, null));
            // Underscores alone, without the touched suffix, give the normal brush.
            Assert.Same(normal, converter.Convert("holiday_at_the_seaside.jpg", typeof(Brush), null, null));
            Assert.Same(normal, converter.Convert("pic.jpg", typeof(Brush), null, null));
        }

        /// <summary>The picture as processing saves it with every enhancement off but the given settings.</summary>
        private static WriteableBitmap Processed(WriteableBitmap picture, params string[] settings)
        {
            // The default enhancements are switched off first and the given settings are applied
            // after them. This order lets a test switch one back on.
            string library = Pictures.Library(picture);
            ConsolePhone phone = StartWithChosen(library, "pic0.jpg");
            foreach (string setting in new[] { "Denoise=false", "IncreaseContrast=false", "IncreaseSaturation=false" }.Concat(settings))
            {
                phone.Do(setting);
            }

            phone.Do("ProcessImages");
            phone.Do("wait");
            return Pictures.Load(Path.Combine(library, "pic0" + Suffix));
        }

        private static int At(WriteableBitmap bitmap, int x, int y, int shift)
        {
            // Shift picks a channel as in the 0xRRGGBB colours given to Pictures.Make: 16 red, 8
            // green, 0 blue.
            return Pictures.Channel(bitmap.Pixels[y * bitmap.PixelWidth + x], shift);
        }

        private static double Saturation(WriteableBitmap bitmap)
        {
            int[] rgb = { At(bitmap, 280, 10, 16), At(bitmap, 280, 10, 8), At(bitmap, 280, 10, 0) };
            // This is (max - min) / max of one pixel. For 0x966464 that is (150 - 100) / 150 =
            // 0.33.
            return (rgb.Max() - rgb.Min()) / (double)rgb.Max();
        }

        [Fact]
        public void TheSettingsChangeThePixelsAsTheySay()
        {
            // A single white column at x = 200 on black. Without denoising it stays sharp. With
            // denoising it dims and spreads into x = 201, but not as far as x = 202.
            WriteableBitmap line = Pictures.Make(300, 200, (x, y) => x == 200 ? 0xFFFFFF : 0);
            WriteableBitmap plain = Processed(line);
            Assert.Equal(new[] { 300, 200 }, new[] { plain.PixelWidth, plain.PixelHeight });
            Assert.True(At(plain, 200, 100, 8) > 220 && At(plain, 202, 100, 8) < 30);
            WriteableBitmap denoised = Processed(line, "Denoise=true");
            Assert.True(At(denoised, 200, 100, 8) < 180 && At(denoised, 202, 100, 8) < 30 && At(denoised, 201, 100, 8) > 40);

            WriteableBitmap reddish = Pictures.Make(300, 200, (x, y) => 0x966464);
            // Precision 1 compares after rounding to one decimal, so 0.33 accepts values of about
            // 0.25 to 0.35.
            Assert.Equal(0.33, Saturation(Processed(reddish)), 1);
            Assert.Equal(0.4, Saturation(Processed(reddish, "IncreaseSaturation=true")), 1);
            Assert.Equal(0.6, Saturation(Processed(reddish, "IncreaseSaturationExtreme=true")), 1);

            // The left half is grey 100 and the right half is grey 140. Stretching scales by 255 /
            // 140, so 100 becomes about 182.
            WriteableBitmap dull = Pictures.Make(300, 200, (x, y) => x < 150 ? 0x646464 : 0x8C8C8C);
            WriteableBitmap stretched = Processed(dull, "IncreaseContrast=true");
            Assert.True(At(stretched, 280, 10, 0) > 245 && Math.Abs(At(stretched, 10, 190, 0) - 182) < 8);
            WriteableBitmap equalized = Processed(dull, "IncreaseContrastExtreme=true");
            // Each grey level covers half of the pixels, so equalizing maps 100 to about half of
            // 255.
            Assert.True(At(equalized, 280, 10, 0) > 245 && Math.Abs(At(equalized, 10, 190, 0) - 128) < 12);

            // The colour is 100,100,150. Contrast alone scales every channel by 255 / 150, so red
            // reaches only 170. White balance stretches each channel on its own, so red also
            // reaches near white.
            WriteableBitmap bluish = Pictures.Make(300, 200, (x, y) => 0x646496);
            WriteableBitmap valueOnly = Processed(bluish, "IncreaseContrast=true");
            WriteableBitmap balanced = Processed(bluish, "AdjustWhiteBalance=true");
            Assert.True(At(valueOnly, 280, 10, 16) < 200 && At(valueOnly, 280, 10, 0) > 245);
            Assert.True(At(balanced, 280, 10, 16) > 245 && At(balanced, 280, 10, 0) > 245);
        }
    }
}
