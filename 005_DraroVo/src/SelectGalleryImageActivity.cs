/*
 * Lets the user pick, edit, export, confirm or delete one gallery image for the active child.
 * OnCreate builds ImagePath from the "ImageType" and "Title" extras. If that file exists it is
 * shown; otherwise the system image chooser opens at once. OnActivityResult takes chooser picks
 * (13007) and editor results (77), puts the result in the shared bitmap field and sets
 * imagechanged. BtConfirmImage_Click writes files only when both are set. The editor round trip
 * depends on ImagePath: an image with no file path is first written to imgedittemp.png, and the
 * editor result is always reloaded from that file.
 */
using System;
using System.IO;
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.Database;
using Android.Graphics;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using AndroidX.AppCompat.App;
using AndroidX.Core.Content;
using FFImageLoading.Work;
using DraroVo.classes;
using DraroVo.classes.APIPath;
using DraroVo.Models;
using static DraroVo.classes.APIMethodes;
using static DraroVo.classes.APIPath.ZenvariaJsonResult;
using AlertDialog = AndroidX.AppCompat.App.AlertDialog;
using Path = System.IO.Path;

namespace DraroVo
{
    [Activity(Label = "SelectGalleryImageActivity")]
    public class SelectGalleryImageActivity : AppCompatActivity
    {
        /// <summary>
        /// Shared helper that loads, saves and resizes bitmaps and shows toasts for every handler
        /// below.
        /// </summary>
        GeneralMethods GM = new GeneralMethods();
        private DraroVo.Models.Database db = new DraroVo.Models.Database();
        /// <summary>
        /// bitmap is the image on screen and the one written on confirm or export; smallbitmap
        /// holds the downscaled copy written as the "-min" file.
        /// </summary>
        private Bitmap bitmap, smallbitmap;
        /// <summary>
        /// The value "daily" selects per-title files in a daily subfolder; any other value is used
        /// as the file name itself.
        /// </summary>
        String ImageType;
        ImageView imgImageSelected;
        /// <summary>
        /// Path of the file behind the current image. It can become null after a pick when the
        /// content URI exposes no data column.
        /// </summary>
        string ImagePath;
        /// <summary>
        /// Becomes true only after a completed pick or edit; confirm saves nothing while it is
        /// false.
        /// </summary>
        public Boolean imagechanged;
        private TextView tvTitle;

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            SetContentView(Resource.Layout.pgSelectGalleryImage);
            ImageType = Intent.GetStringExtra("ImageType");

            imgImageSelected = FindViewById<ImageView>(Resource.Id.imageView2);
            Button btSelectImage = FindViewById<Button>(Resource.Id.B_selectimage);
            tvTitle = FindViewById<TextView>(Resource.Id.tvTitle);
            tvTitle.Text = Intent.GetStringExtra("Title");
            btSelectImage.Click += BtSelectImage_Click;

            Button btEditImage = FindViewById<Button>(Resource.Id.btImageEditor);
            btEditImage.Click += BtImageEditor_Click;

            Button btconfirmimage = FindViewById<Button>(Resource.Id.btconfirm);
            btconfirmimage.Click += BtConfirmImage_Click;

            Button btDelete = FindViewById<Button>(Resource.Id.btDelete);
            btDelete.Click += BtDelete_Click;

            ImageView imgback = FindViewById<ImageView>(Resource.Id.imvBack);
            imgback.Click += Imgback_Click;

            LinearLayout linearSaveTo = FindViewById<LinearLayout>(Resource.Id.LinearSaveTo);
            linearSaveTo.Click += LinearSaveTo_Click;

            // For example, ImageType "daily" with Title "Mon" gives Folder/daily/Mon.png, and
            // ImageType "face" gives Folder/face.png. Daily entries that share a title map to the
            // same file.
            if (ImageType == "daily")
            {
                ImagePath = Path.Combine(ChildrenGalleryActivity.Folder + "/daily", tvTitle.Text + ".png");
            }
            else
            {
                ImagePath = Path.Combine(ChildrenGalleryActivity.Folder, ImageType + ".png");
            }

            // An existing file is shown without setting imagechanged, so confirming right away
            // writes nothing. Otherwise the chooser result arrives in OnActivityResult under
            // request code 13007.
            if (File.Exists(ImagePath))
            {
                bitmap = GM.GetImageBitmapFromPath(ImagePath);
                imgImageSelected.SetImageBitmap(bitmap);
            }
            else
            {
                Intent intent = new Intent();
                intent.SetType("image/*");
                intent.SetAction(Intent.ActionGetContent);
                StartActivityForResult(Intent.CreateChooser(intent, "عکس مورد نظر را انتخاب کن"), 13007);
            }

            // Clears a static flag on AnswerVoiceActivity; BtSelectImage_Click clears it again
            // each time the chooser is reopened.
            AnswerVoiceActivity.startattach = false;
        }


        /// <summary>
        /// Offers to copy the current bitmap into the public Pictures folder. On API 23 and above
        /// this needs the WriteExternalStorage runtime permission. If it is missing, the permission
        /// is requested (code 72) and no dialog appears, so the user must tap again after granting.
        /// Below API 23 the permission is treated as granted.
        /// </summary>
        private void LinearSaveTo_Click(object sender, EventArgs e)
        {
            bool External = false;
            if (Build.VERSION.SdkInt >= BuildVersionCodes.M)
            {
                if (ContextCompat.CheckSelfPermission(this, Android.Manifest.Permission.WriteExternalStorage) == Permission.Granted)
                {
                    External = true;
                }
                else
                {
                    External = false;
                    RequestPermissions(new String[] { Android.Manifest.Permission.WriteExternalStorage }, 72);
                }
            }
            else
            {
                External = true;
            }

            if (External)
            {
                AlertDialog.Builder Builder = new AlertDialog.Builder(this, Resource.Style.MyDialogTheme);
                Builder.SetMessage("آیا میخواهید عکس مورد نظر در گالری عکس های گوشی شما ذخیره گردد؟. ");
                Builder.SetTitle("ذخیره در گالری");

                // "Yes" saves only when a bitmap is loaded. "No" does nothing. Because the dialog
                // cannot be cancelled, one of the two buttons must be pressed.
                Builder.SetPositiveButton("بله!", (IntentSender, EventArgs) =>
                {
                    if (bitmap != null)
                        saveBitmap(bitmap);
                });
                Builder.SetNegativeButton("خیر!", (IntentSender, EventArgs) =>
                {

                });

                Builder.SetCancelable(false);
                Builder.SetIcon(Resource.Drawable.ZenvariaIcon);

                AlertDialog Dialog = Builder.Show();
                // The message view is looked up after Show(), when the dialog's views exist. Its
                // text is then shrunk and set to the bundled font.
                TextView messageText = (TextView)Dialog.FindViewById(Android.Resource.Id.Message);
                messageText.TextSize = 11f;

                var tf = Typeface.CreateFromAsset(Assets, "fonts/IRANSansMobile_Medium.ttf");
                messageText.SetTypeface(tf, TypefaceStyle.Normal);
            }
        }

        /// <summary>
        /// Handles only request 72 with exactly one result. It only reports the outcome by toast
        /// and does not retry the save.
        /// </summary>
        public override void OnRequestPermissionsResult(int requestCode, string[] permissions, [GeneratedEnum] Permission[] grantResults)
        {
            if (requestCode == 72)
            {
                if (grantResults.Length == 1)
                {
                    if (grantResults[0] == Permission.Granted)
                    {
                        GM.CustomToast(this, "اجازه دسترسی به گالری داده شد، بار دیگر کلیک نمایید!");
                    }
                    else
                    {
                        GM.CustomToast(this, "اجازه دسترسی به گالری داده نشد!");
                    }
                }
            }
        }

        /// <summary>
        /// Deletes the full-size and "-min" files for the current image under
        /// FilesDir/GalleryChildren/&lt;child id&gt;, then opens the gallery. With no active child
        /// the id stays -1, so the folder becomes ".../-1". The "-min" file is removed only when
        /// the main file existed.
        /// </summary>
        private void BtDelete_Click(object sender, EventArgs e)
        {
            int id = -1;
            Child currentchild = db.GetActiveChild();
            if (currentchild != null)
            {
                id = currentchild.id;
            }
            string GalleryChildrenPath = Android.App.Application.Context.FilesDir.AbsolutePath + "/GalleryChildren/" + id.ToString();
            string ImageName = "";
            string ImageMinName = "";
            if (ImageType == "daily")
            {
                // For example, a daily image titled "Mon" gives "daily/Mon.png" and
                // "daily/Mon-min.png".
                ImageName = ImageType + "/" + tvTitle.Text + ".png";
                ImageMinName = ImageType + "/" + tvTitle.Text + "-min.png";
            }
            else
            {
                ImageName = ImageType + ".png";
                ImageMinName = ImageType + "-min.png";
            }
            string ExistingfilePath = Path.Combine(GalleryChildrenPath, ImageName);
            string ExistingfileMinPath = Path.Combine(GalleryChildrenPath, ImageMinName);

            if (File.Exists(ExistingfilePath))
            {
                File.Delete(ExistingfilePath);
                if (File.Exists(ExistingfileMinPath))
                    File.Delete(ExistingfileMinPath);
            }

            // Starts a new gallery activity instead of finishing this one.
            StartActivity(typeof(ChildrenGalleryActivity));
        }

        private void Imgback_Click(object sender, EventArgs e)
        {
            Finish();
            OverridePendingTransition(Resource.Animation.slideInLeft, Resource.Animation.slideOutLeft);
        }

        /// <summary>
        /// Saves only when a bitmap is loaded and a pick or edit changed it; otherwise it just
        /// opens the gallery. It also needs an active child with a positive id. Without one,
        /// nothing is saved and the screen stays open.
        /// </summary>
        private void BtConfirmImage_Click(object sender, EventArgs e)
        {
            if (bitmap != null && imagechanged)
            {
                int id = -1;
                Child currentchild = db.GetActiveChild();
                if (currentchild != null)
                {
                    id = currentchild.id;
                }
                if (id > 0)
                {
                    string GalleryChildrenPath = Android.App.Application.Context.FilesDir.AbsolutePath + "/GalleryChildren/" + id.ToString();
                    // Names carry no ".png". BtImageEditor_Click passes "imgedittemp" the same
                    // way, and that file is later read back as imgedittemp.png.
                    string ImageName = ImageType;
                    string ImageMinName = ImageType + "-min";
                    if (ImageType == "daily")
                    {
                        GalleryChildrenPath = Android.App.Application.Context.FilesDir.AbsolutePath + "/GalleryChildren/" + id.ToString() + "/daily";
                        ImageName = tvTitle.Text;
                        ImageMinName = tvTitle.Text + "-min";
                    }

                    GM.SaveImageInPath(bitmap, GalleryChildrenPath, ImageName, Bitmap.CompressFormat.Png);

                    // The "-min" copy is capped at 1500 px on its longer side and keeps the aspect
                    // ratio: 3000x2000 gives scale 0.5 and a 1500x1000 copy. Picks are already
                    // capped in OnActivityResult, so this branch matters for larger images such as
                    // those reloaded from the editor file.
                    int max = Math.Max(bitmap.Height, bitmap.Width);
                    if (max > 1500)
                    {
                        smallbitmap = GM.BITMAP_RESIZER(bitmap, (int)((1500 / (double)max) * bitmap.Width)
                            , (int)((1500 / (double)max) * bitmap.Height), Bitmap.Config.Argb8888);

                        GM.SaveImageInPath(smallbitmap, GalleryChildrenPath, ImageMinName, Bitmap.CompressFormat.Png);
                    }
                    else
                    {
                        GM.SaveImageInPath(bitmap, GalleryChildrenPath, ImageMinName, Bitmap.CompressFormat.Png);
                    }
                    StartActivity(typeof(ChildrenGalleryActivity));
                }
            }
            else
            {
                StartActivity(typeof(ChildrenGalleryActivity));
            }
        }

        /// <summary>
        /// Opens the editor on ImagePath with request code 77. If the current image has no file
        /// path, it is first written to FilesDir/imgedittemp.png so the editor has a file to open.
        /// With no image loaded, it only shows a toast.
        /// </summary>
        private void BtImageEditor_Click(object sender, EventArgs e)
        {
            if (bitmap != null)
            {
                if (String.IsNullOrEmpty(ImagePath))
                {
                    string GalleryChildrenPath = Android.App.Application.Context.FilesDir.AbsolutePath;
                    ImagePath = Path.Combine(GalleryChildrenPath, "imgedittemp.png");
                    GM.SaveImageInPath(bitmap, GalleryChildrenPath, "imgedittemp", Bitmap.CompressFormat.Png);
                }

                Intent activity2 = new Intent(this, typeof(ImageEditorActivity));
                activity2.PutExtra("ImagePath", ImagePath);
                activity2.PutExtra("EditMode", true);
                StartActivityForResult(activity2, 77);
            }
            else
            {
                GM.CustomToast(this, "لطفا ابتدا عکس مورد نظر خود را انتخاب نمایید");
            }
        }

        /// <summary>
        /// Reopens the chooser; the result comes back through the same 13007 branch as the one
        /// opened in OnCreate.
        /// </summary>
        private void BtSelectImage_Click(object sender, EventArgs e)
        {
            Intent intent = new Intent();
            intent.SetType("image/*");
            intent.SetAction(Intent.ActionGetContent);
            StartActivityForResult(Intent.CreateChooser(intent, "عکس مورد نظر را انتخاب کن"), 13007);

            AnswerVoiceActivity.startattach = false;
        }

        /// <summary>
        /// Joins the file name onto the public Pictures directory of external storage.
        /// </summary>
        public String getPath(String fileName)
        {
            return Path.Combine(Android.OS.Environment.GetExternalStoragePublicDirectory(Android.OS.Environment.DirectoryPictures).AbsolutePath, fileName);
        }

        /// <summary>
        /// Writes the bitmap as PNG, so the quality value of 100 has no effect. The name comes from
        /// DateTime.Now.Ticks, so each export creates a new file. A media-scan broadcast then lets
        /// the system gallery index the file.
        /// </summary>
        public void saveBitmap(Bitmap bitmap)
        {
            String filename = getPath(DateTime.Now.Ticks.ToString() + ".png");
            FileStream stream = new FileStream(filename, FileMode.Create);
            bitmap.Compress(Bitmap.CompressFormat.Png, 100, stream);
            stream.Close();

            Intent mediaScanIntent = new Intent("android.intent.action.MEDIA_SCANNER_SCAN_FILE");
            Android.Net.Uri contentUri = Android.Net.Uri.FromFile(new Java.IO.File(filename));
            mediaScanIntent.SetData(contentUri);
            Android.App.Application.Context.SendBroadcast(mediaScanIntent);
        }

        /// <summary>
        /// Request 13007 decodes the pick at its native pixel size (InScaled false). If decoding
        /// fails, it returns and keeps the previous bitmap. Images over 1500 px on the longer side
        /// are shrunk, for example 4000x3000 to 1500x1125. Request 77 always reloads
        /// FilesDir/imgedittemp.png, whatever path was passed to the editor.
        /// </summary>
        protected override void OnActivityResult(int requestCode, [GeneratedEnum] Result resultCode, Intent data)
        {
            base.OnActivityResult(requestCode, resultCode, data);
            if (requestCode == 13007)
            {
                if (resultCode == Result.Ok)
                {
                    System.IO.Stream stream = this.ContentResolver.OpenInputStream(data.Data);
                    BitmapFactory.Options options = new BitmapFactory.Options();
                    options.InScaled = false;
                    Bitmap decoded = BitmapFactory.DecodeStream(stream, null, options);
                    stream.Close();
                    if (decoded == null)
                        return;
                    bitmap = decoded;

                    int max = Math.Max(bitmap.Height, bitmap.Width);
                    if (max > 1500)
                    {
                        bitmap = GM.BITMAP_RESIZER(bitmap, (int)((1500 / (double)max) * bitmap.Width),
                            (int)((1500 / (double)max) * bitmap.Height), Bitmap.Config.Argb8888);
                    }

                    imgImageSelected.SetImageBitmap(bitmap);

                    // Replaces the path from OnCreate with the picked file's own path, or with
                    // null when the provider gives none.
                    ImagePath = GetPathToImage(data.Data);

                    imagechanged = true;
                }
            }
            else if (requestCode == 77)
            {
                if (resultCode == Result.Ok)
                {
                    string GalleryChildrenPath = Android.App.Application.Context.FilesDir.AbsolutePath;
                    ImagePath = Path.Combine(GalleryChildrenPath, "imgedittemp.png");

                    bitmap = GM.GetImageBitmapFromPath(ImagePath);
                    imgImageSelected.SetImageBitmap(bitmap);
                    imagechanged = true;
                }
            }
        }


        /// <summary>
        /// Asks the content resolver for the MediaStore Data column of the URI. Returns null if the
        /// cursor is null, the column is missing or there are no rows.
        /// </summary>
        private string GetPathToImage(Android.Net.Uri uri)
        {
            string doc = null;
            var defaultProjection = new String[] { Android.Provider.MediaStore.MediaColumns.Data };
            using (var cursor = ContentResolver.Query(uri, defaultProjection, null, null, null))
            {
                if (cursor != null)
                {
                    var columnIndex = cursor.GetColumnIndex(Android.Provider.MediaStore.MediaColumns.Data);
                    if (columnIndex >= 0 && cursor.MoveToFirst())
                        doc = cursor.GetString(columnIndex);
                }
            }
            return doc;
        }
    }
}
