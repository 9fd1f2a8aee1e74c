/*
 * Registration (started by EnteranceActivity's btActive). The form takes first and
 * last name, username, mobile, password, e-mail and introducer, checks them as the app's other forms do
 * (required fields, an 11-digit mobile starting 09, a password of at least 5 characters, a well-formed
 * e-mail when one is given) and sends them with the device's Android ID to RegisterFreeUserApp. Replies
 * 4, 3, 2 and 1 mean a code was sent: the code screen opens with the form and the server's greeting;
 * any other reply shows its message under the form.
 */
using System;
using System.Text.RegularExpressions;
using System.Threading;
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.OS;
using Android.Text;
using Android.Views;
using Android.Views.InputMethods;
using Android.Widget;
using AndroidX.AppCompat.App;
using DraroVo.classes;

namespace DraroVo
{
    /// <summary>
    /// Portrait only. AdjustResize shrinks the layout when the keyboard opens, so the scroll view
    /// can still reach the lower fields and the result line.
    /// </summary>
    [Activity(Label = "ثبت نام", ScreenOrientation = ScreenOrientation.Portrait, WindowSoftInputMode = SoftInput.AdjustResize)]
    public class ActiveActivity : AppCompatActivity
    {
        /// <summary>
        /// Used here only for the toast after a code is sent.
        /// </summary>
        GeneralMethods GM = new GeneralMethods();
        EditText etFirstName, etLastName, etUsername, etMobile, etPassword, etEmail, etIntroducer;
        TextView tvActiveResult;
        ScrollView scrollActive;
        Button btRegister;
        /// <summary>
        /// False at start, so the password begins hidden; the eye toggles it.
        /// </summary>
        bool showPass;

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            SetContentView(Resource.Layout.layoutActive);

            scrollActive = FindViewById<ScrollView>(Resource.Id.scrollActive);
            etFirstName = FindViewById<EditText>(Resource.Id.etFirstName);
            etLastName = FindViewById<EditText>(Resource.Id.etLastName);
            etUsername = FindViewById<EditText>(Resource.Id.etUsername);
            etMobile = FindViewById<EditText>(Resource.Id.etMobile);
            etPassword = FindViewById<EditText>(Resource.Id.etPassword);
            etEmail = FindViewById<EditText>(Resource.Id.etEmail);
            etIntroducer = FindViewById<EditText>(Resource.Id.etIntroducer);
            tvActiveResult = FindViewById<TextView>(Resource.Id.tvActiveResult);
            btRegister = FindViewById<Button>(Resource.Id.btRegister);
            ImageView imgShowPassword = FindViewById<ImageView>(Resource.Id.imgShowPassword);
            // Hidden until Validate or the server has something to show.
            tvActiveResult.Visibility = ViewStates.Gone;

            btRegister.Click += BtRegister_Click;
            // Back returns to the previous screen with a fade.
            FindViewById<LinearLayout>(Resource.Id.llback).Click += (s, e) =>
            {
                OnBackPressed();
                OverridePendingTransition(Resource.Animation.fadein, Resource.Animation.fadeout);
            };
            FindViewById<LinearLayout>(Resource.Id.llGoLogin).Click += (s, e) =>
            {
                // Finish removes this form, so pressing Back on the login screen does not return
                // to it.
                StartActivity(typeof(LoginActivity));
                Finish();
            };
            // The same eye as the login screen's.
            imgShowPassword.Click += (s, e) =>
            {
                showPass = !showPass;
                // Both branches keep ClassText; only the variation switches between visible and
                // masked.
                etPassword.InputType = InputTypes.ClassText | (showPass ? InputTypes.TextVariationVisiblePassword : InputTypes.TextVariationPassword);
                imgShowPassword.SetImageResource(showPass ? Resource.Drawable.eye_on_icon : Resource.Drawable.eye_opened_icon);
                // Puts the cursor back at the end, since changing InputType can move it.
                etPassword.SetSelection(etPassword.Text.Length);
            };
        }

        /// <summary>The first failing check's message, with the error shown on its field; null when the form is valid.</summary>
        string Validate()
        {
            (EditText field, bool bad, int message)[] checks =
            {
                (etFirstName, etFirstName.Text.Trim() == "", Resource.String.acct_need_firstname),
                (etLastName, etLastName.Text.Trim() == "", Resource.String.acct_need_lastname),
                (etUsername, etUsername.Text.Trim() == "", Resource.String.acct_need_username),
                // '#' would split the server's sign-in reply; 3 to 30 characters, no spaces.
                (etUsername, !Regex.IsMatch(etUsername.Text.Trim(), @"^[^\s#]{3,30}$"), Resource.String.acct_bad_username),
                (etMobile, !Regex.IsMatch(etMobile.Text.toEnglishNumber().Trim(), "^09[0-9]{9}$"), Resource.String.acct_bad_mobile),
                (etPassword, etPassword.Length() < 5, Resource.String.acct_short_password),
                (etEmail, etEmail.Text.Trim() != "" && !Regex.IsMatch(etEmail.Text.Trim(), @"^([\w\.\-]+)@([\w\-]+)((\.(\w){2,3})+)$"), Resource.String.acct_bad_email),
            };
            // Clears every error first, so a field fixed since the last try loses its old mark.
            foreach (var c in checks)
                c.field.Error = null;
            // Checks run in array order and the first bad one wins. Username appears twice, so an
            // empty username reports acct_need_username, not acct_bad_username. Example: mobile
            // 0912345678 has ten digits, fails ^09[0-9]{9}$ and reports acct_bad_mobile; an empty
            // e-mail passes.
            foreach (var c in checks)
                if (c.bad)
                {
                    c.field.Error = GetString(c.message);
                    // The field's error text doubles as the message shown under the form.
                    return c.field.Error;
                }
            // Every check passed.
            return null;
        }

        void ShowResult(string text)
        {
            tvActiveResult.Text = text;
            tvActiveResult.Visibility = ViewStates.Visible;
            // Scrolls down so the result, which sits below the form, comes into view.
            scrollActive.FullScroll(FocusSearchDirection.Down);
        }

        private void BtRegister_Click(object sender, EventArgs e)
        {
            // Closes the keyboard first so it does not cover the result.
            var imm = (InputMethodManager)GetSystemService(Context.InputMethodService);
            imm.HideSoftInputFromWindow(btRegister.WindowToken, 0);
            var error = Validate();
            if (error != null)
            {
                ShowResult(error);
                return;
            }

            // Read on the UI thread before the worker starts, since views must not be touched from
            // the pool thread. The password is not trimmed, and serial is always empty.
            string first = etFirstName.Text.Trim(), last = etLastName.Text.Trim(), user = etUsername.Text.Trim(),
                mobile = etMobile.Text.toEnglishNumber().Trim(), password = etPassword.Text, email = etEmail.Text.Trim(),
                introducer = etIntroducer.Text.Trim(), serial = "";
            // Sent with the form and passed on to the code screen.
            string androidId = Android.Provider.Settings.Secure.GetString(ContentResolver, Android.Provider.Settings.Secure.AndroidId);
            // Disabled until a reply arrives, so a second tap cannot send the form twice.
            btRegister.Enabled = false;
            ShowResult("ارسال اطلاعات به سرور اوما...");

            // The server call runs on a pool thread so the UI stays responsive.
            ThreadPool.QueueUserWorkItem(_ =>
            {
                // The int is the reply code; message carries the server's text.
                int result = APIMethodes.shared.RegisterFreeUserApp(first, last, user, mobile, password, serial, androidId, introducer, email, out string message);
                // View changes go back to the UI thread.
                RunOnUiThread(() =>
                {
                    // Re-enabled on every reply, whether it succeeds or not.
                    btRegister.Enabled = true;
                    // 4 new user, 3 web user, 2 re-activation, 1 active on another phone: a code was sent.
                    if (result >= 1 && result <= 4)
                    {
                        // Hides the old result before leaving this screen.
                        tvActiveResult.Visibility = ViewStates.Gone;
                        var intent = new Intent(this, typeof(SendingActivationCodeActivity));
                        // Tells the code screen this is a registration; the extras below hand it
                        // the whole form.
                        intent.PutExtra("SendingCodeType", SendingActivationCodeActivity.RegisterActivation);
                        intent.PutExtra("firstname", first);
                        intent.PutExtra("lastname", last);
                        intent.PutExtra("username", user);
                        intent.PutExtra("mobile", mobile);
                        intent.PutExtra("password", password);
                        intent.PutExtra("email", email);
                        intent.PutExtra("introducer", introducer);
                        intent.PutExtra("serialnumber", serial);
                        intent.PutExtra("deviceandroidid", androidId);
                        // The server's greeting, followed by the prompt to enter the code.
                        intent.PutExtra("Message", message + GetString(Resource.String.acct_enter_code));
                        StartActivity(intent);
                        GM.CustomToast(this, "کدفعالسازی برای شما ارسال گردید");
                    }
                    else
                        ShowResult(message == "" ? GetString(Resource.String.acct_server_error) : message);
                });
            });
        }
    }
}
