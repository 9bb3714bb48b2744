/*
 * Fetches picture-board entries, sorts them newest first and lays them out as a four-column grid
 * of square thumbnails. Each thumbnail has a transparent button on top that opens the full-size
 * picture in a modal page. The upload button picks a photo from the gallery, sends it through the
 * data-access class and then reloads the grid. The grid cursor fields and the cell width are
 * shared by every load and reset at its start. Each load or upload shows the refresh indicator and
 * disables the upload button, and every exit path restores both.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using caldevik.BusinessLogic;
using caldevik.DataAccess;
using FFImageLoading.Forms;
using Newtonsoft.Json.Linq;
using Plugin.Media;
using Plugin.Media.Abstractions;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace caldevik.Presentation
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class PictureBoardPage : ContentPage
    {
        /// <summary>
        /// Rebuilt on every load; the layout loop indexes it with imageCount.
        /// </summary>
        private List<PictureBoardModel> PictureBoardList;
        PictureBoardDataAccess pictureBoardDA = new PictureBoardDataAccess();

        /// <summary>
        /// Grid cursor: colCount runs 0 to 3, and a fifth image wraps to column 0 of a new row.
        /// </summary>
        int rowCount;
        int colCount;
        int imageCount;
        double imgWidth;

        public PictureBoardPage()
        {
            InitializeComponent();

            if (Device.RuntimePlatform == Device.Android)
            {
                btnUploadImage.Margin = new Thickness(-10, -10, -10, -10);
            }

            btnBack.Clicked += BtnBack_ClickedAsync;
            btnUploadImage.Clicked += BtnUploadImage_ClickedAsync;

            listViewLoading.IsEnabled = false;
            // A constructor can't await, so the load runs unawaited; LoadImagesAsync catches its
            // own exceptions, so nothing escapes from the discarded task.
            _ = LoadImagesAsync();
        }

        private async Task LoadImagesAsync()
        {
            try
            {
                // Clears old cells so a reload after an upload doesn't stack new cells on old
                // ones.
                gridImages.Children.Clear();
                listViewLoading.IsVisible = true;
                listViewLoading.IsRefreshing = true;
                btnUploadImage.IsEnabled = false;

                var response = await pictureBoardDA.GetAllPictureBoardDetailsAsync();
                var json = JObject.Parse(response.Content);
                // The response must be a JSON object with a "data" collection; without it, or on a
                // parse error, the empty catch ends the load with the grid left empty.
                var pictureBoardTokenList = json.SelectToken("data").Children().ToList();

                PictureBoardList = new List<PictureBoardModel>();

                foreach (var item in pictureBoardTokenList)
                {
                    PictureBoardList.Add(new PictureBoardModel(item));
                }

                // Newest first, so the latest picture lands in row 0, column 0.
                PictureBoardList = PictureBoardList.OrderByDescending(pic => pic.CreatedDate).ToList();

                rowCount = 0;
                colCount = 0;
                imageCount = 0;
                // Grid.Width is -1 until the first layout pass, and the constructor starts this
                // load, so the first load then takes the width of the app's window. With a
                // laid-out grid 400 wide, each cell is 100.
                imgWidth = (gridImages.Width > 0 ? gridImages.Width : Application.Current.MainPage.Width) / 4;

                // Trace for 6 entries: images 0 to 3 fill row 0; at image 4 colCount is 4, so it
                // resets to 0, a row is added and rowCount becomes 1; images 4 and 5 land in row
                // 1, columns 0 and 1.
                while (imageCount < PictureBoardList.Count)
                {
                    if (colCount > 3)
                    {
                        colCount = 0;

                        var rowMain = new RowDefinition
                        {
                            Height = new GridLength(imgWidth, GridUnitType.Auto)
                        };
                        gridImages.RowDefinitions.Add(rowMain);
                        rowCount++;
                    }

                    // Square cell of imgWidth on each side; AspectFill crops rather than
                    // letterboxes, and the gray shows until the image arrives.
                    var image = new CachedImage
                    {
                        WidthRequest = imgWidth,
                        HeightRequest = imgWidth,
                        Aspect = Aspect.AspectFill,
                        Margin = 5,
                        BackgroundColor = Color.Gray,
                        HorizontalOptions = LayoutOptions.StartAndExpand,
                        VerticalOptions = LayoutOptions.Start,
                    };

                    gridImages.Children.Add(image, colCount, rowCount);

                    string imageURL = "";

                    // Prefers the thumbnail and falls back to the full file. An empty or malformed
                    // URL makes new Uri throw, which stops the loop and leaves only the images
                    // placed so far.
                    if(!string.IsNullOrEmpty(PictureBoardList[imageCount].ThumbFileUrl))
                    {
                        imageURL = PictureBoardList[imageCount].ThumbFileUrl;
                    }
                    else
                    {
                        imageURL = PictureBoardList[imageCount].FileUrl;
                    }
                    image.Source = new UriImageSource
                    {
                        CachingEnabled = true,
                        Uri = new Uri(imageURL)
                    };

                    var btnOpenPicture = new Button
                    {
                        HorizontalOptions = LayoutOptions.StartAndExpand,
                        VerticalOptions = LayoutOptions.Start,
                        WidthRequest = imgWidth,
                        HeightRequest = imgWidth,
                        BackgroundColor = Color.Transparent,
                    };

                    // The URL travels in CommandParameter because every button shares the one
                    // BtnOpenPicture_ClickedAsync handler.
                    btnOpenPicture.CommandParameter = PictureBoardList[imageCount].FileUrl;
                    btnOpenPicture.Clicked += BtnOpenPicture_ClickedAsync;

                    // Added to the same cell after the image, so it sits on top and takes the tap.
                    gridImages.Children.Add(btnOpenPicture, colCount, rowCount);

                    colCount++;
                    imageCount++;
                }

            }
            catch (Exception)
            {
            }
            finally
            {
                listViewLoading.IsRefreshing = false;
                listViewLoading.IsVisible = false;
                btnUploadImage.IsEnabled = true;
            }
        }

        private async void BtnOpenPicture_ClickedAsync(object sender, EventArgs e)
        {
            // Blocks further taps on the page until the modal push has finished.
            this.IsEnabled = false;
            // Opens the full file URL, not the thumbnail shown in the grid.
            var url = (sender as Button).CommandParameter.ToString();
            await Navigation.PushModalAsync(new PictureBoardDetailPage(url), true);
            this.IsEnabled = true;
        }

        async void BtnUploadImage_ClickedAsync(object sender, EventArgs e)
        {
            // There is no finally here, so the cancel and failure branches each restore the
            // indicator and button themselves; on success LoadImagesAsync's finally does it.
            try
            {
                listViewLoading.IsRefreshing = true;
                listViewLoading.IsVisible = true;
                btnUploadImage.IsEnabled = false;

                await CrossMedia.Current.Initialize();

                var galleryOptions = new PickMediaOptions()
                {
                    RotateImage = false
                };

                // Null when the user leaves the picker without choosing a photo.
                var img = await CrossMedia.Current.PickPhotoAsync(galleryOptions);

                if (img != null)
                {
                    // Sends the bare file name plus the local path; for example, a path ending in
                    // "/IMG_01.jpg" gives the name "IMG_01.jpg".
                    await pictureBoardDA.SavePictureBoardDetailAsync(Path.GetFileName(img.Path), img.Path);

                    await DisplayAlert("Picture Uploaded", "It will be visible after admin approval.", "OK");
                    await LoadImagesAsync();
                }
                else
                {
                    listViewLoading.IsRefreshing = false;
                    listViewLoading.IsVisible = false;
                    btnUploadImage.IsEnabled = true;
                }
            }
            catch (Exception)
            {
                listViewLoading.IsRefreshing = false;
                listViewLoading.IsVisible = false;
                btnUploadImage.IsEnabled = true;
            }
        }

        private async void BtnBack_ClickedAsync(object sender, EventArgs e)
        {
            // Disabled while the pop runs, so a second tap can't pop twice.
            btnBack.IsEnabled = false;
            Global.IsOnWelcome = true;
            await Navigation.PopModalAsync(true);
            btnBack.IsEnabled = true;
        }
    }
}
