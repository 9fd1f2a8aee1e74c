/*
 * Shows one step of a child growth timeline. An integer step taken from the launching Intent
 * selects an illustration, height and weight ranges for boys or girls, two heading texts and a
 * stored HTML description. OnCreate binds the views and calls Seekbar_ProgressChanged once. That
 * method fills the views from a switch over steps 0 to 30, builds most headings from the step
 * number, then reads the description for the same step from the local database. If no row is
 * stored, a loading dialog stays up while a thread-pool worker calls
 * APIMethodes.shared.GetChildMonths, reads the database again and renders the result back on the
 * UI thread. Gender comes from the static MainActivity.ActiveChild, so that child must be
 * reachable when this activity opens.
 */
using Android.App;
using Android.Content;
using Android.Webkit;
using AndroidX.AppCompat.App;
using Android.OS;
using Android.Widget;
using RadioGroup = Android.Widget.RadioGroup;
using DraroVo.Models;
using DraroVo.classes;
using DraroVo.classes.Requests;
using Color = Android.Graphics.Color;
using Path = System.IO.Path;
using AlertDialog = AndroidX.AppCompat.App.AlertDialog;
using AndroidX.SwipeRefreshLayout.Widget;
using DialogFragment = AndroidX.Fragment.App.DialogFragment;
using Fragment = AndroidX.Fragment.App.Fragment;
using FragmentManager = AndroidX.Fragment.App.FragmentManager;
using FragmentTransaction = AndroidX.Fragment.App.FragmentTransaction;
using System;
using System.IO;

namespace DraroVo
{
    /// <summary>
    /// The Activity attribute registers this class in the generated Android manifest, and its Label
    /// becomes the screen title.
    /// </summary>
    [Activity(Label = "رشد نوزاد در اوما")]
    public class ChildMonthByMonthActivity : AppCompatActivity
    {
        GeneralMethods GM = new GeneralMethods();       
        /// <summary>
        /// One database handle per activity instance. GetChildMonth is called through it on the UI
        /// thread and again from the worker thread after the fetch.
        /// </summary>
        Database db = new Database();
        ImageView imgMonth;
        /// <summary>
        /// tvMounth holds the main heading and tvMounth2 the subheading. The switch and the
        /// arithmetic branches in Seekbar_ProgressChanged both write these, and tvHeight and
        /// tvWeight receive the gender-specific ranges.
        /// </summary>
        TextView tvMounth,tvMounth2 ,tvHeight, tvWeight;
        private WebView webview1;
        
        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            SetContentView(Resource.Layout.childmonth);

            tvMounth = FindViewById<TextView>(Resource.Id.tvMounth);
            tvMounth2 = FindViewById<TextView>(Resource.Id.tvMounth2);
            tvHeight = FindViewById<TextView>(Resource.Id.tvHeight);
            tvWeight = FindViewById<TextView>(Resource.Id.tvWeight);
            imgMonth = FindViewById<ImageView>(Resource.Id.imgMonth);
            webview1 = FindViewById<WebView>(Resource.Id.webview1);
           
            // The back area is the only handler wired here. It closes the activity with a custom
            // transition.
            LinearLayout LinearBack = FindViewById<LinearLayout>(Resource.Id.LinearBackDown);
            LinearBack.Click += LinearBackDown_Click;

            // A missing extra gives -1. That value matches no switch case, but it still enters the
            // num < 8 branch, so the headings use NumberToSmallLetter(0) and GetChildMonth(-1) is
            // queried.
            int progress = Intent.GetIntExtra("Progress", -1);
            // All view content is filled synchronously here before OnCreate returns. Only the
            // fallback fetch path finishes later.
            Seekbar_ProgressChanged(progress);


            try
            {
                // Clips the image to its outline, for example a rounded background shape. Any
                // exception from this call is caught and ignored, so OnCreate always completes.
                imgMonth.ClipToOutline = true;
            }
            catch (Exception ex)
            {

            }
        }


        private void LinearBackDown_Click(object sender, EventArgs e)
        {
            Finish();
            // OverridePendingTransition has to be called right after Finish so that Android uses
            // these two animations for the exit instead of the default transition.
            OverridePendingTransition(Resource.Animation.mover, Resource.Animation.mover2);
        }

        /// <summary>
        /// Maps a step number to content. Steps 0 to 7 are weeks one to eight, steps 8 to 17 and 19
        /// to 29 are month ranges, step 18 is the one-year view and step 30 is the two-year view.
        /// Example: num = 8 shows the month1 image, and the heading reads "2 to 3" months because
        /// it uses 8-6 and 8-5.
        /// </summary>
        private void Seekbar_ProgressChanged(int num)
        {
            // Each case sets only the image and the two range texts. Steps 18 and 30 also set both
            // headings. Any value outside 0 to 30 matches no case, so the image and ranges keep
            // whatever the layout defines.
            switch (num)
            {

                case 0:
                    imgMonth.SetImageResource(Resource.Drawable.week1);               

                    // Every case uses the same test. Gender equal to true selects the first pair
                    // of ranges, and any other value selects the second pair. The strings are
                    // fixed display text, with centimetres for height and kilograms for weight.
                    if (MainActivity.ActiveChild.Gender==true)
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
                    imgMonth.SetImageResource(Resource.Drawable.week2);
                    
                    if (MainActivity.ActiveChild.Gender==true)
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
                    imgMonth.SetImageResource(Resource.Drawable.week3);
                   
                     if (MainActivity.ActiveChild.Gender==true)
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
                    imgMonth.SetImageResource(Resource.Drawable.week4);
                    
                     if (MainActivity.ActiveChild.Gender==true)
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
                    imgMonth.SetImageResource(Resource.Drawable.week5);
                    
                     if (MainActivity.ActiveChild.Gender==true)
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
                    imgMonth.SetImageResource(Resource.Drawable.week6);
                    
                     if (MainActivity.ActiveChild.Gender==true)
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
                    imgMonth.SetImageResource(Resource.Drawable.week7);
                    
                     if (MainActivity.ActiveChild.Gender==true)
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
                    imgMonth.SetImageResource(Resource.Drawable.week8);
                    
                     if (MainActivity.ActiveChild.Gender==true)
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
                // From step 8 onward the images switch from weekly to monthly artwork. The heading
                // for this step comes from the num < 18 branch below, not from the case.
                case 8:
                    imgMonth.SetImageResource(Resource.Drawable.month1);
                    
                     if (MainActivity.ActiveChild.Gender==true)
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
                    imgMonth.SetImageResource(Resource.Drawable.month3);
                    
                     if (MainActivity.ActiveChild.Gender==true)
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
                    imgMonth.SetImageResource(Resource.Drawable.month6);
                    
                     if (MainActivity.ActiveChild.Gender==true)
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
                    imgMonth.SetImageResource(Resource.Drawable.month7);
                    
                     if (MainActivity.ActiveChild.Gender==true)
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
                    imgMonth.SetImageResource(Resource.Drawable.month8);
                    
                     if (MainActivity.ActiveChild.Gender==true)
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
                    imgMonth.SetImageResource(Resource.Drawable.month9);
                    
                     if (MainActivity.ActiveChild.Gender==true)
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
                    imgMonth.SetImageResource(Resource.Drawable.month10);
                    
                     if (MainActivity.ActiveChild.Gender==true)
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
                    imgMonth.SetImageResource(Resource.Drawable.month11);
                    
                     if (MainActivity.ActiveChild.Gender==true)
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
                    imgMonth.SetImageResource(Resource.Drawable.month12);
                    
                     if (MainActivity.ActiveChild.Gender==true)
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
                    imgMonth.SetImageResource(Resource.Drawable.month13);
                    
                     if (MainActivity.ActiveChild.Gender==true)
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
                // Step 18 writes its own headings here because both arithmetic branches below skip
                // it: num < 18 is false and num > 18 is false. Those branches leave tvMounth and
                // tvMounth2 as set here.
                case 18:
                    imgMonth.SetImageResource(Resource.Drawable.month24);
                    
                     if (MainActivity.ActiveChild.Gender==true)
                    {
                        tvHeight.Text = "71.3 تا 80.2 سانتیمتر";
                        tvWeight.Text = "7.8 تا 11.8 کیلوگرم";
                    }
                    else
                    {
                        tvHeight.Text = "69.2 تا 78.9 سانتیمتر";
                        tvWeight.Text = "7.1 تا 11.3 کیلوگرم";
                    }
                    
                    tvMounth.Text = "رشد کودک در یک سالگی";
                    if (MainActivity.ActiveChild.Gender==true)
                    {               
                        tvMounth2.Text = "کودک پسر یک ساله";
                    }
                    else
                    {                  
                        tvMounth2.Text = "کودک دختر یک ساله";
                    }                   
                    break;
                case 19:
                    imgMonth.SetImageResource(Resource.Drawable.month14);
                    
                     if (MainActivity.ActiveChild.Gender==true)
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
                    imgMonth.SetImageResource(Resource.Drawable.month15);
                    
                     if (MainActivity.ActiveChild.Gender==true)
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
                    imgMonth.SetImageResource(Resource.Drawable.month16);
                    
                     if (MainActivity.ActiveChild.Gender==true)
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
                    imgMonth.SetImageResource(Resource.Drawable.month17);
                    
                     if (MainActivity.ActiveChild.Gender==true)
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
                    imgMonth.SetImageResource(Resource.Drawable.month18);
                    
                     if (MainActivity.ActiveChild.Gender==true)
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
                    imgMonth.SetImageResource(Resource.Drawable.month19);
                    
                     if (MainActivity.ActiveChild.Gender==true)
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
                    imgMonth.SetImageResource(Resource.Drawable.month20);
                    
                     if (MainActivity.ActiveChild.Gender==true)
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
                    imgMonth.SetImageResource(Resource.Drawable.month21);
                    
                     if (MainActivity.ActiveChild.Gender==true)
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
                    imgMonth.SetImageResource(Resource.Drawable.month22);
                    
                     if (MainActivity.ActiveChild.Gender==true)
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
                    imgMonth.SetImageResource(Resource.Drawable.month23);
                    
                     if (MainActivity.ActiveChild.Gender==true)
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
                    imgMonth.SetImageResource(Resource.Drawable.month24);
                    
                     if (MainActivity.ActiveChild.Gender==true)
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
                // Step 30 also writes its own headings, because the last branch below requires num
                // < 30.
                case 30:
                    imgMonth.SetImageResource(Resource.Drawable.year2);
                    
                     if (MainActivity.ActiveChild.Gender==true)
                    {
                        tvHeight.Text = "82.1 تا 93.6 سانتیمتر";
                        tvWeight.Text = "9.8 تا 15.1 کیلوگرم";
                    }
                    else
                    {
                        tvHeight.Text = "80.3 تا 92.5 سانتیمتر";
                        tvWeight.Text = "9.2 تا 14.6 کیلوگرم";
                    }
                    tvMounth.Text = "رشد کودک در دو سالگی";
                    if (MainActivity.ActiveChild.Gender==true)
                    {
                        tvMounth2.Text = "کودک پسر دو ساله";
                    }
                    else
                    {
                        tvMounth2.Text = "کودک دختر دو ساله";
                    }
                    break;
            }

            // Week headings count from one. num 0 gives week NumberToSmallLetter(1) and num 7
            // gives week 8. Both headings use the same num + 1 value.
            if (num < 8) {
                tvMounth.Text = "رشد نوزاد در " + GM.NumberToSmallLetter((num + 1)) + " هفتگی";
                if (MainActivity.ActiveChild.Gender==true)
                {
                    tvMounth2.Text = "نوزاد پسر " + GM.NumberToSmallLetter((num + 1)) + " هفته";
                }
                else
                {                   
                    tvMounth2.Text = "نوزاد دختر " + GM.NumberToSmallLetter((num + 1)) + " هفته";
                }
            } else if (num < 18) {
                // The whole sentence goes through FormatHelper.toPersianNumber after
                // concatenation, so it receives the integer bounds as well. Example: num 8 gives
                // "2 to 3" and num 17 gives "11 to 12". The subheading uses only the lower bound,
                // num - 6, passed to NumberToSmallLetter.
                tvMounth.Text = FormatHelper.toPersianNumber("رشد نوزاد در " + (num - 6) + " تا " + (num - 5) + " ماهگی");
                if (MainActivity.ActiveChild.Gender==true)
                {
                    tvMounth2.Text = "نوزاد پسر  " + GM.NumberToSmallLetter((num - 6)) + " ماهه";
                }
                else
                {
                    tvMounth2.Text = "نوزاد دختر  " + GM.NumberToSmallLetter((num - 6)) + " ماهه";
                }

            } else if (num > 18 && num < 30)
            {
                // Same offsets as the infant branch, continued past the one-year step. num 19
                // gives "13 to 14" and num 29 gives "23 to 24". The wording switches from the
                // infant noun to the child noun. Values above 30 reach no branch, so the headings
                // stay at their layout text.
                tvMounth.Text = FormatHelper.toPersianNumber("رشد کودک در " + (num - 6) + " تا " + (num - 5) + " ماهگی");
                if (MainActivity.ActiveChild.Gender==true)
                {
                    tvMounth2.Text = "کودک پسر " + GM.NumberToSmallLetter((num - 6)) + " ماهه";
                }
                else
                {
                    tvMounth2.Text = "کودک دختر " + GM.NumberToSmallLetter((num - 6)) + " ماهه";
                }

            }
            // The description is keyed by the same step number as the switch. A null result sends
            // control to the loading-and-fetch path below instead of rendering now.
            ChildMonth itm = db.GetChildMonth(num);
            if (itm != null)
            {
                var st1 = "<html><head><style type=\"text/css\"> h3{color: #9671b1;} @font-face {font-family: MyFont;src: url(\"file:///android_asset/fonts/IRANSansMobile_Medium.ttf\")}body {line-height:1.9; font-family: MyFont;font-size: 12px;text-align: justify; direction:rtl;} a{text-decoration: none; color: #cc0071} </style></head><body>";
                
                var st3 = "</body></html>";

                // The description is concatenated unescaped, so any HTML tags it contains are
                // rendered as markup.
                var st2 = itm.Description;

                // A null base URL and a null history URL are passed, and the string is declared as
                // UTF-8 HTML so the Persian text decodes correctly.
                webview1.LoadDataWithBaseURL(null, st1 + st2 + st3, "text/html", "UTF-8", null);

                // JavaScript is switched on only after the first load. The identical page is then
                // loaded again, so this second load runs with scripts enabled.
                webview1.Settings.JavaScriptEnabled = true;
                webview1.LoadDataWithBaseURL(null, st1 + st2 + st3, "text/html", "UTF-8", null);
            }
            else
            {
                
                // Builds a dialog from the loading_child_month layout. Because it is cancelable,
                // the user can dismiss it with back, but the worker below still runs and still
                // calls Dismiss when it finishes.
                AlertDialog.Builder deleteDialog = new AlertDialog.Builder(this);
                deleteDialog.SetCancelable(true);
                deleteDialog.SetView(Resource.Layout.loading_child_month);

                // Create and Show run on the UI thread before the worker is queued, so the dialog
                // is visible while the fetch runs.
                AlertDialog dialog = deleteDialog.Create();
                dialog.Show();


                 // The fetch and the second database read run on a thread-pool thread so the UI
                 // thread is not blocked. The lambda captures num, dialog and the activity itself.
                 System.Threading.ThreadPool.QueueUserWorkItem(o => { 
                    // The worker waits for this call to return. The database is then read again,
                    // so the re-read can only see rows that exist by the time the call completes.
                    DraroVo.classes.APIMethodes.shared.GetChildMonths();
                     DraroVo.Models.ChildMonth childmonth = db.GetChildMonth(num);
                     // Android views may be touched only from the UI thread, so the dialog and the
                     // WebView are updated inside RunOnUiThread.
                     this.RunOnUiThread(() => { 

                      // The dialog closes whether or not a row was found. If the row is still
                      // null, the WebView stays empty and nothing is retried.
                      dialog.Dismiss();

      if (childmonth!= null)
            {
                // Same page wrapper as above, but with a 13px body font. This path never sets
                // JavaScriptEnabled, and the page is loaded only once.
                var st1 = "<html><head><style type=\"text/css\"> h3{color: #9671b1;} @font-face {font-family: MyFont;src: url(\"file:///android_asset/fonts/IRANSansMobile_Medium.ttf\")}body {line-height:1.9; font-family: MyFont;font-size: 13px;text-align: justify; direction:rtl;} a{text-decoration: none; color: #cc0071} </style></head><body>";
                
                var st3 = "</body></html>";

                var st2 = childmonth.Description;

                webview1.LoadDataWithBaseURL(null, st1 + st2 + st3, "text/html", "UTF-8", null);
               
            }
                     
                     });
                });
              
            }
        }
              

        /// <summary>
        /// Appends the given text to childmonth.html in the app's internal files directory. Because
        /// the append flag is true, each call adds to the end of the file and earlier content is
        /// never truncated.
        /// </summary>
        private void Savemonthfile(string st)
        {
            // The using block disposes the writer, which flushes the text and closes the file even
            // if Write throws.
            using (StreamWriter writer = new StreamWriter(Path.Combine(Application.Context.FilesDir.AbsolutePath, "childmonth.html"), true))
            {
                writer.Write(st);
            }
        }
    }

    /// <summary>
    /// Keeps link navigation inside the same WebView when an instance is attached with
    /// SetWebViewClient.
    /// </summary>
    public class MyWebViewClient : WebViewClient
    {
        /// <summary>
        /// Loads the requested URL in the same view. Returning true tells the WebView that the app
        /// has handled the navigation itself, so it is not passed to another app such as a browser.
        /// </summary>
        public override bool ShouldOverrideUrlLoading(WebView view, string url)
        {
            view.LoadUrl(url);
            return true;
        }
    }

}
