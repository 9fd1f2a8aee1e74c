/*
 * Shows a web page named in the launching intent inside a WebView, but only after a check that
 * the server responds. OnCreate builds a progress dialog, configures the WebView, has a background
 * thread wait for the connection check and load the URL only when connected, then wires the back
 * controls and shows the dialog. The custom WebViewClient raises LoadFinish whenever a page finishes, and that
 * handler dismisses the dialog. The system back gesture walks WebView history, while the on-screen
 * back controls close the activity.
 */
using System;
using System.Threading;
using Android.App;
using Android.OS;
using Android.Webkit;
using Android.Widget;
using AndroidX.AppCompat.App;
using Android.Content.PM;
using DraroVo;
using AndroidX.Activity;
using Android.Views;
using AlertDialog = AndroidX.AppCompat.App.AlertDialog;

namespace DraroVo
{
	[Activity(Label = "",ConfigurationChanges = ConfigChanges.ScreenSize | ConfigChanges.Orientation)]
	public class LoadURLActivity : AppCompatActivity
	{
		GeneralMethods GM = new GeneralMethods();
		AlertDialog.Builder builder;
		AlertDialog dialog;
		/// <summary>
		/// Overwritten with the newest instance on every OnCreate and never cleared when the
		/// activity finishes.
		/// </summary>
		public static Activity thisactivity;
		WebView webview1;
		string title = "";
		OnBackPressedCallback backPressedCallback;
		protected override void OnCreate(Bundle savedInstanceState)
		{
			base.OnCreate(savedInstanceState);
			thisactivity = this;

			SetContentView(Resource.Layout.loadurl);
			builder = new AlertDialog.Builder(this);
			builder.SetCancelable(false);
			builder.SetView(Resource.Layout.progressbar_category);
			dialog = builder.Create();
			// The dialog's own setting overrides the builder's non-cancelable flag, so the user
			// can dismiss the dialog with back.
			dialog.SetCancelable(true);
			  
			string url = Intent.GetStringExtra("URL");

			dialog?.Dismiss();
			                
			webview1 = FindViewById<WebView>(Resource.Id.webview1);
			TextView tvheader = FindViewById<TextView>(Resource.Id.textViewTitle);
			title = Intent.GetStringExtra("Title");
			tvheader.Text = title;
			webview1.Settings.JavaScriptEnabled = true;
			webview1.Settings.JavaScriptCanOpenWindowsAutomatically = true;
			webview1.Settings.SetAppCacheEnabled(true);
			webview1.Settings.PluginsEnabled = true;
			// Compatibility mode lets a secure page load some insecure subresources instead of
			// blocking all of them.
			webview1.Settings.MixedContentMode = MixedContentHandling.CompatibilityMode;
			webview1.Settings.EnableSmoothTransition();
			webview1.Settings.AllowContentAccess = true;
			// Access to content providers stays on, while the three file-access settings below
			// block file URLs.
			webview1.Settings.AllowFileAccess = false;
			webview1.Settings.AllowFileAccessFromFileURLs = false;
			webview1.Settings.AllowUniversalAccessFromFileURLs = false;
			webview1.Settings.DomStorageEnabled = true;           
			webview1.SetWebChromeClient(new WebChromeClient());
			// Connected is nullable and stays null until the check finishes, which is what the
			// loop below waits for.
			GeneralMethods.ConnectToZenvariaServer quickCheck = new GeneralMethods.ConnectToZenvariaServer(this);
			quickCheck.IsConnectedShowMessage = true;
			quickCheck.Execute("");
			
			// Polls every 100 ms on a background thread until the check finishes; when it
			// reports false, no URL is loaded and the WebView stays empty.
			new Thread(() =>
			{
				while (!quickCheck.Connected.HasValue)
				{
					Thread.Sleep(100);
				}
				RunOnUiThread(() =>
				{
					if (quickCheck.Connected.Value)
					{
						webview1.LoadUrl(url);
					}
				});
			}).Start();
				                
			ImageView imgback = FindViewById<ImageView>(Resource.Id.imgback);
			LinearLayout llback = FindViewById<LinearLayout>(Resource.Id.llback);
			LinearLayout llNoTitle = FindViewById<LinearLayout>(Resource.Id.llNoTitle);
			LinearLayout llContentParent = FindViewById<LinearLayout>(Resource.Id.llContentParent);
			llback.Click += Imgback_Click;
			imgback.Click += Imgback_Click;
			// LoadFinish is subscribed before the client is installed so that the first page's
			// finish already dismisses the dialog.
			var myWebviewClient = new myWebviewClient();
			myWebviewClient.LoadFinish += Mywebview_LoadFinish;
			webview1.SetWebViewClient(myWebviewClient);
			webview1.SetWebChromeClient(new FullScreenClient(llNoTitle, llContentParent)); 
			// The callback is created enabled and never disabled, so back with no history does
			// nothing; leaving this screen goes through the on-screen back controls.
			backPressedCallback = new WebViewBackPressedCallback(this);
			OnBackPressedDispatcher.AddCallback(this, backPressedCallback);

			// Shown while the page loads; Mywebview_LoadFinish dismisses it once the page finishes, or
			// the user cancels it.
			dialog.Show();

			// Dismisses any dialogs held in static fields of three other classes; the null checks
			// skip those that are not set.
			DraroVo.classes.ShoppingFragment.dialog?.Dismiss();
			DraroVo.classes.ClothCell.dialog?.Dismiss();
			DraroVo.classes.NewClothesDialogFragment.dialog?.Dismiss();
		}

		private void Mywebview_LoadFinish(object sender, EventArgs e)
		{
			dialog.Dismiss();
		}

		void Imgback_Click(object sender, EventArgs e)
        {
			// One of two fixed titles opens another activity before this one closes; every other
			// title just closes.
			if (title=="سطح دسترسی اوما بانو" || title=="سطح دسترسی اوما برگزیده")
			{
				StartActivity(typeof(ZenvariaStoreActivity));
				Finish();
			}
			else
			    Finish();
			// The slide transition applies on both paths.
			OverridePendingTransition(Resource.Animation.slide_in, Resource.Animation.slide_out);
		}
		class WebViewBackPressedCallback : OnBackPressedCallback
		{
			private readonly LoadURLActivity activity;

			public WebViewBackPressedCallback(LoadURLActivity activity) : base(true)
			{
				this.activity = activity;
			}

			public override void HandleOnBackPressed()
			{
				if (activity.webview1 != null && activity.webview1.CanGoBack())
				{
					activity.webview1.GoBack();
				}
			}
		}
	}

	/// <summary>
	/// Relays every OnPageFinished call as a LoadFinish event, so listeners run once per finished
	/// page load, not only for the first page.
	/// </summary>
	class myWebviewClient : WebViewClient
	{
		public event EventHandler LoadFinish;

		public override void OnPageFinished(WebView view, string url)
		{
			base.OnPageFinished(view, url);

			LoadFinish?.Invoke(this, new EventArgs());
		}
	}
}
