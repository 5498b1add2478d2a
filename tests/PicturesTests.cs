/*
 * Tests the picture model over a real library folder. PictureFileManager lists, loads and saves
 * the pictures found through MEDIA_LIBRARY. The choose-images page groups the pictures three to a
 * thumbnail row and hands the selected ones to the shared ProcessingState, keeping library order.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Media.Imaging;
using PhoneStandIn;
using RalteNia.PhotoTouch.Model;
using RalteNia.PhotoTouch.Model.State;
using RalteNia.PhotoTouch.View;
using RalteNia.PhotoTouch.ViewModel;
using RalteNia.SilverlightExtensions.DataSource;
using Xunit;

namespace PhotoTouch.Tests
{
    public class PicturesTests
    {
        [Fact]
        public void PictureFileManagerListsLoadsAndSavesTheLibrarysPictures()
        {
            string library = Pictures.Library(Pictures.Make(30, 20, (x, y) => 0x2040A0), Pictures.Make(30, 20, (x, y) => 0xC08020));
            // The variable is set before the manager is created so that the manager lists this
            // test's folder.
            Environment.SetEnvironmentVariable("MEDIA_LIBRARY", library);
            PictureFileManager manager = new PictureFileManager();

            IList<PictureWithThumbnail> pictures = manager.PictureWithThumbnailList;
            WriteableBitmap loaded = manager.LoadPicture(pictures[1].Picture);
            manager.SavePicture(Pictures.Make(30, 20, (x, y) => 0x10E010), "saved.jpg");
            // A descriptor pairs a file name with its last write time, so the saved file is loaded
            // back through a descriptor built from the file on disk.
            WriteableBitmap saved = manager.LoadPicture(new PictureDescriptor("saved.jpg", File.GetLastWriteTime(Path.Combine(library, "saved.jpg"))));

            Assert.Equal(new[] { "pic0.jpg", "pic1.jpg" }, pictures.Select(picture => picture.Picture.Name));
            Assert.Equal(30, loaded.PixelWidth);
            // JPEG is lossy, so colours are compared within 4 per channel. Pixel 599 is the last
            // one of the 30×20 picture.
            Assert.True(Pictures.Near(0xC08020, loaded.Pixels[0], 4));
            Assert.True(Pictures.Near(0x10E010, saved.Pixels[599], 4));
        }

        [Fact]
        public void ChooseImagesListsThePicturesInRowsOfThreeAndConfirmsTheSelected()
        {
            WriteableBitmap picture = Pictures.Make(30, 20, (x, y) => 0x808080);
            ConsolePhone phone = Phones.Start(Pictures.Library(picture, picture, picture, picture), true);

            phone.Do("ChooseImages");
            phone.Do("wait");
            ChooseImagesViewModel choose = (ChooseImagesViewModel)Assert.IsType<ChooseImagesView>(phone.Page).DataContext;
            // Each thumbnail entry wraps a ThreePictureThumbnail in a DataItem. Four pictures fill
            // one row of three and the first slot of a second row.
            ThreePictureThumbnail[] rows = Enumerable.Range(0, choose.Thumbnails.Count).Select(i => ((DataItem<ThreePictureThumbnail>)choose.Thumbnails[i]).Data).ToArray();
            Assert.True(rows[0].PT3Exists && rows[1].PT1Exists && !rows[1].PT2Exists);
            Assert.Equal(2, rows.Length);
            Assert.False(choose.HasSelectedPictures);
            // Slot 2 of row 0 and slot 1 of row 1 are the second and fourth pictures, pic1 and
            // pic3.
            phone.Do("Thumbnails[0].Data.PT2.Selected=true");
            phone.Do("Thumbnails[1].Data.PT1.Selected=true");
            Assert.True(choose.HasSelectedPictures);
            phone.Do("ConfirmPictures");
            // Confirming clears the page's selection while still passing the pictures on to the
            // processing state.
            Assert.False(choose.HasSelectedPictures);

            Assert.True(((MainViewModel)Assert.IsType<MainView>(phone.Page).DataContext).CanProcessImages);
            Assert.Equal(new[] { "pic1.jpg", "pic3.jpg" }, Phones.App.ProcessingManager.ProcessingState.PictureDescriptors.Select(p => p.Name));

            phone.Do("ChooseImages");
            phone.Do("wait");
            // Opening the page again shows the confirmed pictures as selected. Going back then
            // drops the thumbnail list.
            Assert.True(choose.HasSelectedPictures);
            phone.Do("back");
            Assert.IsType<MainView>(phone.Page);
            Assert.Null(choose.Thumbnails);
        }
    }
}
