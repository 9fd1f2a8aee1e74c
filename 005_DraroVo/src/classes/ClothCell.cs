/*
 * A compound view built on LinearLayout that shows a clothing item's image, name and price, and
 * opens a shop page in LoadURLActivity when tapped. Initialize inflates the layout into the cell,
 * and the name, price and image properties write straight into its child views. OnAttachedToWindow
 * connects the tap handler only if ClothCellClick already has a subscriber. The handler raises the
 * event and shows a loading dialog. It then fetches an autologin code on a thread-pool thread,
 * registering the user first when needed, and goes back to the UI thread to show an error toast or
 * start the activity with the built URL.
 */
using System;
using System.Threading;
using Android.App;
using Android.Content;
using Android.Content.Res;
using Android.Graphics;
using Android.OS;
using Android.Util;
using Android.Views;
using Android.Widget;
using FFImageLoading;
using FFImageLoading.Work;
using DraroVo;

namespace DraroVo.classes
{
    public class ClothCell : LinearLayout
    {
        int Clothid;
        View V;
        TextView tvClothname;
        TextView tvPrice;
        ImageView imgCloth;
        string imgurl;
        Bitmap btimage;
        bool selected;
        Context cx;

        /// <summary>
        /// This is public and static, so it can be reached from outside any cell, and each tap
        /// replaces it with the newest loading dialog.
        /// </summary>
        public static AndroidX.AppCompat.App.AlertDialog dialog ;

        public delegate void ClothCellEventHandler(ClothCell cell,int ClothId);
        public event ClothCellEventHandler ClothCellClick;

        public ClothCell(Context context) : base(context)
        {
            cx = context;
            Initialize(context);
        }
        public ClothCell(Context context, IAttributeSet attrs) : base(context, attrs)
        {
            cx = context;
            Initialize(context);

            // Only this constructor reads the custom ClothName and UrlSrc XML attributes. Recycle
            // hands the TypedArray back to the system once the values are read.
            TypedArray a = context.Theme.ObtainStyledAttributes(attrs, Resource.Styleable.ClothCell, 0, 0);
            ClothName = a.GetString(Resource.Styleable.ClothCell_ClothName);
            UrlSrc = a.GetString(Resource.Styleable.ClothCell_UrlSrc);
            a.Recycle();
        }
        public ClothCell(Context context, IAttributeSet attrs, int defStyleAttr) : base(context, attrs, defStyleAttr)
        {
            cx = context;
            Initialize(context);
        }
        public ClothCell(Context context, IAttributeSet attrs, int defStyleAttr, int defStyleRes) : base(context, attrs, defStyleAttr, defStyleRes)
        {
            cx = context;
            Initialize(context);
        }

        public int ClothId
        {
            get { return Clothid; }
            set { Clothid = value; }
        }

        /// <summary>
        /// The text is kept in the inflated TextView, so this property works only after Initialize,
        /// which every constructor calls first.
        /// </summary>
        public string ClothName
        {
            get { return tvClothname.Text; }
            set { tvClothname.Text = value; }
        }
        public string Price
        {
            get { return tvPrice.Text; }
            set { tvPrice.Text = value; }
        }

        /// <summary>
        /// The autologin code is appended with "&amp;", so this value is expected to already
        /// contain a query string.
        /// </summary>
        public string URL { get; set; }

        public string UrlSrc
        {
            get { return imgurl; }
            set
            {

                try
                {

                    imgurl = value;

                    // The last four characters are cut off before loading, so a 30-character value
                    // loads its first 26. A failed load is retried 3 times, 200 ms apart. A null
                    // value or one shorter than four characters throws here; the empty catch
                    // swallows it, so imgurl is stored but nothing loads.
                    ImageService.Instance.LoadUrl(imgurl.Substring(0, imgurl.Length - 4)).Retry(3, 200).IntoAsync(imgCloth);

                }
                catch { }
            }
        }

        public Bitmap BtImage
        {
            get { return btimage; }
            set
            {
                try
                {
                    btimage = value;


                    imgCloth.SetImageBitmap(btimage);

                }
                catch (Exception)
                {

                }

            }
        }

        void Initialize(Context context)
        {
            // Passing this as the root attaches the inflated layout directly inside the cell.
            V = Inflate(context, Resource.Layout.clothcell, this);
            tvClothname = V.FindViewById<TextView>(Resource.Id._tvClothname);
            imgCloth = V.FindViewById<ImageView>(Resource.Id._imgCloth);
            tvPrice = V.FindViewById<TextView>(Resource.Id._tvClothPrice);
        }

        void ImgCloth_Click(object sender, EventArgs e)
        {
            if (ClothCellClick != null)
            {
                // Subscribers are notified before the loading dialog appears and before any
                // network work starts.
                ClothCellClick(this, ClothId);
            }


            AndroidX.AppCompat.App.AlertDialog.Builder builder = new AndroidX.AppCompat.App.AlertDialog.Builder(cx);

            builder.SetCancelable(true);
            builder.SetOnCancelListener(new AnswerVoiceActivity.MyCancelListener(cx as Activity));
            builder.SetView(Resource.Layout.loadingdialog);

            dialog = builder.Create();
            dialog.Show();

            String url = "";

            // The autologin and registration calls are network requests, so they run off the UI
            // thread; every UI change goes back through RunOnUiThread.
            ThreadPool.QueueUserWorkItem(o =>
            {


                    var Autologin = APIMethodes.shared.GetAutoLogin(MainActivity.PInfo.Mobile, Models.API.PartnerSites.Shop);

                    // A null reply means the shop server could not be reached: a toast is shown,
                    // the dialog is dismissed, and no page opens.
                    if (Autologin == null)
                    {
                        (cx as Activity).RunOnUiThread(new Action(() =>
                        {
                            GeneralMethods GM = new GeneralMethods();
                            GM.CustomToast(cx as Activity, "ارتباط با سرور فروشگاه belnetra برقرار نشد.");

                            dialog.Dismiss();

                        }));

                        return;
                    

                }
                    // "non" triggers registration with the stored profile and an MD5 hash of the
                    // password. On a reply starting with "success", a new autologin code is
                    // fetched and appended; otherwise the plain URL opens without a code.
                    if (Autologin.message == "non")
                    {
                        Autologin = APIMethodes.shared.RegisterInSubdomain(MainActivity.PInfo.UserName, MainActivity.PInfo.FirstName, MainActivity.PInfo.LastName, FormatHelper.CreateMD5(MainActivity.PInfo.Password), MainActivity.PInfo.Mobile, MainActivity.PInfo.Email, Models.API.PartnerSites.Shop);

                        if (Autologin.message.StartsWith("success"))
                        {

                            Autologin = APIMethodes.shared.GetAutoLogin(MainActivity.PInfo.Mobile, Models.API.PartnerSites.Shop);
                            url = URL + "&autologin_code=" + Autologin.autologin;
                        }
                        else
                        {
                            url = URL;
                        }

                    }
                    else if (Autologin.message == "error auth")
                    {
                        GeneralMethods GM = new GeneralMethods();
                        (cx as Activity).RunOnUiThread(new Action(() =>
                        {
                            dialog.Dismiss();
                            GM.CustomToast(this.Context, "مشکلی با اعتبار سنجی شما پیش آمده است، با پشتیبانی در ارتباط باشید.");

                        }));

                        return;

                    }
                    else
                    {
                        // Any other message is treated as a valid code and appended to the URL.
                        url = URL + "&autologin_code=" + Autologin.autologin;
                    }
                

                (cx as Activity).RunOnUiThread(new Action(() =>
                {

                    Intent intent = new Intent(cx as Activity, typeof(LoadURLActivity));

                    // ReorderToFront brings an existing LoadURLActivity to the front instead of
                    // stacking a second copy.
                    intent.AddFlags(ActivityFlags.ReorderToFront);
                    intent.PutExtra("URL", url);
                    intent.PutExtra("Title", "فروشگاه مادر و کودک belnetra");
                    (cx as Activity).StartActivity(intent);
                    (cx as Activity).OverridePendingTransition(Resource.Animation.slide_in_left, Resource.Animation.slide_out_left);


                }));



            });


        }

        protected override void OnAttachedToWindow()
        {
            base.OnAttachedToWindow();

            // A handler subscribed after the cell is attached gets no taps until the cell is
            // attached again. Removing before adding stops repeated attaches from connecting the
            // handler more than once.
            if (ClothCellClick != null)
            {
                imgCloth.Click -= ImgCloth_Click;
                imgCloth.Click += ImgCloth_Click;
                tvClothname.Click -= ImgCloth_Click;
                tvClothname.Click += ImgCloth_Click;
                tvPrice.Click -= ImgCloth_Click;
                tvPrice.Click += ImgCloth_Click;
            }

        }

        public float TextSize
        {
            get { return tvClothname.TextSize; }
            set
            {
                tvClothname.TextSize = value;
                // The price is kept one unit smaller than the name, so 14 gives a name at 14 and a
                // price at 13.
                tvPrice.TextSize = value - 1;
            }
        }

        protected override void Dispose(bool disposing)
        {
            base.Dispose(disposing);
            // If imgCloth is already null from an earlier Dispose, the NullReferenceException
            // lands in the empty catch.
            try
            {
                imgCloth.SetImageBitmap(null);
                imgCloth.Dispose();
                imgCloth = null;
                Java.Lang.JavaSystem.Gc();
            }
            catch (System.Exception)
            {

            }
        }

    }
}
