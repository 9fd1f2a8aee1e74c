/*
 * Drives password recovery in three server-checked steps. First, an identifier is sent and the
 * server replies with the account's username while a code goes to the phone. Next, the
 * six-character code is verified. Last, a new password of at least five characters is submitted.
 * Each request runs on the thread pool, and its string reply ("1", "0", "-1" or other) is applied
 * on the UI thread by switching which fields and buttons are visible. The static username and
 * ExpectingSMS outlive a single activity instance, so reopening the screen while a code is pending
 * jumps straight to code entry.
 */
using Android.App;
using Android.Content;
using Android.Graphics;
using Android.OS;
using Android.Runtime;
using Android.Text;
using Android.Views;
using Android.Views.InputMethods;
using Android.Widget;
using AndroidX.AppCompat.App;
using DraroVo.classes;
using System;
using System.Net.Http;
using System.Threading;

namespace DraroVo
{
    [Activity(Label = "ForgotLoginInfoActivity")]
    public class ForgotLoginInfoActivity : AppCompatActivity
    {
        EditText etUsername, etCode, etNewPass;
        Button btConfirm, btSend, btChangePass;
        TextView tvLoginResult, tvSendingCodeMessage;
        LinearLayout linear1;
        ScrollView scroll1;
        Android.Views.InputMethods.InputMethodManager imm;

        GeneralMethods GM = new GeneralMethods();
        /// <summary>
        /// Holds the username returned by the first step. The verification call, the password
        /// change call and the login handoff all read it. Because it is static, it survives the
        /// activity being recreated and is not cleared by the back button.
        /// </summary>
        static string username = "";
        /// <summary>
        /// Set to true once a code has been sent, and cleared by a successful password change or by
        /// the back button. OnCreate reads it to restore the code-entry layout.
        /// </summary>
        public static bool ExpectingSMS = false;
        Button btEnter;
        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            imm = (InputMethodManager)GetSystemService(Context.InputMethodService);
            SetContentView(Resource.Layout.layoutForgotLoginInfo);

            ImageButton ibtnBack = FindViewById<ImageButton>(Resource.Id.ibtnBack);
            scroll1 = FindViewById<ScrollView>(Resource.Id.scroll1);

            btEnter = FindViewById<Button>(Resource.Id.btEnter);
            btEnter.Click += BtEnter_Click;
            btConfirm = FindViewById<Button>(Resource.Id.btConfirm);
            btSend = FindViewById<Button>(Resource.Id.btSend);

            etUsername = FindViewById<EditText>(Resource.Id.etUsername);
            etCode = FindViewById<EditText>(Resource.Id.etCode);
            etNewPass = FindViewById<EditText>(Resource.Id.etNewPass);
            // Resource hints are applied only above API level 20. If applying them throws, the
            // fields get a dark gray hint color instead.
            if ((int)Build.VERSION.SdkInt > 20)
            {

                try
                {
                    etUsername.SetHint(Resource.String.EmailUsernamePhone);
                    etCode.SetHint(Resource.String.SMSReceivedFromZenvaria);
                    etNewPass.SetHint(Resource.String.NewPassword);
                }
                catch
                {
                    etUsername.SetHintTextColor(Android.Graphics.Color.DarkGray);
                    etCode.SetHintTextColor(Android.Graphics.Color.DarkGray);
                    etNewPass.SetHintTextColor(Android.Graphics.Color.DarkGray);
                }

            }
            // Only the code field gets this font; the other fields keep the layout's typeface.
            Typeface tfNormal = Typeface.CreateFromAsset(Assets, "fonts/IRANSansMobile_Medium.ttf");
            etCode.SetTypeface(tfNormal, TypefaceStyle.Normal);

            btChangePass    = FindViewById<Button>(Resource.Id.btChange);
            tvLoginResult   = FindViewById<TextView>(Resource.Id.tvLoginResult);
            tvSendingCodeMessage = FindViewById<TextView>(Resource.Id.tvSendingCodeMessage);
            linear1 = FindViewById<LinearLayout>(Resource.Id.linear1);

            btConfirm.Click += BtConfirm_Click;
            ibtnBack.Click += Btback_Click;
            btSend.Click += BtSend_Click;
            btChangePass.Click += BtChangePass_Click;

            // The soft keyboard opens with the screen so typing can start at once.
            Window.SetSoftInputMode(SoftInput.StateVisible);
            // Restores the code step after a recreation: the identifier field and confirm button
            // are hidden, and an empty result line replaces any earlier message.
            if(ExpectingSMS)
            {
                btConfirm.Visibility = ViewStates.Gone;
                btSend.Visibility = ViewStates.Visible;
                etUsername.Visibility = ViewStates.Gone;
                etCode.Visibility = ViewStates.Visible;
                tvLoginResult.Text = "";
                scroll1.FullScroll(FocusSearchDirection.Down);
            }

        }

        /// <summary>
        /// Hands the recovered username to the login screen as the "username" extra. This activity
        /// stays on the back stack.
        /// </summary>
        private void BtEnter_Click(object sender, EventArgs e)
        {
            Intent intent = new Intent(this, typeof(LoginActivity));
            intent.PutExtra("username", username);
            StartActivity(intent);

        }

        protected override void OnStart()
        {
            base.OnStart();

        }

        private void BtChangePass_Click(object sender, EventArgs e)
        {

            imm.HideSoftInputFromWindow(etNewPass.WindowToken, 0);

            // Passwords shorter than five characters never reach the server. For example, "abcd"
            // (4) only shows the length message.
            if (etNewPass.Length() >= 5)
            {
                ThreadPool.QueueUserWorkItem(_ =>
                {
                    string reply;
                    // Any exception becomes "-1", so a thrown network error takes the same
                    // diagnostic path as a server-reported failure.
                    try { reply = APIMethodes.shared.ForgetPasswordChangePassword(username, etCode.Text, etNewPass.Text); }
                    catch { reply = "-1"; }

                    RunOnUiThread(() =>
                    {
                        // Success hides the inputs and the explanatory text and shows the enter
                        // button. It also clears ExpectingSMS so a later visit starts from the
                        // identifier step.
                        if (reply == "1")
                        {
                            tvLoginResult.Text = "تغییر رمز با موفقیت انجام شد، با این اطلاعات کاربری به اپلیکیشن اوما وارد شوید.";
                            tvSendingCodeMessage.Visibility = ViewStates.Gone;
                            linear1.Visibility = ViewStates.Gone;
                            btEnter.Visibility = ViewStates.Visible;
                            ExpectingSMS = false;
                        }
                        else if (reply == "0")
                            tvLoginResult.Text = "مشکلی در اعتبارسنجی شما پیش آمده است، دوباره اقدام نمایید.";
                        else if (reply == "-1")
                        {
                            InternetConnection();
                            scroll1.FullScroll(FocusSearchDirection.Down);
                        }
                        else
                            GM.CustomToast(this, "پاسخ نامعتبر از سرور دریافت شد.");
                    });

                });
            }
            else
            {
                tvLoginResult.Text = "رمز عبور باید حداقل ۵ حرف باشد.";
            }

        }

        private void BtSend_Click(object sender, EventArgs e)
        {
            imm.HideSoftInputFromWindow(etCode.WindowToken, 0);

            // Only a code of exactly six characters is sent. Any other length just hides the
            // keyboard, with no message.
            if (etCode.Length() == 6)
            {
                ThreadPool.QueueUserWorkItem(_ =>
                {
                    string reply;
                    try { reply = APIMethodes.shared.ForgotPasswordVerification(username, etCode.Text); }
                    catch { reply = "-1"; }

                    RunOnUiThread(() =>
                    {
                        // A verified code swaps the code input for the new-password input and
                        // shows the username the server returned.
                        if (reply == "1")
                        {
                            etNewPass.Visibility = ViewStates.Visible;
                            btChangePass.Visibility = ViewStates.Visible;
                            etCode.Visibility = ViewStates.Gone;
                            btSend.Visibility = ViewStates.Gone;
                            tvSendingCodeMessage.Text = "نام کاربری شما " + username + " است، لطفاً رمز عبور جدید خود را وارد نمایید.";
                            tvLoginResult.Text = "";
                        }
                        else if (reply == "0")
                        {
                            etNewPass.Visibility = ViewStates.Gone;
                            btChangePass.Visibility = ViewStates.Gone;
                            etCode.Visibility = ViewStates.Visible;
                            btSend.Visibility = ViewStates.Visible;
                            tvLoginResult.Text = "کد وارد شده اشتباه اشت، لطفاً با دقت وارد نمایید.";
                            scroll1.FullScroll(FocusSearchDirection.Down);
                        }
                        else if (reply == "-1")
                        {
                            etNewPass.Visibility = ViewStates.Gone;
                            btChangePass.Visibility = ViewStates.Gone;
                            etCode.Visibility = ViewStates.Visible;
                            btSend.Visibility = ViewStates.Visible;
                            InternetConnection();
                            scroll1.FullScroll(FocusSearchDirection.Down);
                        }
                        else
                        {
                            InternetConnection();
                            scroll1.FullScroll(FocusSearchDirection.Down);
                        }
                    });
                });

            }
        }

        private void BtConfirm_Click(object sender, EventArgs e)
        {
            // An empty identifier stops here with a prompt, before any background work is queued.
            if (etUsername.Length() == 0)
            {
                tvLoginResult.Text = "نام کاربری، ایمیل و یا شماره همراه خود را وارد نمایید.";
                imm.HideSoftInputFromWindow(etUsername.WindowToken, 0);
                return;
            }

            ThreadPool.QueueUserWorkItem(_ =>
            {
                // The status text is posted first so it appears while the blocking ForgotPassword
                // call below is running.
                RunOnUiThread(() =>
                {
                    tvLoginResult.Text = "در حال ارسال اطلاعات ...";
                    imm.HideSoftInputFromWindow(etUsername.WindowToken, 0);
                });

                // ارتباط با سرور اوما برای بازیابی اطلاعات ورود
                string reply = APIMethodes.shared.ForgotPassword(etUsername.Text);

                //نمایش جواب در واسط کاربری
                RunOnUiThread(() =>
                {
                    // The new-password controls are hidden on every reply, since only a verified
                    // code may reveal them.
                    etNewPass.Visibility = ViewStates.Gone;
                    btChangePass.Visibility = ViewStates.Gone;

                    if (reply == "0")
                    {
                        btConfirm.Visibility = ViewStates.Visible;
                        // Invisible rather than Gone keeps the send button's space in the layout.
                        btSend.Visibility = ViewStates.Invisible;
                        etUsername.Visibility = ViewStates.Visible;
                        etCode.Visibility = ViewStates.Gone;
                        tvLoginResult.Text = "فردی با اطلاعات کاربری وارد شده یافت نشد، درصورتیکه پیش از این عضوی از اوما هستید، اطلاعات خود را بصورت صحیح وارد نمایید.";
                        scroll1.FullScroll(FocusSearchDirection.Down);
                    }
                    else if (reply == "-1")
                    {
                        btConfirm.Visibility = ViewStates.Visible;
                        btSend.Visibility = ViewStates.Invisible;
                        etUsername.Visibility = ViewStates.Visible;
                        etCode.Visibility = ViewStates.Gone;
                        InternetConnection();
                        scroll1.FullScroll(FocusSearchDirection.Down);
                    }
                    else if (reply.Length < 40)
                    {
                        tvSendingCodeMessage.Text = "کد اعتبار سنجی ارسال شده به گوشی خود را وارد نموده و سپس تأیید نمایید.";
                        btConfirm.Visibility = ViewStates.Gone;
                        btSend.Visibility = ViewStates.Visible;
                        etUsername.Visibility = ViewStates.Gone;
                        etCode.Visibility = ViewStates.Visible;
                        username = reply;
                        ExpectingSMS = true;
                        tvLoginResult.Text = "";
                        scroll1.FullScroll(FocusSearchDirection.Down);

                    }
                    else
                    {
                        btConfirm.Visibility = ViewStates.Visible;
                        btSend.Visibility = ViewStates.Invisible;
                        etUsername.Visibility = ViewStates.Visible;
                        etCode.Visibility = ViewStates.Gone;
                        InternetConnection();
                        scroll1.FullScroll(FocusSearchDirection.Down);
                    }

                });

            });

        }

        /// <summary>
        /// Turns a failed request into one of three messages. No internet gives a message to check
        /// the phone's connection. Internet without a server connection gives a message to try
        /// again later. Both connected gives a plain retry message. IsConnectedShowMessage is false
        /// so that the helper reports state without a message of its own, and the result is read
        /// straight after Execute.
        /// </summary>
        void InternetConnection()
        {
            GeneralMethods.ConnectToZenvariaServer connectToZenvariaServer = new GeneralMethods.ConnectToZenvariaServer(this)
            {
                IsConnectedShowMessage = false
            };
            connectToZenvariaServer.Execute("");
            if (connectToZenvariaServer.InternetConnection)
            {
                if (connectToZenvariaServer.Connected.Value)// ارتباط با سرور اوما
                    tvLoginResult.Text = "لطفاً دوباره سعی نمایید.";
                else
                    tvLoginResult.Text = "ارتباط با سرو اوما برقرا نیست اندکی بعد دوباره سعی نمایید.";
            }
            else
                tvLoginResult.Text = "ارتباط با اینترنتِ گوشی خود را بررسی نمایید.";
        }

        /// <summary>
        /// Goes back with a slide-out animation and clears ExpectingSMS, so the next visit starts
        /// at the identifier step. The stored username is kept.
        /// </summary>
        private void Btback_Click(object sender, EventArgs e)
        {
            OnBackPressed();
            OverridePendingTransition(Resource.Animation.enter_from_left, Resource.Animation.exit_to_right);
            ExpectingSMS = false;
        }
    }
}
