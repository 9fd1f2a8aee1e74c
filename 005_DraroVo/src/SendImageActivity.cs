/*
 * Sends a picture to a question's chat: picks an image (the gallery),
 * shows it with a caption box and sends it with APIMethodes.SendImageSimple to the QuestionId extra;
 * the chat's poll then shows it.
 */
using System;
using System.Threading;
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.Graphics;
using Android.OS;
using Android.Runtime;
using Android.Widget;
using AndroidX.AppCompat.App;
using DraroVo.classes;

namespace DraroVo
{
    [Activity(Label = "ارسال تصویر", Theme = "@style/MyTheme", ScreenOrientation = ScreenOrientation.Portrait)]
    public class SendImageActivity : AppCompatActivity
    {
        /// <summary>
        /// PickImage is the request code that OnActivityResult checks. MaxSide is the largest
        /// allowed side of the sent picture, in pixels.
        /// </summary>
        const int PickImage = 74, MaxSide = 1280;
        GeneralMethods GM = new GeneralMethods();
        Bitmap bitmap;
        int questionId;

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            SetContentView(Resource.Layout.send_image);
            // A missing QuestionId extra gives -1.
            questionId = Intent.GetIntExtra("QuestionId", -1);
            FindViewById<ImageButton>(Resource.Id.btBack).Click += (s, e) => Finish();
            FindViewById<Button>(Resource.Id.btFromGallery).Click += (s, e) => Pick();
            FindViewById<Button>(Resource.Id.btSend).Click += BtSend_Click;
            // The picker opens as soon as the screen starts, so the user sees it before the
            // preview.
            Pick();
        }

        void Pick()
        {
            var intent = new Intent();
            intent.SetType("image/*");
            intent.SetAction(Intent.ActionGetContent);
            StartActivityForResult(Intent.CreateChooser(intent, "تصویر را انتخاب کن"), PickImage);
        }

        protected override void OnActivityResult(int requestCode, [GeneratedEnum] Result resultCode, Intent data)
        {
            base.OnActivityResult(requestCode, resultCode, data);
            // The base call runs first; results for any other request code are ignored.
            if (requestCode != PickImage)
                return;
            Bitmap picked = null;
            if (resultCode == Result.Ok && data?.Data != null)
                try { picked = Android.Provider.MediaStore.Images.Media.GetBitmap(ContentResolver, data.Data); } catch { }
            if (picked == null)
            {
                // The screen closes only if no image was chosen yet. A failed re-pick keeps the
                // image chosen earlier.
                if (bitmap == null)
                    Finish();
                return;
            }
            // The longer side is scaled down to 1280 and never up. For example, a 2560x1920
            // picture gives 1280/2560 = 0.5 and becomes 1280x960, while an 800x600 picture gives
            // 1.6, which the Min caps at 1, so it is kept as is.
            float scale = Math.Min(1f, (float)MaxSide / Math.Max(picked.Width, picked.Height));
            bitmap = scale < 1 ? Bitmap.CreateScaledBitmap(picked, (int)(picked.Width * scale), (int)(picked.Height * scale), true) : picked;
            FindViewById<ImageView>(Resource.Id.mainImageView).SetImageBitmap(bitmap);
        }

        private void BtSend_Click(object sender, EventArgs e)
        {
            // Pressing send with no image opens the picker again instead of sending.
            if (bitmap == null)
            {
                Pick();
                return;
            }
            string text = FindViewById<EditText>(Resource.Id.etText).Text.Trim();
            // The local copy is what the worker captures, so it sends the bitmap that was shown
            // when send was pressed.
            var image = bitmap;
            // The upload is not awaited: the toast appears and the screen finishes while the send
            // is still running.
            ThreadPool.QueueUserWorkItem(_ => APIMethodes.shared.SendImageSimple(this, image, questionId, 0, text));
            GM.CustomToast(this, "تصویر در حال ارسال است");
            Finish();
        }
    }
}
