/*
 * Shows an editor for cropping one image and returns to the caller with a result. The starting
 * image comes from the "ImagePath" extra. Change lets the user pick a different image: it checks
 * the read permission (request code 72) when needed, opens the system chooser (request code 71),
 * and OnActivityResult decodes the chosen image into the editor. Confirm crops the image and saves
 * it as "AlbumChild" in the app's files directory. Delete removes AlbumChild.png, and both return
 * Ok, while Back returns Canceled. OnStart switches the editor into 16:9 cropping shortly after
 * the screen starts.
 */
using System;
using System.Threading;
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.Graphics;
using Android.Net;
using Android.OS;
using Android.Runtime;
using Android.Widget;
using AndroidX.AppCompat.App;
using AndroidX.RecyclerView.Widget;
using static Android.Graphics.Bitmap;

namespace DraroVo
{
    [Activity(Label = "ImageCroppActivity")]
    public class ImageCroppActivity : AppCompatActivity
    {
        /// <summary>
        /// The editor view found in the layout; its Bitmap is the image that Confirm crops and
        /// saves.
        /// </summary>
        Syncfusion.SfImageEditor.Android.SfImageEditor editor;
        GeneralMethods GM = new GeneralMethods();

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            SetContentView(Resource.Layout.crop);
            // When the caller passes no path, the editor opens without an image until one is
            // picked through Change.
            string path = Intent.GetStringExtra("ImagePath");
            editor = FindViewById<Syncfusion.SfImageEditor.Android.SfImageEditor>(Resource.Id.editor1);
            if (!string.IsNullOrEmpty(path))
            {
                editor.Bitmap = GM.GetImageBitmapFromPath(path);
            }
            ImageView back = FindViewById<ImageView>(Resource.Id.imgBack);
            back.Click += BtBack_Click;
            Button change = FindViewById<Button>(Resource.Id.btChange);
            change.Click += BtChange_Click;
            Button btConfirm = FindViewById<Button>(Resource.Id.btConfirm);
            btConfirm.Click += BtConfirm_Click;
            Button btDelete = FindViewById<Button>(Resource.Id.btDelete);
            btDelete.Click += BtDelete_Click;
        }

        private void BtDelete_Click(object sender, EventArgs e)
        {
            // Removes AlbumChild.png from the app's files directory if it exists; Ok is returned
            // even when there was no file to delete.
            string path = System.IO.Path.Combine(Application.Context.FilesDir.AbsolutePath, "AlbumChild.png");
            if (System.IO.File.Exists(path))
                System.IO.File.Delete(path);
            SetResult(Result.Ok);
            Finish();
            OverridePendingTransition(Resource.Animation.abc_slide_in_top, Resource.Animation.abc_slide_out_bottom);
        }

        private void BtConfirm_Click(object sender, EventArgs e)
        {
            // The crop runs before editor.Bitmap is read, so the saved file holds the cropped
            // image rather than the original.
            editor.Crop(new System.Drawing.Rectangle(), false);
            string path = Application.Context.FilesDir.AbsolutePath;
            GM.SaveImageInPath(editor.Bitmap, path, "AlbumChild", CompressFormat.Png);
            SetResult(Result.Ok);
            Finish();
            OverridePendingTransition(Resource.Animation.abc_slide_in_top, Resource.Animation.abc_slide_out_bottom);
        }

        private void BtChange_Click(object sender, EventArgs e)
        {
            // From API 23 a runtime read permission is checked, but from API 33 the chooser opens
            // without it. When the permission is missing on older versions, it is requested with
            // code 72 and OnRequestPermissionsResult continues the flow.
            if (Build.VERSION.SdkInt >= BuildVersionCodes.M)
            {
                if (AndroidX.Core.Content.ContextCompat.CheckSelfPermission(this, Android.Manifest.Permission.ReadExternalStorage) == Permission.Granted || Build.VERSION.SdkInt >= BuildVersionCodes.Tiramisu)
                {
                    Intent intent = new Intent();

                    intent.SetType("image/*");
                    intent.SetAction(Intent.ActionGetContent);
                    StartActivityForResult(Intent.CreateChooser(intent, "تصویر را انتخاب کن"), 71);
                }
                else
                    RequestPermissions(new string[] { Android.Manifest.Permission.ReadExternalStorage }, 72);
            }
            else
            {
                // Below API 23 permissions are granted at install time, so the chooser opens
                // directly.
                Intent intent = new Intent();

                intent.SetType("image/*");
                intent.SetAction(Intent.ActionGetContent);
                StartActivityForResult(Intent.CreateChooser(intent, "تصویر را انتخاب کن"), 71);
            }
        }

        public override void OnRequestPermissionsResult(int requestCode, string[] permissions, [GeneratedEnum] Permission[] grantResults)
        {
            // Only a single-permission answer to request 72 is handled; a grant repeats the
            // chooser flow with code 71 and a denial only shows a toast.
            if (requestCode == 72 && grantResults.Length == 1)
            {
                if (grantResults[0] == Permission.Granted)
                {
                    Intent intent = new Intent();

                    intent.SetType("image/*");
                    intent.SetAction(Intent.ActionGetContent);
                    StartActivityForResult(Intent.CreateChooser(intent, "تصویر را انتخاب کن"), 71);
                }
                else
                {
                    GM.CustomToast(this, "اجازه دسترسی به گالری داده نشد!");
                }
            }
        }
        protected override void OnActivityResult(int requestCode, [GeneratedEnum] Result resultCode, Intent data)
        {
            base.OnActivityResult(requestCode, resultCode, data);
            // Cancelled picks and other request codes are ignored; data.Data is the content URI of
            // the chosen image.
            if (requestCode == 71 && resultCode == Result.Ok)
            {
                using System.IO.Stream stream = ContentResolver.OpenInputStream(data.Data);
                Bitmap yourSelectedImage = null;
                BitmapFactory.Options options = new BitmapFactory.Options();
                // InScaled = false decodes the image at its stored pixel size with no density
                // scaling.
                options.InScaled = false;
                yourSelectedImage = BitmapFactory.DecodeStream(stream, null, options);
                editor.Bitmap = yourSelectedImage;
            }
        }
        private void BtBack_Click(object sender, EventArgs e)
        {
            // Canceled tells the caller that neither a save nor a delete happened.
            SetResult(Result.Canceled);
            Finish();
            OverridePendingTransition(Resource.Animation.abc_slide_in_top, Resource.Animation.abc_slide_out_bottom);
        }
        protected override void OnStart()
        {
            base.OnStart();
            // ToggleCropping runs 150 ms later on a pool thread and is then marshalled back to the
            // UI thread, because view calls must run there.
            ThreadPool.QueueUserWorkItem(o =>
            {
                Thread.Sleep(150);
                RunOnUiThread(() =>
                {
                    this.editor.ToggleCropping(16f, 9f);
                });
            });
        }
    }
}
