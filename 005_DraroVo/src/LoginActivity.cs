/*
 * Takes a username and password, sends them with the device's Android ID to the server, and turns
 * the reply code into an on-screen message or a move to activation-code entry or the main screen.
 * BtEnter_Click starts a server reachability check whose callback reports connectivity problems.
 * At the same time it runs the login call on a thread-pool thread. The shared registrationDone
 * flag stops the connectivity message from being written once the login reply has arrived. Replies
 * are handled on the UI thread, where the '#'-separated fields fill the intent for the
 * activation-code screen.
 */
using System;
using System.Threading;
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.Graphics;
using Android.OS;
using Android.Text;
using Android.Views;
using Android.Views.InputMethods;
using Android.Widget;
using AndroidX.AppCompat.App;
using DraroVo.classes;
using AndroidX.AppCompat.Widget;
using Android.Provider;

namespace DraroVo
{
	[Activity(Label = "LoginActivity", ScreenOrientation = ScreenOrientation.Portrait, WindowSoftInputMode = SoftInput.AdjustResize)]
	public class LoginActivity : AppCompatActivity
	{
		GeneralMethods GM = new GeneralMethods();
		EditText etUsername;
		EditText etPassword;
		TextView tvLoginResult;		
		ScrollView scrollView1;
		/// <summary>
		/// Starts false, so the password begins hidden; each tap on the eye icon flips it.
		/// </summary>
		bool showPass;
		protected override void OnCreate(Bundle savedInstanceState)
		{
			base.OnCreate(savedInstanceState);
			SetContentView(Resource.Layout.layout_login);

			Button btenter = FindViewById<Button>(Resource.Id.btenter);
			etUsername = FindViewById<EditText>(Resource.Id.username);
			etPassword = FindViewById<EditText>(Resource.Id.password);
			ImageView imgShowPassword = FindViewById<ImageView>(Resource.Id.imgShowPassword);

			// A username passed in the intent pre-fills the field; null or empty leaves the
			// layout's default.
			var username = Intent.GetStringExtra("username");
			if (!string.IsNullOrEmpty(username))
			{
				etUsername.Text = username;
			}
			
			scrollView1 = FindViewById<ScrollView>(Resource.Id.scrollView1);
			tvLoginResult = FindViewById<TextView>(Resource.Id.tvLoginResult);
						//show forget password component
			LinearLayout llForgotUserInfo = FindViewById<LinearLayout>(Resource.Id.llForgotUserInfo);
			//end show
                        
            LinearLayout llback = FindViewById<LinearLayout>(Resource.Id.llback);
			tvLoginResult.Visibility = ViewStates.Gone;
			llForgotUserInfo.Click += LinearForgotUserInfo_Click;
			llback.Click += BtBack_Click;
			btenter.Click += BtEnter_Click;
			
			// Only above API level 20; if setting the hint from resources throws, the hint colour
			// is changed instead.
			if ((int)Build.VERSION.SdkInt > 20)
			{
				try
				{
					etUsername.SetHint(Resource.String.enterusernameoremail);
				}
				catch
				{
					etUsername.SetHintTextColor(Android.Graphics.Color.DarkGray);
				}
			}
			
			imgShowPassword.Click += (a, b) =>
			{
				showPass = !showPass;
				if (showPass)
				{
					// Both variants keep ClassText, so only the masking changes, not the keyboard
					// type.
					etPassword.InputType = InputTypes.ClassText | InputTypes.TextVariationVisiblePassword;
					imgShowPassword.SetImageResource(Resource.Drawable.eye_on_icon);
				}
				else
				{
					etPassword.InputType = InputTypes.ClassText | InputTypes.TextVariationPassword;
					imgShowPassword.SetImageResource(Resource.Drawable.eye_opened_icon);
				}
				// Puts the cursor back at the end of the text after the input type change.
				etPassword.SetSelection(etPassword.Text.Length);
			};
		}

		private void LinearForgotUserInfo_Click(object sender, EventArgs e)
		{
			StartActivity(typeof(ForgotLoginInfoActivity));
		    OverridePendingTransition(Resource.Animation.slide_in2, Resource.Animation.slide_out2);
		}

		private void BtBack_Click(object sender, EventArgs e)
		{
			// Goes through the back dispatcher, then applies the reverse slide transition.
			OnBackPressed();
			OverridePendingTransition(Resource.Animation.slide_in, Resource.Animation.slide_out);
		}

		private void BtEnter_Click(object sender, EventArgs e)
		{
			InputMethodManager imm = (InputMethodManager)GetSystemService(Context.InputMethodService);
			imm.HideSoftInputFromWindow(etUsername.WindowToken, 0);
			imm.HideSoftInputFromWindow(etPassword.WindowToken, 0);

			Intent intentSendingCode = new Intent(this, typeof(SendingActivationCodeActivity));

			// Sent with the credentials and passed on to the code screen as deviceandroidid.
			string android_id = Android.Provider.Settings.Secure.GetString(ContentResolver, Android.Provider.Settings.Secure.AndroidId);
			string stResult = "";
			tvLoginResult.Text = "ارسال اطلاعات به سرور اوما...";
			tvLoginResult.Visibility = ViewStates.Visible;
			// Captured by both lambdas below; the worker sets it after the login reply, and from
			// then on the connectivity callback writes nothing.
			bool registrationDone = false;
			var quickCheck = new GeneralMethods.ConnectToZenvariaServer(this) { IsConnectedShowMessage =false};
			// A null Connected counts as not connected. With internet but no server, the first
			// message is shown; with no internet, the second is shown.
			quickCheck.InternetChecked += (isInternet) =>
			{
				var isConnected = quickCheck.Connected ?? false;

				if (!registrationDone) // only if registration not finished
				{
					if (!isInternet || !isConnected)
					{
						RunOnUiThread(() =>
						{
							tvLoginResult.Text = isInternet ? "لطفا اینترنت خود را چک بفرمایید و اگر از فیلتر شکن استفاده میکنید آن را غیر فعال کنید." : "ارتباط با اینترنتِ گوشی همراه خود را بررسی نمایید";
						});
					}
				}
			};
			quickCheck.Execute(Array.Empty<Java.Lang.Object>());


			// The login call blocks, so it runs off the UI thread, and all view updates are posted
			// back through RunOnUiThread.
			ThreadPool.QueueUserWorkItem(o =>
			{
				//ارسال و دریافت پیغام موفقیت یا خطا ترد دوم
				stResult = APIMethodes.shared.LoginAndroid(etUsername.Text, etPassword.Text, android_id);
				registrationDone = true; // marking registration as finished
				RunOnUiThread(() =>
				{
					// "#1", "#2" and "0" each show their message and scroll to the bottom so the
					// message is visible under the form.
					if (stResult == "#1")
					{
						tvLoginResult.Text = "نام کاربری " + etUsername.Text + " پیش از این ثبت نشده است، در صورتیکه عضوی از اوما نیستید در بخش ثبت نام وارد شده و مشخصات خود را وارد نمایید.";
						tvLoginResult.Visibility = ViewStates.Visible;
						scrollView1.FullScroll(FocusSearchDirection.Down);
					}
					else if (stResult == "#2")
					{
						tvLoginResult.Text = "نام کاربری و یا رمز عبور اشتباه است!";
						tvLoginResult.Visibility = ViewStates.Visible;
						scrollView1.FullScroll(FocusSearchDirection.Down);
					}
					else if (stResult == "0")
					{
						tvLoginResult.Text = "لطفا اینترنت خود را چک بفرمایید و اگر از فیلتر شکن استفاده میکنید آن را غیر فعال کنید.";
						tvLoginResult.Visibility = ViewStates.Visible;
						scrollView1.FullScroll(FocusSearchDirection.Down);
					}
					else if (stResult.StartsWith("1#") || stResult.StartsWith("2#"))
					{
						var stresultAll = stResult.Split('#');

						
						intentSendingCode.PutExtra("password", etPassword.Text);
						intentSendingCode.PutExtra("deviceandroidid", android_id);
						
						tvLoginResult.Visibility = ViewStates.Gone;
						intentSendingCode.PutExtra("mobile", stresultAll[1]);
						if (stresultAll.Length == 4)
						{
							intentSendingCode.PutExtra("username", stresultAll[3]);
							intentSendingCode.PutExtra("email", stresultAll[2]);
							intentSendingCode.PutExtra("Message", "کاربر گرامی، کد ارسالی به شماره همراه و یا ایمیل خود (بخش اسپم را نیز چک فرمایید) را وارد کرده و سپس تأیید نمایید");
						}
						else
						{
							intentSendingCode.PutExtra("username", stresultAll[2]);
							intentSendingCode.PutExtra("Message", "کاربر گرامی، کد ارسالی به شماره همراه خود را وارد کرده و سپس تأیید نمایید");
						}
						intentSendingCode.PutExtra("SendingCodeType", "LoginActivation");
						StartActivity(intentSendingCode);
						GM.CustomToast(this, "کدفعالسازی برای شما ارسال گردید");
					}
					else if (stResult.StartsWith("3#"))
					{
						var stresultAll = stResult.Split('#');

						
						intentSendingCode.PutExtra("password", etPassword.Text);
						intentSendingCode.PutExtra("deviceandroidid", android_id);
						
						tvLoginResult.Visibility = ViewStates.Gone;
						intentSendingCode.PutExtra("mobile", stresultAll[1]);
						if (stresultAll.Length == 4)
						{
							intentSendingCode.PutExtra("username", stresultAll[3]);
							intentSendingCode.PutExtra("email", stresultAll[2]);
							intentSendingCode.PutExtra("Message", "کاربر گرامی، برای فعالسازی اپلیکیشن اوما بر روی این گوشی، کد ارسالی به شماره همراه و یا ایمیل خود (بخش اسپم را نیز چک بفرمایید) را وارد کرده و سپس تأیید نمایید");
						}
						else
						{
							intentSendingCode.PutExtra("username", stresultAll[2]);
							intentSendingCode.PutExtra("Message", "کاربر گرامی، برای فعالسازی اپلیکیشن اوما بر روی این گوشی، کد ارسالی به شماره همراه خود را وارد کرده و سپس تأیید نمایید");
						}
						intentSendingCode.PutExtra("SendingCodeType", "LoginActivation");
						StartActivity(intentSendingCode);
						GM.CustomToast(this, "کدفعالسازی برای شما ارسال گردید");
					}
					else if (stResult == "4")
					{
						intentSendingCode.PutExtra("SendingCodeType", "GoMainActivity");
						StartActivity(intentSendingCode);
					}
				});
			});
		}
	}
}
