/*
 * Drives the parenting screen for the child held in the static MainActivity.ActiveChild. When no
 * child is loaded, a worker thread asks the server for children and either forces the user into a
 * blocking dialog that leads to child entry, or loads the local child and refreshes. Refresh fills
 * the measurement card and moves the slider to the child's age. The slider handler turns each
 * position into an illustration, height and weight ranges and two age labels. The album cover path
 * runs from a confirm dialog through a storage permission request and the system chooser to a crop
 * screen. Views are bound only in OnCreateView, so Refresh and the slider handler depend on it
 * having run first.
 */
using System;
using System.Linq;
using System.IO;
using System.Threading;
using Android.App;
using Android.Content;
using Android.OS;
using Android.Runtime;
using AndroidX.Fragment.App;
using AndroidX.AppCompat.App;
using AndroidX.RecyclerView.Widget;
using AndroidX.ViewPager.Widget;
using AndroidX.Core.Content;
using AndroidX.Legacy.App;
using AndroidX.Legacy.Content;
using DraroVo.Controleres;
using Android.Widget;
using Android.Views;
using ImageViews.Rounded;
using Android.Graphics;
using DraroVo.Models;
using DraroVo.classes.Enums;
using static DraroVo.Models.Enums;
using Android;
using Android.Content.PM;
using Android.Util;
using Android.Media;
using Com.Lyft.Scissors;
using AlertDialog = AndroidX.AppCompat.App.AlertDialog;

namespace DraroVo.classes
{
    /// <summary>
    /// Keeps no child state of its own; every handler rereads MainActivity.ActiveChild, which other
    /// screens can replace between calls.
    /// </summary>
    public class ParentingFragment : AndroidX.Fragment.App.Fragment
    {
        private AlertDialog.Builder builder;
        private Android.App.AlertDialog dialog;
        private ImageView imgMonth;
        /// <summary>
        /// Shows the saved cover read from AlbumChild.png in app files when that file exists; being
        /// public, it can also be changed from outside this class.
        /// </summary>
        public ImageView imgPreTake;
        /// <summary>
        /// Holds positions 0 to 30, where 0 to 7 come from whole weeks of age and 30 is the cap for
        /// the oldest children; GetSeekProgress produces the value and Seekbar_ProgressChanged
        /// reads it.
        /// </summary>
        private SeekBar seekbar;
        /// <summary>
        /// tvMounth and tvMounth2 are the two age labels; Seekbar_ProgressChanged writes both on
        /// every slider change.
        /// </summary>
        private TextView tvMounth;
        private TextView tvMounth2;
        /// <summary>
        /// Range texts that Seekbar_ProgressChanged fills and then passes through
        /// FormatHelper.toPersianNumber.
        /// </summary>
        private TextView tvHeight;
        private TextView tvWeight;
        /// <summary>
        /// Local store used to load the active child and its measurements and to save PInfo.
        /// </summary>
        private Database db = new Database();
        private GeneralMethods GM = new GeneralMethods();
        /// <summary>
        /// tvChildGrowth2 carries the latest measurement summary and tvChildGrowth1 the chart title
        /// with the child's name, both set in UpdateLastChildInfo.
        /// </summary>
        private TextView tvChildGrowth2;
        private TextView tvChildGrowth1;
        /// <summary>
        /// Static, so one value is shared by every instance; Refresh always sets it back to false
        /// once it has redrawn.
        /// </summary>
        public static bool Parentingchanged = false;

        public override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
        }
        /// <summary>
        /// Starts the child check in the background, then inflates and wires the layout; the
        /// synchronous path further down also refreshes at once when a child is already stored
        /// locally.
        /// </summary>
        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            // The server is asked only when no active child is loaded; otherwise the existing
            // child is used as is.
            if (MainActivity.ActiveChild == null)
            {
                // The network call runs on a thread-pool thread so inflation is not blocked; its
                // UI work is posted with RunOnUiThread, which from a non-UI thread queues the
                // action, so it runs only after OnCreateView has returned and the views exist.
                System.Threading.ThreadPool.QueueUserWorkItem(_ =>
                {
                    bool shouldShowWarning = false;
                    try
                    {
                        // A null list, an empty list and any thrown exception all end in the
                        // warning dialog.
                        var children = APIMethodes.shared.GetChildren(true);
                        if (children == null || children.Count == 0)
                        {
                            shouldShowWarning = true;
                        }
                    }
                    catch
                    {
                        // On any error, show warning to be safe
                        shouldShowWarning = true;
                    }

                    // Captured once after the request finishes; the dialog is built only when the
                    // fragment still has a host activity at that point.
                    var activity = Activity;
                    if (shouldShowWarning && activity != null)
                    {
                        activity.RunOnUiThread(() =>
                        {
                            try
                            {
                                AlertDialog.Builder errorAlert = new AlertDialog.Builder(Activity, Resource.Style.CustomAlertdialog);
                                errorAlert.SetMessage("شما باید اطلاعات فرزند خود را وارد نمایید.");
                                errorAlert.SetTitle("نقص در تکمیل اطلاعات فرزند");
                                // The only button opens ChildInfoActivity with Type=Insert and
                                // LeaveParenting=true; it is started through the host activity, so
                                // the HubRequest.FirstChild result is delivered to the activity
                                // and not to this fragment's OnActivityResult.
                                errorAlert.SetPositiveButton("فهمیدم!", (IntentSender, EventArgs) =>
                                {
                                    // Navigate to child info
                                    Intent childInfoIntent = new Intent(Activity, typeof(ChildInfoActivity));
                                    childInfoIntent.PutExtra("Type", "Insert");
                                    childInfoIntent.PutExtra("LeaveParenting", true);
                                    Activity.StartActivityForResult(childInfoIntent, (int)HubRequest.FirstChild);
                                    Activity.OverridePendingTransition(Resource.Animation.push_in, Resource.Animation.push_out);
                                });
                                // With cancel disabled and just one button, back presses and
                                // outside taps do not close the dialog, so leaving it always means
                                // going to child entry.
                                errorAlert.SetCancelable(false);
                                errorAlert.SetIcon(Resource.Drawable.exclamationmarktriangle);

                                // The message TextView exists only once the dialog is shown, so
                                // Show is called first and the returned dialog's message view is
                                // then restyled with 11sp text and the bundled font.
                                TextView textView = (TextView)errorAlert.Show().FindViewById(Android.Resource.Id.Message);
                                if (textView != null)
                                {
                                    textView.TextSize = 11;
                                    Typeface face = Typeface.CreateFromAsset(Activity.Assets, "fonts/IRANSansMobile_Medium.ttf");
                                    textView.SetTypeface(face, 0);
                                }
                            }
                            catch
                            {
                                // Any failure while building or styling the dialog is reduced to a
                                // toast, and the screen stays as it is.
                                GM.CustomToast(Activity, "خطا در نمایش هشدار اطلاعات فرزند.");
                            }
                        });
                    }
                    else
                        Activity.RunOnUiThread(() =>
                        {
                            // Children fetched from the server: show the active one.
                            MainActivity.ActiveChild ??= db.GetActiveChild();
                            // Children exist on the server, so the local active child is loaded if
                            // still missing and the screen is redrawn; if the local store has
                            // none, nothing is redrawn here.
                            if (MainActivity.ActiveChild != null)
                                Refresh();
                        });
                });
            }

            View view = inflater.Inflate(Resource.Layout.fragment_parenting, container, false);

            // Forces the root to wrap its content height; LayoutParameters is populated because
            // the view is inflated against container.
            view.LayoutParameters.Height = (ViewGroup.LayoutParams.WrapContent);
            ImageView imgCamera = view.FindViewById<ImageView>(Resource.Id.imgCamera);
            tvChildGrowth1 = view.FindViewById<TextView>(Resource.Id.tvChildGrowth1);
            tvChildGrowth2 = view.FindViewById<TextView>(Resource.Id.tvChildGrowth2);
            LinearLayout LinearChildGrowth = view.FindViewById<LinearLayout>(Resource.Id.LinearChildGrowth);
            LinearChildGrowth.Click += LinearChildGrowth_Click;
            imgCamera.Click += ImgCamera_Click;
            FrameLayout frmAlbum = view.FindViewById<FrameLayout>(Resource.Id.frmAlbum);
            TextView tvChildAlbum = view.FindViewById<TextView>(Resource.Id.tvChildAlbum);
            seekbar = view.FindViewById<SeekBar>(Resource.Id.seekBar1);
            // The handler is attached before any Refresh call, so the programmatic progress change
            // made by Refresh redraws the age views.
            seekbar.ProgressChanged += Seekbar_ProgressChanged;
            tvMounth = view.FindViewById<TextView>(Resource.Id.tvMounth);
            tvMounth2 = view.FindViewById<TextView>(Resource.Id.tvMounth2);
            tvHeight = view.FindViewById<TextView>(Resource.Id.tvHeight);
            tvWeight = view.FindViewById<TextView>(Resource.Id.tvWeight);
            frmAlbum.Click += FrameAlbum_Click;
            imgMonth = view.FindViewById<ImageView>(Resource.Id.imgMonth);
            imgPreTake = view.FindViewById<ImageView>(Resource.Id.imgPreTake);
            
            //Set imagemonth and imagecamera Clip
            var properImagePath = System.IO.Path.Combine(Android.App.Application.Context.FilesDir.AbsolutePath, "AlbumChild.png");
            // Tapping the child block opens the month-by-month screen at the slider's current
            // position.
            LinearLayout LinearChild = view.FindViewById<LinearLayout>(Resource.Id.LinearChild);
            LinearChild.Click += Linear_Click;
            // A cover saved earlier as AlbumChild.png is shown in the preview; without that file
            // the layout's default image stays.
            if (File.Exists(properImagePath))
            {
                imgPreTake.SetImageBitmap(GM.GetImageBitmapFromPath(properImagePath));
            }
            // Outline clipping is wrapped in a try so that a failure there cannot stop view
            // creation.
            try
            {
                imgCamera.ClipToOutline = true;
                imgMonth.ClipToOutline = true;
            }
            catch { }
            // Runs on the UI thread whether or not the background check was started, so a locally
            // stored child is shown immediately; Refresh can therefore run twice, once here and
            // once from the background path.
            if (MainActivity.ActiveChild == null)
                MainActivity.ActiveChild = db.GetActiveChild();
            // The album title is the fixed prefix plus the child's name, and it stays as in the
            // layout when there is no child.
            if (MainActivity.ActiveChild != null)
                tvChildAlbum.Text = "آلبوم عکس " + MainActivity.ActiveChild.Name;
            if (MainActivity.ActiveChild != null) // else the warning above leads to ChildInfoActivity
                Refresh();
            return view;
        }

        /// <summary>
        /// Opens the growth charts only when MainActivity.ZenvariaChat is true; otherwise
        /// BlockAccesActivity is opened with ZenvariaChild=true instead.
        /// </summary>
        private void LinearChildGrowth_Click(object sender, EventArgs e)
        {
            if (MainActivity.ZenvariaChat)
            {
                Activity.StartActivity(typeof(ChildGrowthActivity));
            }
            else
            {
                Intent intent = new Intent(Activity, typeof(BlockAccesActivity));
                intent.PutExtra("ZenvariaChild", true);
                StartActivity(intent);
                Activity.OverridePendingTransition(Resource.Animation.push_in, Resource.Animation.push_out);
            }
        }

        /// <summary>
        /// Passes the slider's current position as Progress, so the month-by-month screen opens at
        /// the age shown here.
        /// </summary>
        private void Linear_Click(object sender, EventArgs e)
        {
            Intent intent = new Intent(Activity, typeof(ChildMonthByMonthActivity));
            intent.PutExtra("Progress", seekbar.Progress);
            StartActivity(intent);
        }

        /// <summary>
        /// Whether AlbumChild.png exists in app files is the only thing that decides between
        /// picking a new cover and cropping the existing one.
        /// </summary>
        private void ImgCamera_Click(object sender, EventArgs e)
        {
            var imagefilename = "AlbumChild.png";

            var properImagePath = System.IO.Path.Combine(Android.App.Application.Context.FilesDir.AbsolutePath, imagefilename);

            // No saved cover yet: the user confirms first, and only then is an image picked.
            if (!File.Exists(properImagePath))
            {
                AlertDialog.Builder alert = new AlertDialog.Builder(Activity, Resource.Style.CustomAlertdialog);
                alert.SetMessage("آیا شما می خواهید عکس نمایه آلبوم فرزند خود را تغییر دهید؟. ");
                alert.SetTitle("تغییر عکس نمایه آلبوم");
                alert.SetPositiveButton("بله!", (IntentSender, EventArgs) =>
                {

                    // From API 23 up, read access is checked at run time, but from API 33 up the
                    // check is bypassed and the chooser opens directly; below 23 the chooser opens
                    // with no check.
                    if ((int)Android.OS.Build.VERSION.SdkInt >= 23)
                    {
                        if ((int)ContextCompat.CheckSelfPermission(Activity,
                            Manifest.Permission.ReadExternalStorage) == (int)Permission.Granted
                            || (int)Android.OS.Build.VERSION.SdkInt >= 33)
                        {
                            Intent imageIntent = new Intent();
                            imageIntent.SetType("image/*");
                            imageIntent.SetAction(Intent.ActionGetContent);
                            // byte.Parse("71") yields 71, the request code matched in
                            // OnActivityResult; using the fragment's own StartActivityForResult
                            // routes the picked image back to this fragment.
                            StartActivityForResult(
                            Intent.CreateChooser(imageIntent, "تصویر را انتخاب کن"),
                                byte.Parse("71"));
                        }
                        else
                        {
                            // Request code 72 is matched in OnRequestPermissionsResult, which
                            // opens the same chooser once access is granted.
                            RequestPermissions(new[] { Android.Manifest.Permission.ReadExternalStorage }, 72);
                        }
                    }
                    else
                    {
                        Intent imageIntent = new Intent();
                        imageIntent.SetType("image/*");
                        imageIntent.SetAction(Intent.ActionGetContent);
                        StartActivityForResult(
                        Intent.CreateChooser(imageIntent, "تصویر را انتخاب کن"),
                            byte.Parse("71"));
                    }



                });
                // Declining only disposes the builder; the dialog itself is dismissed by the
                // button press.
                alert.SetNegativeButton("خیر!", (IntentSender, EventArgs) =>
                {

                    alert.Dispose();
                    return;
                });

                // Only the two buttons can close this dialog.
                alert.SetCancelable(false);
                alert.SetIcon(Resource.Drawable.exclamationmarktriangle);

                var alertDialog = alert.Show();

                // The message view is looked up after Show, when it exists, and gets the same 11sp
                // size and font as the warning dialog.
                TextView textView = (TextView)alertDialog.FindViewById(Android.Resource.Id.Message);


                textView.TextSize = 11;
                Typeface face = Typeface.CreateFromAsset(Activity.Assets, "fonts/IRANSansMobile_Medium.ttf");
                textView.SetTypeface(face, TypefaceStyle.Normal);


            }
            else
            {
                // A cover already exists, so it goes straight to cropping; the request is started
                // on the host activity, so the HubRequest.AlbumCover result is handled there, not
                // in this fragment.
                Intent intent = new Intent(Activity, typeof(ImageCroppActivity));
                intent.PutExtra("ImagePath", properImagePath);
                Activity.StartActivityForResult(intent, (int)HubRequest.AlbumCover);
            }


        }

        /// <summary>
        /// Turns a slider position into the age illustration, the height and weight range texts and
        /// the two age labels for the active child; a position with no case leaves the image and
        /// ranges as they were.
        /// </summary>
        private void Seekbar_ProgressChanged(object sender, SeekBar.ProgressChangedEventArgs e)
        {
            // Every branch reads the child's Gender, so nothing is drawn without an active child.
            if (MainActivity.ActiveChild == null)
                return;
            // Each case from 0 to 30 picks one drawable and one pair of range strings, with Gender
            // true selecting the first pair and false the second; only 18 and 30 also set the age
            // labels inside the switch.
            switch (e.Progress)
            {
                case 0:
                    imgMonth.SetImageResource(Resource.Drawable.oneweek);

                    if (MainActivity.ActiveChild.Gender)
                    {
                        tvHeight.Text = "46.3 تا 53.4 سانتیمتر";
                        tvWeight.Text = "2.5 تا 4.3 کیلوگرم";
                    }
                    else
                    {
                        tvHeight.Text = "45.6 تا 52.7 سانتیمتر";
                        tvWeight.Text = "2.4 تا 4.2 کیلوگرم";
                    }
                    break;
                case 1:
                    imgMonth.SetImageResource(Resource.Drawable.twoweek);
                    if (MainActivity.ActiveChild.Gender)
                    {
                        tvHeight.Text = "47.5 تا 54.6 سانتیمتر";
                        tvWeight.Text = "2.7 تا 4.3 کیلوگرم";
                    }
                    else
                    {
                        tvHeight.Text = "46.7 تا 53.8 سانتیمتر";
                        tvWeight.Text = "2.6 تا 4.5 کیلوگرم";
                    }
                    break;
                case 2:
                    imgMonth.SetImageResource(Resource.Drawable.threeweek);
                    if (MainActivity.ActiveChild.Gender)
                    {
                        tvHeight.Text = "48.6 تا 55.9 سانتیمتر";
                        tvWeight.Text = "2.9 تا 5 کیلوگرم";
                    }
                    else
                    {
                        tvHeight.Text = "47.7 تا 55 سانتیمتر";
                        tvWeight.Text = "2.8 تا 4.8 کیلوگرم";
                    }
                    break;
                case 3:
                    imgMonth.SetImageResource(Resource.Drawable.fourweek);
                    if (MainActivity.ActiveChild.Gender)
                    {
                        tvHeight.Text = "49.9 تا 57.1 سانتیمتر";
                        tvWeight.Text = "3.1 تا 5.3 کیلوگرم";
                    }
                    else
                    {
                        tvHeight.Text = "048.8تا 56.2 سانتیمتر";
                        tvWeight.Text = "3 تا 5.1 کیلوگرم";
                    }
                    break;
                case 4:
                    imgMonth.SetImageResource(Resource.Drawable.fiveweek);
                    if (MainActivity.ActiveChild.Gender)
                    {
                        tvHeight.Text = "51.1 تا 58.4 سانتیمتر";
                        tvWeight.Text = "3.4 تا 5.7 کیلوگرم";
                    }
                    else
                    {
                        tvHeight.Text = "50 تا 57.4 سانتیمتر";
                        tvWeight.Text = "3.2 تا 5.4 کیلوگرم";
                    }
                    break;
                case 5:
                    imgMonth.SetImageResource(Resource.Drawable.sixweek);
                    if (MainActivity.ActiveChild.Gender)
                    {
                        tvHeight.Text = "52 تا 59.3 سانتیمتر";
                        tvWeight.Text = "3.6 تا 6 کیلوگرم";
                    }
                    else
                    {
                        tvHeight.Text = "50.8 تا 58.3 سانتیمتر";
                        tvWeight.Text = "3.4 تا 5.7 کیلوگرم";
                    }
                    break;
                case 6:
                    imgMonth.SetImageResource(Resource.Drawable.sevenweek);
                    if (MainActivity.ActiveChild.Gender)
                    {
                        tvHeight.Text = "52.9 تا 60.3 سانتیمتر";
                        tvWeight.Text = "3.9 تا 6.3 کیلوگرم";
                    }
                    else
                    {
                        tvHeight.Text = "51.6 تا 59.1 سانتیمتر";
                        tvWeight.Text = "3.6 تا 5.9 کیلوگرم";
                    }
                    break;
                case 7:
                    imgMonth.SetImageResource(Resource.Drawable.eightweek);
                    if (MainActivity.ActiveChild.Gender)
                    {
                        tvHeight.Text = "53.8 تا 61.2 سانتیمتر";
                        tvWeight.Text = "4.1 تا 6.6 کیلوگرم";
                    }
                    else
                    {
                        tvHeight.Text = "52.4 تا 60 سانتیمتر";
                        tvWeight.Text = "3.8 تا 6.2 کیلوگرم";
                    }
                    break;
                case 8:
                    imgMonth.SetImageResource(Resource.Drawable.onemonth);
                    if (MainActivity.ActiveChild.Gender)
                    {
                        tvHeight.Text = "54.7 تا 62.2 سانتیمتر";
                        tvWeight.Text = "4.4 تا 7 کیلوگرم";
                    }
                    else
                    {
                        tvHeight.Text = "53.2 تا 60.9 سانتیمتر";
                        tvWeight.Text = "4 تا 6.5 کیلوگرم";
                    }
                    break;
                case 9:
                    imgMonth.SetImageResource(Resource.Drawable.twomonth);
                    if (MainActivity.ActiveChild.Gender)
                    {
                        tvHeight.Text = "57.6 تا 65.3 سانتیمتر";
                        tvWeight.Text = "5.1 تا 7.9 کیلوگرم";
                    }
                    else
                    {
                        tvHeight.Text = "55.8 تا 63.8 سانتیمتر";
                        tvWeight.Text = "4.6 تا 7.4 کیلوگرم";
                    }
                    break;
                case 10:
                    imgMonth.SetImageResource(Resource.Drawable.threemonth);
                    if (MainActivity.ActiveChild.Gender)
                    {
                        tvHeight.Text = "60 تا 67.8 سانتیمتر";
                        tvWeight.Text = "5.6 تا 8.6 کیلوگرم";
                    }
                    else
                    {
                        tvHeight.Text = "58 تا 66.2 سانتیمتر";
                        tvWeight.Text = "5.1 تا 8.1 کیلوگرم";
                    }
                    break;
                case 11:
                    imgMonth.SetImageResource(Resource.Drawable.fourmonth);
                    if (MainActivity.ActiveChild.Gender)
                    {
                        tvHeight.Text = "61.9 تا 69.9 سانتیمتر";
                        tvWeight.Text = "6.1 تا 9.2 کیلوگرم";
                    }
                    else
                    {
                        tvHeight.Text = "59.9 تا 68.2 سانتیمتر";
                        tvWeight.Text = "5.5 تا 8.7 کیلوگرم";
                    }
                    break;
                case 12:
                    imgMonth.SetImageResource(Resource.Drawable.fivemonth);
                    if (MainActivity.ActiveChild.Gender)
                    {
                        tvHeight.Text = "63.6 تا 71.6 سانتیمتر";
                        tvWeight.Text = "6.4 تا 9.7 کیلوگرم";
                    }
                    else
                    {
                        tvHeight.Text = "61.5 تا 70 سانتیمتر";
                        tvWeight.Text = "5.8 تا 9.2 کیلوگرم";
                    }
                    break;
                case 13:
                    imgMonth.SetImageResource(Resource.Drawable.sixmonth);
                    if (MainActivity.ActiveChild.Gender)
                    {
                        tvHeight.Text = "65.1 تا 73.2 سانتیمتر";
                        tvWeight.Text = "6.7 تا 10.2 کیلوگرم";
                    }
                    else
                    {
                        tvHeight.Text = "62.9 تا 71.6 سانتیمتر";
                        tvWeight.Text = "6.1 تا 9.6 کیلوگرم";
                    }
                    break;
                case 14:
                    imgMonth.SetImageResource(Resource.Drawable.sevenmonth);
                    if (MainActivity.ActiveChild.Gender)
                    {
                        tvHeight.Text = "66.5 تا 74.7 سانتیمتر";
                        tvWeight.Text = "7 تا 10.5 کیلوگرم";
                    }
                    else
                    {
                        tvHeight.Text = "64.3 تا 73.2 سانتیمتر";
                        tvWeight.Text = "6.3 تا 10 کیلوگرم";
                    }
                    break;
                case 15:
                    imgMonth.SetImageResource(Resource.Drawable.eightmonth);
                    if (MainActivity.ActiveChild.Gender)
                    {
                        tvHeight.Text = "65.7 تا 76.2 سانتیمتر";
                        tvWeight.Text = "7.2 تا 10.9 کیلوگرم";
                    }
                    else
                    {
                        tvHeight.Text = "65.6 تا 74.7 سانتیمتر";
                        tvWeight.Text = "6.6 تا 10.4 کیلوگرم";
                    }
                    break;

                case 16:
                    imgMonth.SetImageResource(Resource.Drawable.ninemonth);
                    if (MainActivity.ActiveChild.Gender)
                    {
                        tvHeight.Text = "69 تا 77.6 سانتیمتر";
                        tvWeight.Text = "7.5 تا 12.2 کیلوگرم";
                    }
                    else
                    {
                        tvHeight.Text = "66.8 تا 76.1 سانتیمتر";
                        tvWeight.Text = "6.8 تا 10.7 کیلوگرم";
                    }
                    break;
                case 17:
                    imgMonth.SetImageResource(Resource.Drawable.tenmonth);
                    if (MainActivity.ActiveChild.Gender)
                    {
                        tvHeight.Text = "70.2 تا 78.9 سانتیمتر";
                        tvWeight.Text = "7.4 تا 11.5 کیلوگرم";
                    }
                    else
                    {
                        tvHeight.Text = "68 تا 77.5 سانتیمتر";
                        tvWeight.Text = "7 تا 11 کیلوگرم";
                    }
                    break;
                case 18:
                    imgMonth.SetImageResource(Resource.Drawable.oneyear);
                    if (MainActivity.ActiveChild.Gender)
                    {
                        tvHeight.Text = "71.3 تا 80.2 سانتیمتر";
                        tvWeight.Text = "7.8 تا 11.8 کیلوگرم";
                    }
                    else
                    {
                        tvHeight.Text = "69.2 تا 78.9 سانتیمتر";
                        tvWeight.Text = "7.1 تا 11.3 کیلوگرم";
                    }
                    // Position 18 sets its own labels here because the range checks after the
                    // switch skip it.
                    tvMounth.Text = "رشد کودک در یک سالگی";
                    if (MainActivity.ActiveChild.Gender)
                        tvMounth2.Text = "کودک پسر یک ساله";
                    else
                        tvMounth2.Text = "کودک دختر یک ساله";

                    break;
                case 19:
                    imgMonth.SetImageResource(Resource.Drawable.elevenmonth);
                    if (MainActivity.ActiveChild.Gender)
                    {
                        tvHeight.Text = "72.4 تا 81.5 سانتیمتر";
                        tvWeight.Text = "8 تا 12.1 کیلوگرم";
                    }
                    else
                    {
                        tvHeight.Text = "70.3 تا 80.2 سانتیمتر";
                        tvWeight.Text = "7.3 تا 11.6 کیلوگرم";
                    }
                    break;
                case 20:
                    imgMonth.SetImageResource(Resource.Drawable.oneyearhalf);
                    if (MainActivity.ActiveChild.Gender)
                    {
                        tvHeight.Text = "73.4 تا 82.7 سانتیمتر";
                        tvWeight.Text = "8.2 تا 12.4 کیلوگرم";
                    }
                    else
                    {
                        tvHeight.Text = "71.3 تا 81.4 سانتیمتر";
                        tvWeight.Text = "7.5 تا 11.9 کیلوگرم";
                    }
                    break;
                case 21:
                    imgMonth.SetImageResource(Resource.Drawable.thirteenmonth);
                    if (MainActivity.ActiveChild.Gender)
                    {
                        tvHeight.Text = "74.4 تا 83.9 سانتیمتر";
                        tvWeight.Text = "8.4 تا 12.7 کیلوگرم";
                    }
                    else
                    {
                        tvHeight.Text = "72.4 تا 82.7 سانتیمتر";
                        tvWeight.Text = "7.7 تا 12.2 کیلوگرم";
                    }
                    break;
                case 22:
                    imgMonth.SetImageResource(Resource.Drawable.onetwo_half);
                    if (MainActivity.ActiveChild.Gender)
                    {
                        tvHeight.Text = "75.4 تا 85.1 سانتیمتر";
                        tvWeight.Text = "8.5 تا 12.9 کیلوگرم";
                    }
                    else
                    {
                        tvHeight.Text = "73.3 تا 83.9 سانتیمتر";
                        tvWeight.Text = "7.8 تا 12.5 کیلوگرم";
                    }
                    break;
                case 23:
                    imgMonth.SetImageResource(Resource.Drawable.fifteenmonth);
                    if (MainActivity.ActiveChild.Gender)
                    {
                        tvHeight.Text = "76.3 تا 86.2 سانتیمتر";
                        tvWeight.Text = "8.7 تا 13.2 کیلوگرم";
                    }
                    else
                    {
                        tvHeight.Text = "74.3 تا 85 سانتیمتر";
                        tvWeight.Text = "8 تا 12.7 کیلوگرم";
                    }
                    break;
                case 24:
                    imgMonth.SetImageResource(Resource.Drawable.onethree_half);
                    if (MainActivity.ActiveChild.Gender)
                    {
                        tvHeight.Text = "77.2 تا 87.3 سانتیمتر";
                        tvWeight.Text = "8.9 تا 13.5 کیلوگرم";
                    }
                    else
                    {
                        tvHeight.Text = "75.2 تا 86.2 سانتیمتر";
                        tvWeight.Text = "8.2 تا 13 کیلوگرم";
                    }
                    break;
                case 25:
                    imgMonth.SetImageResource(Resource.Drawable.sixteenmonth);
                    if (MainActivity.ActiveChild.Gender)
                    {
                        tvHeight.Text = "78.1 تا 88.4 سانتیمتر";
                        tvWeight.Text = "9 تا 13.7 کیلوگرم";
                    }
                    else
                    {
                        tvHeight.Text = "76.2 تا 87.3 سانتیمتر";
                        tvWeight.Text = "8.3 تا 13.3 کیلوگرم";
                    }
                    break;
                case 26:
                    imgMonth.SetImageResource(Resource.Drawable.oneforteen_half);
                    if (MainActivity.ActiveChild.Gender)
                    {
                        tvHeight.Text = "78.9 تا 89.5 سانتیمتر";
                        tvWeight.Text = "9.2 تا 14 کیلوگرم";
                    }
                    else
                    {
                        tvHeight.Text = "77 تا 88.4 سانتیمتر";
                        tvWeight.Text = "8.5 تا 13.5 کیلوگرم";
                    }
                    break;
                case 27:
                    imgMonth.SetImageResource(Resource.Drawable.seventeenmonth);
                    if (MainActivity.ActiveChild.Gender)
                    {
                        tvHeight.Text = "79.7 تا 90.5 سانتیمتر";
                        tvWeight.Text = "9.3 تا 14.3 کیلوگرم";
                    }
                    else
                    {
                        tvHeight.Text = "77.9 تا 89.4 سانتیمتر";
                        tvWeight.Text = "8.7 تا 13.8 کیلوگرم";
                    }
                    break;
                case 28:
                    imgMonth.SetImageResource(Resource.Drawable.onefive_half);
                    if (MainActivity.ActiveChild.Gender)
                    {
                        tvHeight.Text = "80.5 تا 91.6 سانتیمتر";
                        tvWeight.Text = "9.5 تا 14.5 کیلوگرم";
                    }
                    else
                    {
                        tvHeight.Text = "78.7 تا 90.5 سانتیمتر";
                        tvWeight.Text = "8.8 تا 14.1 کیلوگرم";
                    }
                    break;
                case 29:
                    imgMonth.SetImageResource(Resource.Drawable.eighteenmonth);
                    if (MainActivity.ActiveChild.Gender)
                    {
                        tvHeight.Text = "81.3 تا 92.6 سانتیمتر";
                        tvWeight.Text = "9.7 تا 14.8 کیلوگرم";
                    }
                    else
                    {
                        tvHeight.Text = "79.6 تا 91.5 سانتیمتر";
                        tvWeight.Text = "9 تا 14.3 کیلوگرم";
                    }
                    break;
                case 30:
                    imgMonth.SetImageResource(Resource.Drawable.twoyear);
                    if (MainActivity.ActiveChild.Gender)
                    {
                        tvHeight.Text = "82.1 تا 93.6 سانتیمتر";
                        tvWeight.Text = "9.8 تا 15.1 کیلوگرم";
                    }
                    else
                    {
                        tvHeight.Text = "80.3 تا 92.5 سانتیمتر";
                        tvWeight.Text = "9.2 تا 14.6 کیلوگرم";
                    }
                    // Position 30 likewise sets its labels here, since no later branch covers 30.
                    tvMounth.Text = "رشد کودک در دو سالگی";
                    if (MainActivity.ActiveChild.Gender)
                        tvMounth2.Text = "کودک پسر دو ساله";
                    else
                        tvMounth2.Text = "کودک دختر دو ساله";
                    break;
            }

            // For the other positions the number in the labels is computed: below 8 it is Progress
            // + 1 with a week wording, so position 0 reads as 1 and 7 as 8.
            if (e.Progress < 8)
            {
                tvMounth.Text = "رشد نوزاد در " + GM.NumberToSmallLetter(e.Progress + 1) + " هفتگی";
                if (MainActivity.ActiveChild.Gender)
                    tvMounth2.Text = "نوزاد پسر " + GM.NumberToSmallLetter(e.Progress + 1) + " هفته";
                else
                    tvMounth2.Text = "نوزاد دختر " + GM.NumberToSmallLetter(e.Progress + 1) + " هفته";
            }
            else if (e.Progress < 18)
            {
                // From 8 to 17 the number is Progress - 6 with a month wording, so position 10
                // reads as 4.
                tvMounth.Text = "رشد نوزاد در " + GM.NumberToSmallLetter((e.Progress - 6)) + " ماهگی";
                if (MainActivity.ActiveChild.Gender)
                    tvMounth2.Text = "نوزاد پسر " + GM.NumberToSmallLetter((e.Progress - 6)) + " ماهه";
                else
                    tvMounth2.Text = "نوزاد دختر " + GM.NumberToSmallLetter((e.Progress - 6)) + " ماهه";
            }
            else if (e.Progress > 18 && e.Progress < 30)
            {
                // Positions 19 to 29 use the same Progress - 6 number, so 25 reads as 19, but with
                // a different opening word than the 8 to 17 range.
                tvMounth.Text = "رشد کودک " + GM.NumberToSmallLetter(e.Progress - 6) + " ماهگی";
                if (MainActivity.ActiveChild.Gender)
                    tvMounth2.Text = "کودک پسر " + GM.NumberToSmallLetter(e.Progress - 6) + " ماهه";
                else
                    tvMounth2.Text = "کودک دختر " + GM.NumberToSmallLetter(e.Progress - 6) + " ماهه";
            }
            // Conversion runs last, after whichever branch has written its text, so one call
            // covers every range string set above.
            tvHeight.Text = FormatHelper.toPersianNumber(tvHeight.Text);
            tvWeight.Text = FormatHelper.toPersianNumber(tvWeight.Text);


        }

        /// <summary>
        /// Sets the static GeneralMethods.AllowRefresh before opening the gallery with From=Main,
        /// and the flag is set on every tap.
        /// </summary>
        private void FrameAlbum_Click(object sender, EventArgs e)
        {
            GeneralMethods.AllowRefresh = true;
            Intent intent = new Intent(Activity, typeof(ChildrenGalleryActivity));
            intent.PutExtra("From", "Main");
            StartActivity(intent);
            Activity.OverridePendingTransition(Resource.Animation.push_in, Resource.Animation.push_out);
        }

        /// <summary>
        /// Resizes the month image on every start from screen values cached in MainActivity.
        /// </summary>
        public override void OnStart()
        {
            base.OnStart();

            // Height is half of dpWidth minus 28 times the display density; for example dpWidth
            // 360 and density 3.0 give 180 - 84 = 96.
            imgMonth.LayoutParameters.Height = (MainActivity.dpWidth / 2) - (int)(MainActivity.DisplayDensity * 28);

        }

        /// <summary>
        /// Only code 72 with exactly one result is handled, matching the single storage permission
        /// asked for in ImgCamera_Click; any other code or result count is ignored.
        /// </summary>
        public override void OnRequestPermissionsResult(int requestCode, string[] permissions, Permission[] grantResults)
        {
            if (requestCode == 72 && grantResults.Length == 1)
            {
                // Granted opens the same chooser with code 71; denied shows a toast and the pick
                // is dropped.
                if (grantResults[0] == Permission.Granted)
                {
                    Intent imageIntent = new Intent();
                    imageIntent.SetType("image/*");
                    imageIntent.SetAction(Intent.ActionGetContent);
                    StartActivityForResult(
                        Intent.CreateChooser(imageIntent, "تصویر را انتخاب کن"),
                        byte.Parse("71"));
                }
                else
                    GM.CustomToast(Activity, "اجازه دسترسی به گالری داده نشد!");
            }
        }

        /// <summary>
        /// After a successful pick (code 71) the image reaches ImageCroppActivity as a file path;
        /// other codes and cancelled picks do nothing beyond the base call.
        /// </summary>
        public override void OnActivityResult(int requestCode, [GeneratedEnum] Result resultCode, Intent data)
        {
            base.OnActivityResult(requestCode, resultCode, data);

            if (requestCode == 71 && resultCode == Result.Ok)
            {

                Intent intent = new Intent(Activity, typeof(ImageCroppActivity));
                // GM.GetPathToImage tries to turn the content Uri into a file path; a null or
                // empty result switches to copying the image into app files.
                string path = GM.GetPathToImage(Activity, data.Data);
                //On MIUI because of bad Content DataResolver, we can not load the image path.

                //convert stream to bitmap

                if (string.IsNullOrEmpty(path))
                {
                    // The image is read through the content resolver, decoded without density
                    // scaling because InScaled is false, and written to imgedittemp.png in app
                    // files; that temporary path is what the crop screen receives.
                    Bitmap bmp;
                    using (Stream stream = Activity.ContentResolver.OpenInputStream(data.Data))
                    {
                        BitmapFactory.Options BitmapOption = new BitmapFactory.Options();
                        BitmapOption.InScaled = false;
                        bmp = BitmapFactory.DecodeStream(stream, null, BitmapOption);
                    }
                    var FolderPath = Android.App.Application.Context.FilesDir.AbsolutePath;
                    var TempImagePath = System.IO.Path.Combine(FolderPath, "imgedittemp.png");

                    //Save into folder
                    GM.SaveImageInPath(bmp, FolderPath, "imgedittemp", Bitmap.CompressFormat.Png);
                    intent.PutExtra("ImagePath", TempImagePath);
                }
                else
                    intent.PutExtra("ImagePath", path);
                // As in the existing-cover branch, the crop is started on the host activity with
                // HubRequest.AlbumCover, so the cropped result is handled by the activity.
                Activity.StartActivityForResult(intent, (int)HubRequest.AlbumCover);
            }
        }

        /// <summary>
        /// Maps the active child's age to a slider position: whole weeks while under 8 weeks, 8 for
        /// the ninth week, then whole 30-day months plus 6, capped at 30; no child, or a birth date
        /// today or later, gives 0.
        /// </summary>
        private int GetSeekProgress()
        {
            if (MainActivity.ActiveChild != null)
            {
                var Days = DateTime.Today.Subtract(MainActivity.ActiveChild.Birthdate);
                // Days.Days is the count of whole days since birth; for example 20 days gives 20 /
                // 7 = 2, the third position.
                if (Days.Days > 0)
                {
                    if (Days.Days / 7 < 8)
                    {
                        return Days.Days / 7;
                    }
                    // Days 56 to 62 make exactly 8 whole weeks and return 8.
                    if (Days.Days / 7 == 8)
                    {
                        return 8;
                    }
                    // From day 63 on, k counts whole 30-day months: 63 days gives k = 2 and
                    // position 8, 100 days gives k = 3 and position 9, 365 days gives k = 12 and
                    // position 18.
                    var k = Days.Days / 30;
                    // At 720 days or more k reaches 24 and the position is clamped to 30; 700 days
                    // gives k = 23 and position 29.
                    if (k < 24)
                        return k + 6;
                    else
                    {
                        return 30;
                    }
                }
                else
                    return 0;
            }
            else
                return 0;
        }

        /// <summary>
        /// Redraws the whole screen for the active child: measurements first, then the slider at
        /// the child's age.
        /// </summary>
        public void Refresh()
        {
            UpdateLastChildInfo();
            var progress = GetSeekProgress();
            // Setting SeekBar.Progress to its current value raises no ProgressChanged, so in that
            // case the handler is called directly to make sure the age views are filled.
            if (seekbar.Progress == progress)
                Seekbar_ProgressChanged(seekbar, new SeekBar.ProgressChangedEventArgs(seekbar, progress, false));
            else
                seekbar.Progress = progress;
            Parentingchanged = false;
        }

        /// <summary>
        /// Fills the growth card with the newest stored height, weight and head size of the active
        /// child; with no active child it instead updates PInfo and closes the host activity.
        /// </summary>
        private void UpdateLastChildInfo()
        {
            // No active child: PInfo.Status becomes Provide and is saved to ZenvariaData.db before
            // the host activity finishes, and the return skips all view updates.
            if (MainActivity.ActiveChild == null)
            {
                MainActivity.PInfo.Status = (byte)EnumPersonalStatus.Provide;
                db.InsertOrUpdateTable(MainActivity.PInfo, "ZenvariaData.db");
                Activity.Finish();
                return;
            }

            tvChildGrowth1.Text = "نمودار های رشد " + MainActivity.ActiveChild.Name;
            var height = "";
            var weight = "";
            var head = "";
            // Rows are read newest first and each value comes from the newest row where it is not
            // null, so the three values can come from different rows; if the newest row holds only
            // a weight, height and head come from older rows.
            foreach (var item in db.GetChildMeasurement(MainActivity.ActiveChild.id).OrderByDescending(c => c.InputDate))
            {
                if (item.Head != null && string.IsNullOrEmpty(head))
                    head = FormatHelper.toPersianNumber(item.Head.ToString());
                if (item.Height != null && string.IsNullOrEmpty(height))
                    height = FormatHelper.toPersianNumber(item.Height.ToString());
                if (item.Weight != null && string.IsNullOrEmpty(weight))
                    weight = FormatHelper.toPersianNumber(item.Weight.ToString());

                // Scanning stops as soon as all three values are found.
                if (!string.IsNullOrEmpty(head) && !string.IsNullOrEmpty(weight) && !string.IsNullOrEmpty(height))
                    break;
            }
            // The no-data text is used only when no row had any of the three values, including
            // when the child has no rows at all.
            if (height == "" && weight == "" && head == "")
                tvChildGrowth2.Text = "هنوز مشخصات رشد " + MainActivity.ActiveChild.Name + " را وارد نکرده اید.";
            else
            {
                // A missing value shows as --- while a found one gets its unit appended.
                if (height == "")
                    height = "---";
                else
                    height += " سانتیمتر";
                if (weight == "")
                    weight = "---";
                else
                    weight += " کیلوگرم";
                if (head == "")
                    head = "---";
                else
                    head += " سانتیمتر";

                // All three parts are always shown side by side, separated by vertical bars, even
                // when some of them are ---.
                tvChildGrowth2.Text = "قد: " + height + " | " + "وزن: " + weight + " | " + "دور سر: " + head;
            }
        }
    }
}
