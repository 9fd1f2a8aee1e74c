/*
 * Crops, rotates and confirms either a child photo or the user's profile photo, selected by the
 * "TypeBrows" extra. In child mode the CropView starts from a temporary bitmap or a CDN URL; in
 * profile mode it starts from GeneralMethods.ProfilePhoto. Rotations, gallery picks and any touch
 * on the crop view set imagechanged. On confirm the cropped result is written to a JPEG in
 * FilesDir only when that flag is set. In profile mode confirm also stores the profile record and
 * starts a background avatar upload. Below API 33, gallery access may first require a
 * ReadExternalStorage request (1019) before the chooser (10072) opens.
 */
using System;
using System.IO;
using System.Threading;
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.Graphics;
using Android.Net;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using AndroidX.AppCompat.App;
using AndroidX.Core.Content;
using FFImageLoading;
using FFImageLoading.Work;
using Lyft.Scissors;
using Newtonsoft.Json;
using DraroVo.classes;
using DraroVo.classes.APIPath;
using DraroVo.Models;
using static DraroVo.classes.APIMethodes;
using Database = DraroVo.Models.Database;
using AlertDialog = AndroidX.AppCompat.App.AlertDialog;

namespace DraroVo
{
    [Activity(Label = "SelectImage", Theme = "@style/MyTheme")]
    public class SelectImageActivity : AppCompatActivity
    {
        GeneralMethods GM = new GeneralMethods();

        private Bitmap bitChid;
        CropView crpView;
        Button btFromGallery;
        /// <summary>
        /// Set by touches, rotations and gallery picks; checked by btConfirmImage_Click before
        /// anything is written.
        /// </summary>
        bool imagechanged;
        string TypeBrows = "";
        /// <summary>
        /// Working bitmap for rotations and picks. It starts null and is taken from the crop view
        /// on the first rotation.
        /// </summary>
        Bitmap bitmap;
        private string UrlImage = "";
        Button btAboutMe;
        /// <summary>
        /// Static, so its value is shared across instances. It is reset on every OnCreate and set
        /// when a child photo is confirmed.
        /// </summary>
        private static bool childChaned;
        /// <summary>
        /// Waiting dialog shown while the avatar uploads; OnDestroy dismisses it if it was created.
        /// </summary>
        AlertDialog dialogA;
        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            childChaned = false;
            SetContentView(Resource.Layout.pgSelectImage);
            crpView = FindViewById<CropView>(Resource.Id.MyCropView);


            btFromGallery = FindViewById<Button>(Resource.Id.btFromGallery);
            btFromGallery.Click += btFromGallery_Click;

            Button btConfirmImage = FindViewById<Button>(Resource.Id.btconfirm);
            btConfirmImage.Click += btConfirmImage_Click;

            TypeBrows = Intent.GetStringExtra("TypeBrows");
            Button btChild;
            // If ChildInfoActivity.ImageChanged is set, the child image comes from ChildPhotoTemp.
            // Otherwise the relative URL extra is prefixed with the CDN base and loaded with 3
            // retries 200 ms apart, falling back to the "ChildIcon" resource on error. An empty
            // URL leaves the view empty.
            if (TypeBrows == "Child")
            {
                if (ChildInfoActivity.ImageChanged)
                {
                    crpView.SetImageBitmap(GeneralMethods.ChildPhotoTemp);
                    crpView.SetScaleType(ImageView.ScaleType.FitCenter);
                }
                else
                {
                    string Url = Intent.GetStringExtra("UrlImage");

                    if (!string.IsNullOrEmpty(Url))
                    {
                        Url = GeneralMethods.ZenvariaCDN + Url;

                        FFImageLoading.ImageService.Instance.LoadUrl(Url).ErrorPlaceholder("ChildIcon", ImageSource.CompiledResource)
                        .Retry(3, 200).IntoAsync(crpView);

                        crpView.SetScaleType(ImageView.ScaleType.FitCenter);
                    }
                }
            }
            else
            {
                crpView.SetImageBitmap(GeneralMethods.ProfilePhoto);
                crpView.SetScaleType(ImageView.ScaleType.FitCenter);
            }

            // Panning or zooming changes the crop area, so any touch counts as a change.
            crpView.Touch += CrpView_Touch;


            ImageView imgback = FindViewById<ImageView>(Resource.Id.imvBack);
            LinearLayout llHeader = FindViewById<LinearLayout>(Resource.Id.llHeader);
            // The view actRight is stored as ImgLeft and wired to ImgRight_Click (+90°); actLeft
            // is stored as ImgRight and wired to ImgLeft_Click (-90°).
            ImageView ImgLeft = FindViewById<ImageView>(Resource.Id.actRight);
            ImageView ImgRight = FindViewById<ImageView>(Resource.Id.actLeft);
            ImgRight.Click += ImgLeft_Click;
            ImgLeft.Click += ImgRight_Click;
            llHeader.Click += BtBack_Click;
            imgback.Click += BtBack_Click;

            btChild = FindViewById<Button>(Resource.Id.btShowChild);
            btChild.Click += BtChild_Click;

            btAboutMe = FindViewById<Button>(Resource.Id.btOpenDialogNameTemp);
            btAboutMe.Click += BtAboutMe_Click;


            // Child mode hides the child-switch and about-me buttons.
            if (TypeBrows == "Child")
            {
                btChild.Visibility = ViewStates.Gone;
                btAboutMe.Visibility = ViewStates.Gone;
            }
            refresh();
        }



        /// <summary>
        /// Clears the crop view, recycles and disposes the working bitmap and asks the VM to
        /// collect garbage. Any exception here is swallowed.
        /// </summary>
        protected override void OnDestroy()
        {
            base.OnDestroy();
            
            if(dialogA!=null)
            {
                dialogA.Dismiss();
            }
            try
            {
                if (crpView != null)
                {
                    crpView.SetImageBitmap(null);
                    crpView = null;
                }
                if (bitmap != null)
                {
                    bitmap.Recycle();
                    bitmap.Dispose();
                }
                bitmap = null;
                crpView = null;
                Java.Lang.JavaSystem.Gc();
            }
            catch { }
        }

        /// <summary>
        /// The result comes back under the code taken from Enums.ActivityResults.ChildrenActivity.
        /// </summary>
        private void BtChild_Click(object sender, EventArgs e)
        {
            StartActivityForResult(typeof(ChildrenActivity), (int)Enums.ActivityResults.ChildrenActivity);
            OverridePendingTransition(Resource.Animation.slideInRight, Resource.Animation.slideOutLeft);
        }

        /// <summary>
        /// Removes any existing fragment tagged "dialog", then shows a text dialog seeded with the
        /// current About_me. The transaction is added to the back stack, so Back closes the dialog.
        /// </summary>
        private void BtAboutMe_Click(object sender, EventArgs e)
        {
            FragmentTransaction ft = FragmentManager.BeginTransaction();
            Fragment prev = FragmentManager.FindFragmentByTag("dialog");
            if (prev != null)
            {
                ft.Remove(prev);
            }
            ft.AddToBackStack(null);
            classes.SendTextDialogFragment df = classes.SendTextDialogFragment.NewInstance(this, bundle: null, "نمایه متنی درباره من", MainActivity.PInfo.About_me, "مختصری درباره خود بنویسید.", "AboutMe");
            // Show Dialog
            df.Show(ft, "dialog");
        }

        /// <summary>
        /// Button text shows the About_me text after a prefix, or a prompt when it is null or
        /// empty.
        /// </summary>
        public void refresh()
        {
            if (String.IsNullOrEmpty(MainActivity.PInfo.About_me))
                btAboutMe.Text = "درباره خود یک نمایه متنی بنویسید.";
            else
                btAboutMe.Text = "نمایه متنی من : " + MainActivity.PInfo.About_me;
        }

        /// <summary>
        /// Rotates a copy by +90° with a filtered matrix, so 800x600 becomes 600x800. Each call
        /// builds on the result of the previous rotation.
        /// </summary>
        private void ImgRight_Click(object sender, EventArgs e)
        {
            if (bitmap == null)
            {
                if (crpView.ImageBitmap != null)
                {
                    bitmap = crpView.ImageBitmap;
                }
                else
                {
                    return;
                }
            }
            Matrix matrix = new Matrix();
            matrix.PostRotate(90);
            bitmap = Bitmap.CreateBitmap(bitmap, 0, 0, bitmap.Width, bitmap.Height, matrix, true);
            crpView.SetImageBitmap(bitmap);
            imagechanged = true;
        }

        /// <summary>
        /// Same as ImgRight_Click but rotates by -90°.
        /// </summary>
        private void ImgLeft_Click(object sender, EventArgs e)
        {
            if (bitmap == null)
            {
                if (crpView.ImageBitmap != null)
                {
                    bitmap = crpView.ImageBitmap;
                }
                else
                {
                    return;
                }
            }
            Matrix matrix = new Matrix();
            matrix.PostRotate(-90);
            bitmap = Bitmap.CreateBitmap(bitmap, 0, 0, bitmap.Width, bitmap.Height, matrix, true);
            crpView.SetImageBitmap(bitmap);
            imagechanged = true;
        }

        /// <summary>
        /// Calls the base Back handling directly, skipping this class's OnBackPressed override, and
        /// then plays the slide animation.
        /// </summary>
        private void BtBack_Click(object sender, EventArgs e)
        {
            base.OnBackPressed();
            OverridePendingTransition(Resource.Animation.slideInLeft, Resource.Animation.slideOutLeft);

        }

        public override void OnBackPressed()
        {
            base.OnBackPressed();
            Finish();
        }

        private void CrpView_Touch(object sender, View.TouchEventArgs e)
        {
            imagechanged = true;
        }

        /// <summary>
        /// Writes nothing unless imagechanged is set, but Finish() runs in every case that throws
        /// no exception. The cropped bitmap is saved as JPEG at quality 95. Child mode writes
        /// childtemp.jpg and returns Ok. Profile mode writes ZenvariaProfileImage.jpg, stores
        /// MainActivity.PInfo and shows a non-cancellable waiting dialog. It then runs UploadAvatar
        /// on the thread pool and shows a toast on the UI thread if the upload fails. The activity
        /// finishes without waiting for the upload. Any exception shows a toast and keeps the
        /// screen open.
        /// </summary>
        private void btConfirmImage_Click(object sender, EventArgs e)
        {
            try
            {
                if (imagechanged)
                {
                    if (TypeBrows == "Child")
                    {
                        childChaned = true;

                        Bitmap finalbit = crpView.Crop().Trim(true);
                        var fileOs = new FileStream(System.IO.Path.Combine(Android.App.Application.Context.FilesDir.AbsolutePath, "childtemp.jpg"), FileMode.Create);
                        finalbit.Compress(Bitmap.CompressFormat.Jpeg, 95, fileOs);
                        fileOs.Close();

                        SetResult(Result.Ok);
                        base.OnBackPressed();
                        OverridePendingTransition(Resource.Animation.slideInLeft, Resource.Animation.slideOutLeft);
                    }
                    else
                    {
                        Bitmap finalbit = crpView.Crop().Trim(true);
                        var fileOs = new FileStream(System.IO.Path.Combine(Android.App.Application.Context.FilesDir.AbsolutePath, "ZenvariaProfileImage.jpg"), FileMode.Create);
                        finalbit.Compress(Bitmap.CompressFormat.Jpeg, 95, fileOs);
                        fileOs.Close();

                        Database db = new Database();
                        db.InsertOrUpdateTable(MainActivity.PInfo, "ZenvariaData.db");

                        AlertDialog.Builder builder = new AlertDialog.Builder(this);
                        builder.SetCancelable(false); // This blocks the 'BACK' button  
                        builder.SetView(Resource.Layout.WaitingDialog);
                        dialogA = builder.Create();
                        dialogA.Show();
                        Boolean result = false;
                        ThreadPool.QueueUserWorkItem((state) =>
                        {
                            result = APIMethodes.shared.UploadAvatar();

                            RunOnUiThread(() =>
                            {
                                if (!result)
                                {
                                    GM.CustomToast(this, "خطا در ارسال عکس شما ایجاد شده است!");
                                }
                            });
                        });
                        // The result intent targets MainActivity and carries no extras.
                        Intent returnIntent = new Intent(this, typeof(MainActivity));
                        SetResult(Result.Ok, returnIntent);
                    }
                }
                Finish();
            }
            catch
            {
                GM.CustomToast(this, "خطا در ذخیره تصویر!");
            }
        }

        /// <summary>
        /// From API 23 to 32 the chooser opens only once ReadExternalStorage is granted; otherwise
        /// the permission is requested with code 1019. From API 33 on, and below API 23, the
        /// chooser opens directly.
        /// </summary>
        private void btFromGallery_Click(object sender, EventArgs e)
        {
            if (Build.VERSION.SdkInt >= BuildVersionCodes.M)
            {
                if (ContextCompat.CheckSelfPermission(this, Android.Manifest.Permission.ReadExternalStorage) == Permission.Granted || Build.VERSION.SdkInt >= BuildVersionCodes.Tiramisu)
                {
                    Intent intent = new Intent();
                    intent.SetType("image/*");
                    intent.SetAction(Intent.ActionGetContent);
                    StartActivityForResult(Intent.CreateChooser(intent, "تصویر را انتخاب کن"), 10072);

                }
                else
                {
                    RequestPermissions(new String[] { Android.Manifest.Permission.ReadExternalStorage }, 1019);
                }
            }
            else
            {
                Intent intent = new Intent();
                intent.SetType("image/*");
                intent.SetAction(Intent.ActionGetContent);
                StartActivityForResult(Intent.CreateChooser(intent, "تصویر را انتخاب کن"), 10072);
            }
        }

        /// <summary>
        /// Handles only request 1019 with exactly one result. A grant opens the chooser at once, so
        /// the user does not need to tap again.
        /// </summary>
        public override void OnRequestPermissionsResult(int requestCode, string[] permissions, [GeneratedEnum] Permission[] grantResults)
        {
            if (requestCode == 1019)
            {
                if (grantResults.Length == 1)
                {
                    if (grantResults[0] == Permission.Granted)
                    {
                        Intent intent = new Intent();
                        intent.SetType("image/*");
                        intent.SetAction(Intent.ActionGetContent);
                        StartActivityForResult(Intent.CreateChooser(intent, "تصویر را انتخاب کن"), 10072);
                    }
                    else
                    {
                        GM.CustomToast(this, "اجازه دسترسی به گالری داده نشد!");
                    }
                }
            }
        }

        /// <summary>
        /// Decodes the pick at its native pixel size; a failed decode shows a toast and keeps the
        /// crop view unchanged. Images over 1000 px on the longer side are scaled to 1000 with
        /// Rgb565 (2 bytes per pixel instead of 4): for example, 2000x1500 becomes 1000x750.
        /// </summary>
        protected override void OnActivityResult(int requestCode, [GeneratedEnum] Result resultCode, Intent data)
        {
            base.OnActivityResult(requestCode, resultCode, data);
            if (requestCode == 10072)
            {
                if (resultCode == Result.Ok)
                {
                    System.IO.Stream stream = this.ContentResolver.OpenInputStream(data.Data);
                    BitmapFactory.Options options = new BitmapFactory.Options();
                    options.InScaled = false;
                    bitmap = BitmapFactory.DecodeStream(stream, null, options);
                    stream.Close();
                    if (bitmap == null)
                    {
                        GM.CustomToast(this, "خطا در خواندن تصویر!");
                        return;
                    }

                    int max = Math.Max(bitmap.Height, bitmap.Width);
                    if (max > 1000)
                    {
                        bitmap = GM.BITMAP_RESIZER(bitmap, (int)((1000 / (double)max) * bitmap.Width)
                            , (int)((1000 / (double)max) * bitmap.Height), Bitmap.Config.Rgb565);
                    }
                    crpView.SetImageBitmap(bitmap);
                    imagechanged = true;
                }
            }
        }
    }
}
