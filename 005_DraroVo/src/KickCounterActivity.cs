/*
 * Runs a two-hour kick-counting session. The first tap on the kick image starts a clock, and later
 * taps count kicks that are at least 20 seconds apart. A session ends at ten kicks, at the
 * two-hour mark, or when the user confirms finishing. A thread-pool timer ticks once a second and
 * passes each tick to the UI thread, where elapsed seconds count up and remaining seconds count
 * down to drive the circular bar and time label. Session state lives in static fields so it
 * outlives one activity instance, and OnCreate rebuilds the display from StartTime while a session
 * runs. Each ending saves a Kick record with an Id from SetKickId; a time-out reached while the
 * window is hidden is reported later by OnStart.
 */
using Android.App;
using Android.Content;
using Android.OS;
using AndroidX.AppCompat.App;
using Android.Views;
using Android.Views.Animations;
using Android.Widget;
using DraroVo.classes;
using DraroVo.Models;
using System;
using ImageViews.Rounded;
using Android.Renderscripts;
using Android.Graphics.Drawables;
using Android.Graphics.Drawables.Shapes;
using Android.Graphics;
using System.Linq;
using System.Collections.Generic;
using Newtonsoft.Json;
using SQLite;
using Android.Content.Res;
using AlertDialog = AndroidX.AppCompat.App.AlertDialog;

namespace DraroVo
{
    /// <summary>
    /// The screen is locked to portrait and uses the theme without the splash screen.
    /// </summary>
    [Activity(Label = "KickCounterActivity" , Theme = "@style/MyThemeWithoutSplash" , ScreenOrientation = Android.Content.PM.ScreenOrientation.Portrait)]
    public class KickCounterActivity : AppCompatActivity
    {
        /// <summary>
        /// Held static, together with circularbar, so the session code reaches the views of the
        /// most recent instance; both are reassigned each time OnCreate runs.
        /// </summary>
        static TextView tvTimeLeft;
        RoundedImageView imgKick;
        /// <summary>
        /// True from the first tap on the kick image until the session is saved or dismissed;
        /// OnCreate, BtFinish_Click and Rimg_Click branch on it.
        /// </summary>
        static bool started;
        /// <summary>
        /// Number of counted kicks in the running session, kept between 0 and 10: BtUndo_Click
        /// stops at 0 and SetKickCircle resets it to 0 when it reaches 10.
        /// </summary>
        static int KickCount;
        static ProgressBar circularbar;
        /// <summary>
        /// Seconds since the session started, counted up by each timer tick; the value 7200 marks
        /// the end of the window and makes HandleTimerCallback dispose the timer.
        /// </summary>
        int elapsedSeconds;
        Animation myAnim;
        /// <summary>
        /// Moment of the first tap; it feeds the start label, the restore of elapsed time in
        /// OnCreate, and the StartDate of the saved record.
        /// </summary>
        static DateTime StartTime;
        /// <summary>
        /// One timer per session, created on the first tap; the finish and ten-kick paths dispose
        /// it directly, and the time-out path disposes it on the tick after elapsedSeconds reaches
        /// 7200.
        /// </summary>
        static System.Threading.Timer timer;
        /// <summary>
        /// Ten markers that SetKickCircle fills from the first one onward, one per counted kick.
        /// </summary>
        View KickCircle1, KickCircle2, KickCircle3, KickCircle4, KickCircle5, KickCircle6, KickCircle7, KickCircle8, KickCircle9, KickCircle10;
        TextView tvTimeStart;
        /// <summary>
        /// Time of the last counted kick; a new tap counts only when 20 seconds or more have passed
        /// since this value.
        /// </summary>
        static DateTime LastKick;
        GeneralMethods GM = new GeneralMethods();
        Database db = new Database();
        /// <summary>
        /// Seconds left of the 7200-second window, counted down by each tick while elapsedSeconds
        /// counts up, and shown as circularbar.Progress.
        /// </summary>
        int remainingSeconds = 7200;
        /// <summary>
        /// Builder for whichever dialog was shown last; each dialog path creates a fresh one before
        /// use.
        /// </summary>
        static AlertDialog.Builder alert;
        /// <summary>
        /// Set by the final tick when the window is not showing, so OnStart can show the time-up
        /// dialog the next time the activity becomes visible.
        /// </summary>
        static bool FinishedStartedCounting;

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);

            SetContentView(Resource.Layout.activity_kick);

            circularbar = FindViewById<ProgressBar>(Resource.Id.circularbar);
            tvTimeLeft = FindViewById<TextView>(Resource.Id.tvTimeLeft);
            /*Handle timer part*/
            circularbar.Max = 7200; //Total seconds in two hours
            // Progress shows the time remaining, so a full bar means the whole two hours are left;
            // the ticks lower it toward 0.
            circularbar.Progress = 7200;
            circularbar.SecondaryProgress = 7200;
            
            ImageView imgbg = FindViewById<ImageView>(Resource.Id.imglayer);
            // The background is the painting resource blurred with radius 24 and drawn at half
            // opacity behind the controls.
            imgbg.SetImageBitmap(CreateBlurredImage(24));
            imgbg.Alpha = 0.5f;
            /*KickPart*/
            imgKick = FindViewById<RoundedImageView>(Resource.Id.imgKick);
            // Every tap goes to Rimg_Click, which either starts the session or tries to count a
            // kick.
            imgKick.Click += Rimg_Click;
            imgKick.Alpha = 0.9f;
            /*Animation Part*/
            myAnim = AnimationUtils.LoadAnimation(this, Resource.Animation.bounceEffect);
            MyBounceInterpolator interpolator = new MyBounceInterpolator(0.2, 20);
            myAnim.Interpolator = interpolator;
            /*Handling Circles*/
            KickCircle1 = FindViewById<View>(Resource.Id.KickCircle1);
            KickCircle2 = FindViewById<View>(Resource.Id.KickCircle2);
            KickCircle3 = FindViewById<View>(Resource.Id.KickCircle3);
            KickCircle4 = FindViewById<View>(Resource.Id.KickCircle4);
            KickCircle5 = FindViewById<View>(Resource.Id.KickCircle5);
            KickCircle6 = FindViewById<View>(Resource.Id.KickCircle6);
            KickCircle7 = FindViewById<View>(Resource.Id.KickCircle7);
            KickCircle8 = FindViewById<View>(Resource.Id.KickCircle8);
            KickCircle9 = FindViewById<View>(Resource.Id.KickCircle9);
            KickCircle10 = FindViewById<View>(Resource.Id.KickCircle10);
            /*Time Start*/
            tvTimeStart = FindViewById<TextView>(Resource.Id.tvTimeStart);
            //Button Section
            Button btUndo = FindViewById<Button>(Resource.Id.btUndo);
            Button btFinish = FindViewById<Button>(Resource.Id.btFinish);
            ImageButton btList = FindViewById<ImageButton>(Resource.Id.btList);
            ImageButton btVoiceCommand = FindViewById<ImageButton>(Resource.Id.btVoiceCommand);
            // The voice-command image button is wired to the help screen handler.
            btVoiceCommand.Click += BtHelp_Click;
            btList.Click += BtList_Click;
            btFinish.Click += BtFinish_Click;
            btUndo.Click += BtUndo_Click;
            
            /*Fragment Part*/
            var trans = SupportFragmentManager.BeginTransaction();
            ToolbarMainFragment tbh = new ToolbarMainFragment();
            // Adds the shared toolbar fragment into the toolbar container under the tag
            // ToolbarHealth.
            trans.Add(Resource.Id.toolbar_kickcounter, tbh, "ToolbarHealth");
            trans.Commit();

            // A session started by an earlier instance is still running, so the display is rebuilt
            // from the static StartTime and KickCount.
            if (started)
            {
                // The start label is filled again because this instance has a new view; the time
                // is shown as two-digit hour and minute.
                tvTimeStart.Text = "شروع در " + StartTime.Hour.ToString("D2") + ":" + StartTime.Minute.ToString("D2");
                TimeSpan duration = DateTime.Now.Subtract(StartTime);
                // The restore happens only inside the two-hour window. For example, a session
                // started 30 minutes ago gives 1800 elapsed and 5400 remaining seconds. At 7200 or
                // more, both fields keep their defaults of 0 and 7200.
                if((int)duration.TotalSeconds < 7200)
                {
                    elapsedSeconds = (int)duration.TotalSeconds;
                    remainingSeconds = 7200 - (int)duration.TotalSeconds;
                    SetKickCircle();
                }
            }
        }
        /// <summary>
        /// Opens HelpActivity with the HelpType extra set to KickCounter, so the help screen knows
        /// which topic to show.
        /// </summary>
        private void BtHelp_Click(object sender, EventArgs e)
        {
            var intent = new Intent(this, typeof(HelpActivity));
            intent.PutExtra("HelpType", "KickCounter");
            StartActivity(intent);
            OverridePendingTransition(Resource.Animation.pushDownInAnimation, Resource.Animation.push_down_out);
        }

        protected override void OnStart()
        {
            base.OnStart();
            
            // The final tick found the window hidden; the record is already saved, so this only
            // tells the user and offers the reset.
            if (FinishedStartedCounting)
            {
                // The flag is cleared first so a later OnStart does not show the dialog a second
                // time.
                FinishedStartedCounting = false;
                alert = new AlertDialog.Builder(this, Resource.Style.MyAlertDialogTheme);
                alert.SetMessage(GM.KindlyNameStartPersian + "، تعداد " + KickCount + " لگد در زمان دو ساعته ثبت گردید");
                alert.SetTitle("اتمام زمان شمارشگر");
                // Both buttons clear the static session state and the display; no record is
                // written here because the final tick already inserted it.
                alert.SetPositiveButton("فهمیدم!", (IntentSender, EventArgs) =>
                {
                    KickCount = 0;
                    started = false;
                    SetKickCircle();
                    tvTimeLeft.Text = "02:00:00";
                    circularbar.Progress = 7200;
                    tvTimeStart.Text = "در انتظار شروع";
                });
                alert.SetNeutralButton("فهرست ثبت شده ها", (IntentSender, EventArgs) =>
                {
                    KickCount = 0;
                    started = false;
                    SetKickCircle();
                    tvTimeLeft.Text = "02:00:00";
                    circularbar.Progress = 7200;
                    tvTimeStart.Text = "در انتظار شروع";
                    StartActivity(typeof(KickListActivity));
                    OverridePendingTransition(Resource.Animation.pushDownInAnimation, Resource.Animation.push_down_out);
                });
                // The dialog is not cancelable, so it can only close through one of its buttons,
                // and each button runs the reset.
                alert.SetCancelable(false);
                alert.SetIcon(Resource.Mipmap.icon);
                Dialog dialog = alert.Show();
                // The views are looked up after Show, when the dialog has built them; Button1,
                // Button2 and Button3 are Android's positive, negative and neutral button ids.
                TextView messageText = (TextView)dialog.FindViewById(Android.Resource.Id.Message);
                messageText.TextSize = 11;
                Button BtnPositive = (Button)dialog.FindViewById(Android.Resource.Id.Button1);
                Button BtnNegative = (Button)dialog.FindViewById(Android.Resource.Id.Button2);
                Button BtnNeutral = (Button)dialog.FindViewById(Android.Resource.Id.Button3);
                BtnPositive.TextSize = 12;
                BtnNegative.TextSize = 12;
                BtnNeutral.TextSize = 12;
                // The font is loaded from the app's assets and applied only to the message text;
                // the buttons keep their own font and get only the smaller size.
                Typeface font = Typeface.CreateFromAsset(Assets, "fonts/IRANSansMobile_Medium.ttf");
                messageText.SetTypeface(font, TypefaceStyle.Normal);
            }

            
        }
        /// <summary>
        /// Opens the saved-records list with the same push-down transition used by the dialogs.
        /// </summary>
        void BtList_Click(object sender, EventArgs e)
        {
            StartActivity(typeof(KickListActivity));
            OverridePendingTransition(Resource.Animation.pushDownInAnimation, Resource.Animation.push_down_out);
        }

        void BtFinish_Click(object sender, EventArgs e)
        {
            // Finishing needs a running session; before the first tap there is nothing to save.
            if (!started)
            {
                GM.CustomToast(this, "هنوز شمارشی آغاز نشده است");
                return;
            }
            // The end time is taken when the button is pressed, so the saved EndDate and the shown
            // duration leave out the time spent reading the dialog, while the timer keeps ticking
            // meanwhile.
            DateTime dtEnd = DateTime.Now;
            alert = new AlertDialog.Builder(this, Resource.Style.MyAlertDialogTheme);
            TimeSpan duration = dtEnd.Subtract(StartTime);
            var hrs = duration.Hours;
            var mnts = duration.Minutes;
            var scnd = duration.Seconds;
            // Zero parts are dropped from the message: 95 seconds gives Hours 0, Minutes 1,
            // Seconds 35, so the minutes-and-seconds text is chosen; under a minute only the
            // seconds are shown.
            if (hrs == 0)
            {
                if (mnts == 0)
                {
                    alert.SetMessage(GM.KindlyNameStartPersian + "، تعداد " + KickCount + " لگد در زمان " + scnd + " ثانیه شمارش شده است");
                }
                else
                {
                    alert.SetMessage(GM.KindlyNameStartPersian + "، تعداد " + KickCount + " لگد در زمان " + mnts + " دقیقه و " + scnd + " ثانیه شمارش شده است");
                }
            }
            else
            {
                alert.SetMessage(GM.KindlyNameStartPersian + "، تعداد " + KickCount + " لگد در زمان " + hrs + " ساعت و " + mnts + " دقیقه و " + scnd + " ثانیه شمارش شده است");
            }
            
            alert.SetTitle("درخواست پایان شمارشگر");
            alert.SetPositiveButton("پایان شمارش!", (IntentSender, EventArgs) =>
            {
                // Confirming stops the clock before anything is saved or reset.
                timer.Dispose();
                Kick kick = new Kick { StartDate = StartTime, EndDate = dtEnd, Count = KickCount };
                // The Id is assigned before the insert, because SetKickId picks it from the rows
                // already stored.
                SetKickId(ref kick);
                db.InserToTable(kick, "ZenvariaData.db");
                started = false;
                KickCount = 0;
                SetKickCircle();
                tvTimeLeft.Text = "02:00:00";
                circularbar.Progress = 7200;
                // Setting elapsedSeconds to 7200 puts HandleTimerCallback on its dispose branch if
                // it runs again.
                elapsedSeconds = 7200;
                tvTimeStart.Text = "در انتظار شروع";
            });
            // Continue only closes the dialog; the timer and the count carry on.
            alert.SetNegativeButton("ادامه شمارش", (IntentSender, EventArgs) =>
            {
                return;
            });
            // Opens the list without ending the session, so the count goes on in the background.
            alert.SetNeutralButton("فهرست ثبت شده ها", (IntentSender, EventArgs) =>
            {
                StartActivity(typeof(KickListActivity));
                OverridePendingTransition(Resource.Animation.pushDownInAnimation, Resource.Animation.push_down_out);
            });
            alert.SetIcon(Resource.Mipmap.icon);
            Dialog dialog = alert.Show();
            TextView messageText = (TextView)dialog.FindViewById(Android.Resource.Id.Message);
            messageText.TextSize = 11;
            Button BtnPositive = (Button)dialog.FindViewById(Android.Resource.Id.Button1);
            Button BtnNegative = (Button)dialog.FindViewById(Android.Resource.Id.Button2);
            Button BtnNeutral = (Button)dialog.FindViewById(Android.Resource.Id.Button3);
            BtnPositive.TextSize = 12;
            BtnNegative.TextSize = 12;
            BtnNeutral.TextSize = 12;
            Typeface font = Typeface.CreateFromAsset(Assets, "fonts/IRANSansMobile_Medium.ttf");
            messageText.SetTypeface(font, TypefaceStyle.Normal);
        }

        /// <summary>
        /// Removes the last counted kick and repaints the circles. LastKick stays unchanged, so the
        /// 20-second gap is still measured from the undone kick.
        /// </summary>
        void BtUndo_Click(object sender, EventArgs e)
        {
            if(KickCount > 0)
            {
                KickCount--;
                SetKickCircle();
            }
            else
            {
                GM.CustomToast(this, "هنوز هیچ لگدی را ثبت نکرده اید!");
            }
        }

        private void Rimg_Click(object sender, EventArgs e)
        {
            // When MainActivity.BanooAccess is false, the tap gets the same vibration and bounce
            // but leads to BlockAccesActivity instead of counting.
            if (MainActivity.BanooAccess)
            {
                if (!started)
                {
                    // The first tap only starts the clock and is not counted. LastKick is set 20
                    // seconds in the past, so the very next tap passes the gap check at once.
                    LastKick = DateTime.Now.AddSeconds(-20);
                    elapsedSeconds = 0;
                    remainingSeconds = 7200;
                    tvTimeStart.Text = "شروع در " + DateTime.Now.Hour.ToString("D2") + ":" + DateTime.Now.Minute.ToString("D2");
                    started = true;
                    StartTime = DateTime.Now;
                    // Due time 0 makes the first tick run at once; later ticks follow every 1000
                    // ms on a thread-pool thread.
                    timer = new System.Threading.Timer(HandleTimerCallback, 0, 0, 1000);
                }
                else
                {
                    // Enforces the minimum gap: with a kick counted at 10:00:00, a tap at 10:00:15
                    // is refused and a tap at 10:00:20 is counted.
                    if (DateTime.Now.Subtract(LastKick).TotalSeconds >= 20)
                    {
                        LastKick = DateTime.Now;
                        KickCount++;
                        SetKickCircle();
                    }
                    else
                    {
                        GM.CustomToast(this, "بین لگدها باید حداقل 20 ثانیه فاصله باشد");
                    }
                }
                // Vibration and bounce run on every tap while access is allowed, including refused
                // taps.
                Vibrator vibrator = (Vibrator)GetSystemService(Android.Content.Context.VibratorService);
                vibrator.Vibrate((long)200);
                imgKick.StartAnimation(myAnim);
            }
            else
            {
                Vibrator vibrator = (Vibrator)GetSystemService(Android.Content.Context.VibratorService);
                vibrator.Vibrate((long)200);
                imgKick.StartAnimation(myAnim);
                // The 700 ms wait happens on a pool thread so the bounce can play and the UI
                // thread is not blocked; the activity is then started back on the UI thread.
                System.Threading.ThreadPool.QueueUserWorkItem(state =>
                {
                    System.Threading.Thread.Sleep(700);
                    RunOnUiThread(() =>
                    {
                        StartActivity(typeof(BlockAccesActivity));
                    });
                });
                
            }
        }
        /// <summary>
        /// Timer callback that runs once a second on a thread-pool thread; all view and counter
        /// changes are passed to the UI thread.
        /// </summary>
        void HandleTimerCallback(object state)
        {
            // The check reads elapsedSeconds on the timer thread, while the increment happens in
            // the UI-thread lambda below.
            if (elapsedSeconds < 7200)
            {
                RunOnUiThread(() =>
                {
                    elapsedSeconds++;
                    remainingSeconds--;
                    // The bar falls one step per tick: after 60 ticks remainingSeconds is 7140 and
                    // the bar shows 7140 out of 7200.
                    circularbar.Progress = remainingSeconds;
                    tvTimeLeft.Text = GetTimeLeft(elapsedSeconds);
                    // The two-hour mark is reached: the session is saved here, whatever the count,
                    // before the user is told.
                    if (elapsedSeconds == 7200)
                    {
                        DateTime dtEnd = DateTime.Now;
                        Kick kick = new Kick { StartDate = StartTime, EndDate = dtEnd, Count = KickCount };
                        SetKickId(ref kick);
                        db.InserToTable(kick, "ZenvariaData.db");
                        // A dialog is shown only while the window is on screen; otherwise the
                        // result waits for OnStart.
                        if (this.Window.DecorView.RootView.IsShown)
                        {
                            alert = new AlertDialog.Builder(this, Resource.Style.MyAlertDialogTheme);
                            alert.SetMessage(GM.KindlyNameStartPersian + "، تعداد " + KickCount + " لگد در زمان دو ساعته ثبت گردید");
                            alert.SetTitle("اتمام زمان شمارشگر");
                            // The same two reset buttons as in OnStart, since either place may end
                            // up showing the time-up message.
                            alert.SetPositiveButton("فهمیدم!", (IntentSender, EventArgs) =>
                            {
                                KickCount = 0;
                                started = false;
                                SetKickCircle();
                                tvTimeLeft.Text = "02:00:00";
                                circularbar.Progress = 7200;
                                tvTimeStart.Text = "در انتظار شروع";
                            });
                            alert.SetNeutralButton("فهرست ثبت شده ها", (IntentSender, EventArgs) =>
                            {
                                KickCount = 0;
                                started = false;
                                SetKickCircle();
                                tvTimeLeft.Text = "02:00:00";
                                circularbar.Progress = 7200;
                                tvTimeStart.Text = "در انتظار شروع";
                                StartActivity(typeof(KickListActivity));
                                OverridePendingTransition(Resource.Animation.pushDownInAnimation, Resource.Animation.push_down_out);
                            });
                            alert.SetCancelable(false);
                            alert.SetIcon(Resource.Mipmap.icon);
                            Dialog dialog = alert.Show();
                            TextView messageText = (TextView)dialog.FindViewById(Android.Resource.Id.Message);
                            messageText.TextSize = 11;
                            Button BtnPositive = (Button)dialog.FindViewById(Android.Resource.Id.Button1);
                            Button BtnNegative = (Button)dialog.FindViewById(Android.Resource.Id.Button2);
                            Button BtnNeutral = (Button)dialog.FindViewById(Android.Resource.Id.Button3);
                            BtnPositive.TextSize = 12;
                            BtnNegative.TextSize = 12;
                            BtnNeutral.TextSize = 12;
                            Typeface font = Typeface.CreateFromAsset(Assets, "fonts/IRANSansMobile_Medium.ttf");
                            messageText.SetTypeface(font, TypefaceStyle.Normal);
                        }
                        else
                        {
                            // The record is already inserted, so OnStart only has to show the
                            // message and reset the session.
                            FinishedStartedCounting = true;
                        }
                    }
                });
            }
            else
            {
                // Runs on the tick after elapsedSeconds reaches 7200, stopping the timer that
                // started this session.
                timer.Dispose();
            }
        }

        /// <summary>
        /// Gives the new record the next Id by reading every stored Kick row. With stored Ids 0, 1
        /// and 4 the new Id is 5; with no rows it is 0.
        /// </summary>
        private void SetKickId(ref Kick kk)
        {
            var q = db.GetTableData<Kick>("ZenvariaData.db");
                int count = q.Count();
            // The highest Id is used, not the row count, so gaps in the Ids do not cause a
            // repeated Id.
            var lastKick = q.OrderByDescending(c => c.Id).FirstOrDefault();
            if(lastKick == null)
            {
                //New
                kk.Id = 0;
            }
            else
            {
                kk.Id = lastKick.Id + 1;
            }
        }

        /// <summary>
        /// Paints the ten markers from KickCount: the first KickCount are filled and the rest
        /// hollow. Any value outside 0 to 10 matches no case and leaves the markers unchanged.
        /// </summary>
        private void SetKickCircle()
        {
            switch (KickCount)
            {
                case 0:
                    KickCircle1.SetBackgroundResource(Resource.Drawable.hollowcircle);
                    KickCircle2.SetBackgroundResource(Resource.Drawable.hollowcircle);
                    KickCircle3.SetBackgroundResource(Resource.Drawable.hollowcircle);
                    KickCircle4.SetBackgroundResource(Resource.Drawable.hollowcircle);
                    KickCircle5.SetBackgroundResource(Resource.Drawable.hollowcircle);
                    KickCircle6.SetBackgroundResource(Resource.Drawable.hollowcircle);
                    KickCircle7.SetBackgroundResource(Resource.Drawable.hollowcircle);
                    KickCircle8.SetBackgroundResource(Resource.Drawable.hollowcircle);
                    KickCircle9.SetBackgroundResource(Resource.Drawable.hollowcircle);
                    KickCircle10.SetBackgroundResource(Resource.Drawable.hollowcircle);
                    break;
                case 1:
                    KickCircle1.SetBackgroundResource(Resource.Drawable.defaultcircle);
                    KickCircle2.SetBackgroundResource(Resource.Drawable.hollowcircle);
                    KickCircle3.SetBackgroundResource(Resource.Drawable.hollowcircle);
                    KickCircle4.SetBackgroundResource(Resource.Drawable.hollowcircle);
                    KickCircle5.SetBackgroundResource(Resource.Drawable.hollowcircle);
                    KickCircle6.SetBackgroundResource(Resource.Drawable.hollowcircle);
                    KickCircle7.SetBackgroundResource(Resource.Drawable.hollowcircle);
                    KickCircle8.SetBackgroundResource(Resource.Drawable.hollowcircle);
                    KickCircle9.SetBackgroundResource(Resource.Drawable.hollowcircle);
                    KickCircle10.SetBackgroundResource(Resource.Drawable.hollowcircle);
                    break;
                case 2:
                    KickCircle1.SetBackgroundResource(Resource.Drawable.defaultcircle);
                    KickCircle2.SetBackgroundResource(Resource.Drawable.defaultcircle);
                    KickCircle3.SetBackgroundResource(Resource.Drawable.hollowcircle);
                    KickCircle4.SetBackgroundResource(Resource.Drawable.hollowcircle);
                    KickCircle5.SetBackgroundResource(Resource.Drawable.hollowcircle);
                    KickCircle6.SetBackgroundResource(Resource.Drawable.hollowcircle);
                    KickCircle7.SetBackgroundResource(Resource.Drawable.hollowcircle);
                    KickCircle8.SetBackgroundResource(Resource.Drawable.hollowcircle);
                    KickCircle9.SetBackgroundResource(Resource.Drawable.hollowcircle);
                    KickCircle10.SetBackgroundResource(Resource.Drawable.hollowcircle);
                    break;
                case 3:
                    KickCircle1.SetBackgroundResource(Resource.Drawable.defaultcircle);
                    KickCircle2.SetBackgroundResource(Resource.Drawable.defaultcircle);
                    KickCircle3.SetBackgroundResource(Resource.Drawable.defaultcircle);
                    KickCircle4.SetBackgroundResource(Resource.Drawable.hollowcircle);
                    KickCircle5.SetBackgroundResource(Resource.Drawable.hollowcircle);
                    KickCircle6.SetBackgroundResource(Resource.Drawable.hollowcircle);
                    KickCircle7.SetBackgroundResource(Resource.Drawable.hollowcircle);
                    KickCircle8.SetBackgroundResource(Resource.Drawable.hollowcircle);
                    KickCircle9.SetBackgroundResource(Resource.Drawable.hollowcircle);
                    KickCircle10.SetBackgroundResource(Resource.Drawable.hollowcircle);
                    break;
                case 4:
                    KickCircle1.SetBackgroundResource(Resource.Drawable.defaultcircle);
                    KickCircle2.SetBackgroundResource(Resource.Drawable.defaultcircle);
                    KickCircle3.SetBackgroundResource(Resource.Drawable.defaultcircle);
                    KickCircle4.SetBackgroundResource(Resource.Drawable.defaultcircle);
                    KickCircle5.SetBackgroundResource(Resource.Drawable.hollowcircle);
                    KickCircle6.SetBackgroundResource(Resource.Drawable.hollowcircle);
                    KickCircle7.SetBackgroundResource(Resource.Drawable.hollowcircle);
                    KickCircle8.SetBackgroundResource(Resource.Drawable.hollowcircle);
                    KickCircle9.SetBackgroundResource(Resource.Drawable.hollowcircle);
                    KickCircle10.SetBackgroundResource(Resource.Drawable.hollowcircle);
                    break;
                case 5:
                    KickCircle1.SetBackgroundResource(Resource.Drawable.defaultcircle);
                    KickCircle2.SetBackgroundResource(Resource.Drawable.defaultcircle);
                    KickCircle3.SetBackgroundResource(Resource.Drawable.defaultcircle);
                    KickCircle4.SetBackgroundResource(Resource.Drawable.defaultcircle);
                    KickCircle5.SetBackgroundResource(Resource.Drawable.defaultcircle);
                    KickCircle6.SetBackgroundResource(Resource.Drawable.hollowcircle);
                    KickCircle7.SetBackgroundResource(Resource.Drawable.hollowcircle);
                    KickCircle8.SetBackgroundResource(Resource.Drawable.hollowcircle);
                    KickCircle9.SetBackgroundResource(Resource.Drawable.hollowcircle);
                    KickCircle10.SetBackgroundResource(Resource.Drawable.hollowcircle);
                    break;
                case 6:
                    KickCircle1.SetBackgroundResource(Resource.Drawable.defaultcircle);
                    KickCircle2.SetBackgroundResource(Resource.Drawable.defaultcircle);
                    KickCircle3.SetBackgroundResource(Resource.Drawable.defaultcircle);
                    KickCircle4.SetBackgroundResource(Resource.Drawable.defaultcircle);
                    KickCircle5.SetBackgroundResource(Resource.Drawable.defaultcircle);
                    KickCircle6.SetBackgroundResource(Resource.Drawable.defaultcircle);
                    KickCircle7.SetBackgroundResource(Resource.Drawable.hollowcircle);
                    KickCircle8.SetBackgroundResource(Resource.Drawable.hollowcircle);
                    KickCircle9.SetBackgroundResource(Resource.Drawable.hollowcircle);
                    KickCircle10.SetBackgroundResource(Resource.Drawable.hollowcircle);
                    break;
                case 7:
                    KickCircle1.SetBackgroundResource(Resource.Drawable.defaultcircle);
                    KickCircle2.SetBackgroundResource(Resource.Drawable.defaultcircle);
                    KickCircle3.SetBackgroundResource(Resource.Drawable.defaultcircle);
                    KickCircle4.SetBackgroundResource(Resource.Drawable.defaultcircle);
                    KickCircle5.SetBackgroundResource(Resource.Drawable.defaultcircle);
                    KickCircle6.SetBackgroundResource(Resource.Drawable.defaultcircle);
                    KickCircle7.SetBackgroundResource(Resource.Drawable.defaultcircle);
                    KickCircle8.SetBackgroundResource(Resource.Drawable.hollowcircle);
                    KickCircle9.SetBackgroundResource(Resource.Drawable.hollowcircle);
                    KickCircle10.SetBackgroundResource(Resource.Drawable.hollowcircle);
                    break;
                case 8:
                    KickCircle1.SetBackgroundResource(Resource.Drawable.defaultcircle);
                    KickCircle2.SetBackgroundResource(Resource.Drawable.defaultcircle);
                    KickCircle3.SetBackgroundResource(Resource.Drawable.defaultcircle);
                    KickCircle4.SetBackgroundResource(Resource.Drawable.defaultcircle);
                    KickCircle5.SetBackgroundResource(Resource.Drawable.defaultcircle);
                    KickCircle6.SetBackgroundResource(Resource.Drawable.defaultcircle);
                    KickCircle7.SetBackgroundResource(Resource.Drawable.defaultcircle);
                    KickCircle8.SetBackgroundResource(Resource.Drawable.defaultcircle);
                    KickCircle9.SetBackgroundResource(Resource.Drawable.hollowcircle);
                    KickCircle10.SetBackgroundResource(Resource.Drawable.hollowcircle);
                    break;
                case 9:
                    KickCircle1.SetBackgroundResource(Resource.Drawable.defaultcircle);
                    KickCircle2.SetBackgroundResource(Resource.Drawable.defaultcircle);
                    KickCircle3.SetBackgroundResource(Resource.Drawable.defaultcircle);
                    KickCircle4.SetBackgroundResource(Resource.Drawable.defaultcircle);
                    KickCircle5.SetBackgroundResource(Resource.Drawable.defaultcircle);
                    KickCircle6.SetBackgroundResource(Resource.Drawable.defaultcircle);
                    KickCircle7.SetBackgroundResource(Resource.Drawable.defaultcircle);
                    KickCircle8.SetBackgroundResource(Resource.Drawable.defaultcircle);
                    KickCircle9.SetBackgroundResource(Resource.Drawable.defaultcircle);
                    KickCircle10.SetBackgroundResource(Resource.Drawable.hollowcircle);
                    break;
                case 10:
                    KickCircle1.SetBackgroundResource(Resource.Drawable.defaultcircle);
                    KickCircle2.SetBackgroundResource(Resource.Drawable.defaultcircle);
                    KickCircle3.SetBackgroundResource(Resource.Drawable.defaultcircle);
                    KickCircle4.SetBackgroundResource(Resource.Drawable.defaultcircle);
                    KickCircle5.SetBackgroundResource(Resource.Drawable.defaultcircle);
                    KickCircle6.SetBackgroundResource(Resource.Drawable.defaultcircle);
                    KickCircle7.SetBackgroundResource(Resource.Drawable.defaultcircle);
                    KickCircle8.SetBackgroundResource(Resource.Drawable.defaultcircle);
                    KickCircle9.SetBackgroundResource(Resource.Drawable.defaultcircle);
                    KickCircle10.SetBackgroundResource(Resource.Drawable.defaultcircle);
                    // Reaching ten kicks ends the session at once: the timer stops, the record is
                    // saved, and the state is reset before the success dialog is built.
                    DateTime dtEnd = DateTime.Now;
                    timer.Dispose();
                    Kick kick = new Kick { StartDate = StartTime, EndDate = dtEnd, Count = KickCount };
                    SetKickId(ref kick);
                    db.InserToTable(kick, "ZenvariaData.db");
                    started = false;
                    KickCount = 0;
                    // The recursive call sees KickCount at 0 and hollows all ten markers; it ends
                    // there because the zero case does not recurse.
                    SetKickCircle();
                    tvTimeLeft.Text = "02:00:00";
                    circularbar.Progress = 7200;
                    // Setting elapsedSeconds to 7200 puts HandleTimerCallback on its dispose
                    // branch if it runs again.
                    elapsedSeconds = 7200;
                    tvTimeStart.Text = "در انتظار شروع";
                    alert = new AlertDialog.Builder(this, Resource.Style.MyAlertDialogTheme);
                    // dtEnd was taken before the reset, so the duration still measures from the
                    // session's StartTime; the same zero-part dropping as in BtFinish_Click
                    // applies.
                    TimeSpan duration = dtEnd.Subtract(StartTime);
                    var hrs = duration.Hours;
                    var mnts = duration.Minutes;
                    var scnd = duration.Seconds;
                    if (hrs == 0)
                    {
                        if(mnts == 0)
                        {
                            alert.SetMessage(GM.KindlyNameStartPersian + "، شمارش 10 لگد در مدت زمان " + scnd + " ثانیه با موفقیت به انجام رسید");
                        }
                        else
                        {
                            alert.SetMessage(GM.KindlyNameStartPersian + "، شمارش 10 لگد در مدت زمان " + mnts + " دقیقه و " + scnd + " ثانیه با موفقیت به انجام رسید");
                        }
                    }
                    else
                    {
                        alert.SetMessage(GM.KindlyNameStartPersian + "، شمارش 10 لگد در مدت زمان " + hrs + " ساعت و " + mnts + " دقیقه و " + scnd + " ثانیه با موفقیت به انجام رسید");
                    }

                    alert.SetTitle("انجام صحیح شمارشگر لگد");
                    // The state is already reset, so the positive button only closes the dialog;
                    // the neutral button opens the list.
                    alert.SetPositiveButton("فهمیدم!", (IntentSender, EventArgs) =>
                    {
                        return;
                    });
                    alert.SetNeutralButton("فهرست ثبت شده ها", (IntentSender, EventArgs) =>
                    {
                        StartActivity(typeof(KickListActivity));
                        OverridePendingTransition(Resource.Animation.pushDownInAnimation, Resource.Animation.push_down_out);
                    });
                    alert.SetIcon(Resource.Mipmap.icon);
                    Dialog dialog = alert.Show();
                    TextView messageText = (TextView)dialog.FindViewById(Android.Resource.Id.Message);
                    messageText.TextSize = 11;
                    Button BtnPositive = (Button)dialog.FindViewById(Android.Resource.Id.Button1);
                    Button BtnNegative = (Button)dialog.FindViewById(Android.Resource.Id.Button2);
                    Button BtnNeutral = (Button)dialog.FindViewById(Android.Resource.Id.Button3);
                    BtnPositive.TextSize = 12;
                    BtnNegative.TextSize = 12;
                    BtnNeutral.TextSize = 12;
                    Typeface font = Typeface.CreateFromAsset(Assets, "fonts/IRANSansMobile_Medium.ttf");
                    messageText.SetTypeface(font, TypefaceStyle.Normal);
                    break;
            }
        }

        /// <summary>
        /// Turns elapsed seconds into an hours:minutes:seconds countdown of the 7200-second window.
        /// For 1 elapsed second, 7199 left gives 1 hour, a remainder of 3599, then 59 minutes and
        /// 59 seconds, which is "01:59:59".
        /// </summary>
        string GetTimeLeft(int TotalSecond)
        {
            int timeLeft = 7200 - TotalSecond;
            // Integer division gives whole hours; min holds the seconds left after those hours,
            // which are split into minutes and seconds below.
            int hour = timeLeft / 3600;
            int min = timeLeft % 3600;
            int timeLeftHour = min / 60;
            int timeLeftHourMin = min % 60;
            // A negative timeLeft, meaning more than 7200 elapsed seconds, resets the bar and
            // start label and shows the full two hours.
            if (timeLeft >= 0)
            {
                return hour.ToString("D2") + ":" + timeLeftHour.ToString("D2") + ":" + timeLeftHourMin.ToString("D2");
            }
            else
            {
                circularbar.Progress = 7200;
                tvTimeStart.Text = "در انتظار شروع";
                return "02:00:00";
            }
        }
        /// <summary>
        /// This Method used to blurring image
        /// </summary>
        private Bitmap CreateBlurredImage(int radius)
        {
            // Load a clean bitmap and work from that.
            Bitmap originalBitmap = BitmapFactory.DecodeResource(Resources, Resource.Mipmap.PregBGPainting);

            // Create another bitmap that will hold the results of the filter.
            Bitmap blurredBitmap = Bitmap.CreateBitmap(originalBitmap);

            // Create the Renderscript instance that will do the work.
            var rs = RenderScript.Create(this);

            // Allocate memory for Renderscript to work with
            var input = Allocation.CreateFromBitmap(rs, originalBitmap, Allocation.MipmapControl.MipmapFull, AllocationUsage.Script);
            // The output allocation uses the input's type, so it has the same size and pixel
            // format and can be copied into blurredBitmap.
            var output = Allocation.CreateTyped(rs, input.Type);

            // Load up an instance of the specific script that we want to use.
            var script = ScriptIntrinsicBlur.Create(rs, Android.Renderscripts.Element.U8_4(rs));
            // ScriptIntrinsicBlur accepts radii above 0 and up to 25, so the 24 passed by OnCreate
            // is near the strongest blur it allows.
            script.SetInput(input);

            // Set the blur radius
            script.SetRadius(radius);

            // Start the ScriptIntrinisicBlur
            script.ForEach(output);

            // Copy the output to the blurred bitmap
            output.CopyTo(blurredBitmap);
            // Returns the blurred copy; originalBitmap is only read by the script.
            return blurredBitmap;
        }
    }
}
