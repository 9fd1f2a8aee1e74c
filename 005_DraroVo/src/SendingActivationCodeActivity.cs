/*
 * Entry of the code sent by SMS. The extra SendingCodeType says what the code is for:
 * "LoginActivation" (LoginActivity: username, password, deviceandroidid) → APIMethodes.ActivateLogin, which
 * stores the login bundle as a full login does; RegisterActivation (ActiveActivity: the registration form)
 * → APIMethodes.ValidateRegisterationCode, which stores the new profile. Either way the hub opens in a
 * fresh task. "GoMainActivity" alone (after a full login) goes straight to the hub. The
 * extra Message is the text shown above the code field.
 */
using System;
using System.Threading;
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.OS;
using Android.Views;
using Android.Views.InputMethods;
using Android.Widget;
using AndroidX.AppCompat.App;
using DraroVo.classes;

namespace DraroVo
{
    [Activity(Label = "کد فعالسازی", ScreenOrientation = ScreenOrientation.Portrait, WindowSoftInputMode = SoftInput.AdjustResize)]
    public class SendingActivationCodeActivity : AppCompatActivity
    {
        public const string LoginActivation = "LoginActivation", RegisterActivation = "RegisterActivation", GoMainActivity = "GoMainActivity";
        EditText etActivationCode;
        TextView tvCodeResult;
        Button btSendCode;
        string codeType;

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            codeType = Intent.GetStringExtra("SendingCodeType");
            if (codeType != LoginActivation && codeType != RegisterActivation)
            {
                OpenHub();
                return;
            }
            SetContentView(Resource.Layout.layoutSendingActivationCode);
            etActivationCode = FindViewById<EditText>(Resource.Id.etActivationCode);
            tvCodeResult = FindViewById<TextView>(Resource.Id.tvCodeResult);
            btSendCode = FindViewById<Button>(Resource.Id.btSendCode);
            var message = Intent.GetStringExtra("Message");
            if (!string.IsNullOrEmpty(message))
                FindViewById<TextView>(Resource.Id.tvCodeMessage).Text = message;
            tvCodeResult.Visibility = ViewStates.Gone;
            btSendCode.Click += BtSendCode_Click;
            FindViewById<LinearLayout>(Resource.Id.llback).Click += (s, e) =>
            {
                OnBackPressed();
                OverridePendingTransition(Resource.Animation.slide_in, Resource.Animation.slide_out);
            };
        }

        /// <summary>The hub in a fresh task: the entrance, login and registration screens below are closed.</summary>
        void OpenHub()
        {
            StartActivity(new Intent(this, typeof(MainActivity)).AddFlags(ActivityFlags.NewTask | ActivityFlags.ClearTask));
            Finish();
        }

        void ShowResult(string text)
        {
            tvCodeResult.Text = text;
            tvCodeResult.Visibility = ViewStates.Visible;
        }

        string Extra(string name) => Intent.GetStringExtra(name) ?? "";

        private void BtSendCode_Click(object sender, EventArgs e)
        {
            ((InputMethodManager)GetSystemService(Context.InputMethodService)).HideSoftInputFromWindow(etActivationCode.WindowToken, 0);
            string code = etActivationCode.Text.toEnglishNumber().Trim();
            // Codes are 6 digits, as on the password-recovery screen; anything else is not sent.
            if (code.Length != 6)
            {
                ShowResult(GetString(Resource.String.acct_code_length));
                return;
            }
            btSendCode.Enabled = false;
            ShowResult("ارسال اطلاعات به سرور اوما...");
            ThreadPool.QueueUserWorkItem(_ =>
            {
                int result = codeType == LoginActivation
                    ? APIMethodes.shared.ActivateLogin(Extra("username"), Extra("deviceandroidid"), code, Extra("password"))
                    : APIMethodes.shared.ValidateRegisterationCode(code, Extra("firstname"), Extra("lastname"), Extra("username"), Extra("mobile"),
                        Extra("password"), Extra("serialnumber"), Extra("deviceandroidid"), Extra("introducer"), Extra("email"));
                RunOnUiThread(() =>
                {
                    btSendCode.Enabled = true;
                    if (result == 1)
                        OpenHub();
                    else
                        ShowResult(GetString(result == -1 ? Resource.String.acct_wrong_code : result == -2 ? Resource.String.acct_code_rejected : Resource.String.acct_server_error));
                });
            });
        }
    }
}
