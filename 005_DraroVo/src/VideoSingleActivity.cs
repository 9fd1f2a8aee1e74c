/*
 * Plays a video from the "urlVideo" intent extra in a VideoView with a MediaController and shows
 * the "title" and "description" extras. A loading dialog stays up until the first frame renders or
 * playback fails. Because the activity handles orientation and screen-size changes itself,
 * rotation calls OnConfigurationChanged rather than recreating the activity.
 * ApplyOrientationLayout then switches between a landscape fullscreen layout and a portrait
 * layout. The fullscreen button and Back read isFullscreen to request the other orientation, and
 * Back closes the player only from portrait.
 */
using System;
using Android.App;
using Android.OS;
using Android.Runtime;
using Android.Widget;
using AndroidX.AppCompat.App;
using Android.Content;
using Android.Views;
using Android.Media;
using Android.Net;
using Android.Content.PM;
using Android.Content.Res;

namespace DraroVo
{
    [Activity(Label = "VideoSingleActivity", ConfigurationChanges = ConfigChanges.Orientation | ConfigChanges.ScreenSize)]
    public class VideoSingleActivity : AndroidX.AppCompat.App.AppCompatActivity, MediaPlayer.IOnCompletionListener, MediaPlayer.IOnInfoListener
    {
        VideoView videoView1;
        FrameLayout videoContainer;
        ImageButton btnFullscreen;
        ImageView btnBack;
        ScrollView contentScroll;
        Android.Net.Uri uri;
        AndroidX.AppCompat.App.AlertDialog dialog;
        /// <summary>
        /// Set only by ApplyOrientationLayout from the actual orientation; the button and Back read
        /// it to decide which orientation to request.
        /// </summary>
        bool isFullscreen = false;

        /// <summary>
        /// Registered with SetOnInfoListener; closes the loading dialog when the first video frame
        /// is rendered. It returns true for every info code.
        /// </summary>
        public bool OnInfo(MediaPlayer mp, [GeneratedEnum] MediaInfo what, int extra)
        {
            if (what == MediaInfo.VideoRenderingStart)
                DismissLoadingDialog();

            return true;
        }

        public void OnCompletion(MediaPlayer mp)
        {
            // SeekTo takes milliseconds, so finished playback goes back to the start and is paused
            // there.
            mp.SeekTo(1);
            videoView1.Pause();
        }

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);

            SetContentView(Resource.Layout.ActivityVideoSingle);

            videoView1 = FindViewById<VideoView>(Resource.Id.videoView1);
            videoContainer = FindViewById<FrameLayout>(Resource.Id.videoContainer);
            btnFullscreen = FindViewById<ImageButton>(Resource.Id.btnFullscreen);
            btnBack = FindViewById<ImageView>(Resource.Id.btnBack);
            contentScroll = FindViewById<ScrollView>(Resource.Id.contentScroll);

            var txtTitleVideo = FindViewById<TextView>(Resource.Id.txtTitleVideo);
            var txtDescriptionVideo = FindViewById<TextView>(Resource.Id.txtDescriptionVideo);

            // Gives the VideoView its playback controls; it is attached after the URI is set.
            var mediaControl1 = new MediaController(this);
            btnBack.Click += BtBack_Click;
            btnFullscreen.Click += BtnFullscreen_Click;

            string urlVideo = Intent.GetStringExtra("urlVideo");

            txtTitleVideo.Text = Intent.GetStringExtra("title");
            txtDescriptionVideo.Text = Intent.GetStringExtra("description");

            uri = Android.Net.Uri.Parse(urlVideo);

            var builder = new AndroidX.AppCompat.App.AlertDialog.Builder(this);
            // Cancelable, so the user can close the loading dialog. DismissLoadingDialog checks
            // IsShowing before it dismisses.
            builder.SetCancelable(true);
            builder.SetView(Resource.Layout.CustomPregressDialogSlides);
            dialog = builder.Create();
            dialog.Show();

            videoView1.SetVideoURI(uri);
            videoView1.Error += VideoView1_Error;
            videoView1.SetMediaController(mediaControl1);
            videoView1.SetOnCompletionListener(this);
            // The activity itself is the completion and info listener; the error event is
            // subscribed separately just above.
            videoView1.SetOnInfoListener(this);

            // Apply layout based on current orientation
            ApplyOrientationLayout(Resources.Configuration.Orientation);

            // Start is called right after the setup. The dialog stays until OnInfo reports that
            // rendering has started or the Error handler runs.
            videoView1.Start();
        }

        /// <summary>
        /// Called on rotation instead of a restart because of the ConfigurationChanges in the
        /// Activity attribute, so the views and playback are kept.
        /// </summary>
        public override void OnConfigurationChanged(Android.Content.Res.Configuration newConfig)
        {
            base.OnConfigurationChanged(newConfig);
            ApplyOrientationLayout(newConfig.Orientation);
        }

        /// <summary>
        /// Only requests an orientation; the layout change follows in OnConfigurationChanged. After
        /// a tap, the requested orientation stays fixed to the one set here.
        /// </summary>
        private void BtnFullscreen_Click(object sender, EventArgs e)
        {
            if (isFullscreen)
            {
                // Switch to portrait - this will trigger OnConfigurationChanged
                RequestedOrientation = Android.Content.PM.ScreenOrientation.Portrait;
            }
            else
            {
                // Switch to landscape - this will trigger OnConfigurationChanged
                RequestedOrientation = Android.Content.PM.ScreenOrientation.SensorLandscape;
            }
        }

        private void ApplyOrientationLayout(Android.Content.Res.Orientation orientation)
        {
            // isFullscreen follows the real orientation, not the button, so it stays correct when
            // the device itself is rotated.
            isFullscreen = orientation == Android.Content.Res.Orientation.Landscape;

            if (isFullscreen)
            {
                // Landscape mode - fullscreen video
                btnBack.Visibility = Android.Views.ViewStates.Gone;
                contentScroll.Visibility = Android.Views.ViewStates.Gone;
                btnFullscreen.SetImageResource(Resource.Drawable.ic_fullscreen_exit);

                // Make video container take full height
                var layoutParams = videoContainer.LayoutParameters as LinearLayout.LayoutParams;
                // The cast gives null if the container's parent is not a LinearLayout; in that
                // case its size is left unchanged.
                if (layoutParams != null)
                {
                    // In landscape the container takes the full height with weight 1, while the
                    // back button and scroll view are gone.
                    layoutParams.Height = ViewGroup.LayoutParams.MatchParent;
                    layoutParams.Weight = 1;
                    videoContainer.LayoutParameters = layoutParams;
                }

                // Set immersive fullscreen
                Window.AddFlags(WindowManagerFlags.Fullscreen);
                // The window's fullscreen flag and these system UI flags hide the status and
                // navigation bars; ImmersiveSticky lets them reappear briefly on a swipe.
                Window.DecorView.SystemUiVisibility = (StatusBarVisibility)(SystemUiFlags.LayoutStable
                  | SystemUiFlags.LayoutHideNavigation
                  | SystemUiFlags.LayoutFullscreen
                  | SystemUiFlags.HideNavigation
                  | SystemUiFlags.Fullscreen
                  | SystemUiFlags.ImmersiveSticky);
            }
            else
            {
                // Portrait mode - video at top half, content below
                btnBack.Visibility = Android.Views.ViewStates.Visible;
                contentScroll.Visibility = Android.Views.ViewStates.Visible;
                btnFullscreen.SetImageResource(Resource.Drawable.ic_fullscreen);

                // Restore video container to half height
                var layoutParams = videoContainer.LayoutParameters as LinearLayout.LayoutParams;
                if (layoutParams != null)
                {
                    // A height of 1 with weight 0.5 lets the weight, rather than the height, set
                    // the container's share of its parent.
                    layoutParams.Height = 1;
                    layoutParams.Weight = 0.5f;
                    videoContainer.LayoutParameters = layoutParams;
                }

                // Exit fullscreen
                Window.ClearFlags(WindowManagerFlags.Fullscreen);
                // Clears the immersive flags set in landscape so the system bars show again.
                Window.DecorView.SystemUiVisibility = (StatusBarVisibility)SystemUiFlags.Visible;
            }
        }

        private void VideoView1_Error(object sender, MediaPlayer.ErrorEventArgs e)
        {
            // Stops playback and closes the loading dialog so the screen is not left blocked.
            // Handled reports the error as dealt with to the VideoView.
            videoView1.StopPlayback();
            DismissLoadingDialog();
            e.Handled = true;
        }

        private void BtBack_Click(object sender, EventArgs e)
        {
            ClosePlayer();
        }

        public override void OnBackPressed()
        {
            // In landscape, Back requests portrait instead of leaving; the next Back then closes
            // the player.
            if (isFullscreen)
            {
                // If in fullscreen, switch to portrait first
                RequestedOrientation = Android.Content.PM.ScreenOrientation.Portrait;
            }
            else
            {
                // If in portrait, close the activity
                ClosePlayer();
            }
        }

        private void ClosePlayer()
        {
            if (videoView1 != null)
                videoView1.StopPlayback();

            // Calls the base implementation because this class's OnBackPressed override can call
            // ClosePlayer again.
            base.OnBackPressed();
            OverridePendingTransition(Resource.Animation.hold, Resource.Animation.zoom_exit);
        }

        private void DismissLoadingDialog()
        {
            // Null-safe and skips a dialog that is not showing, so OnInfo, the error handler and
            // OnDestroy can all call it in any order.
            if (dialog?.IsShowing == true)
                dialog.Dismiss();
        }

        protected override void OnDestroy()
        {
            // Dismisses the dialog and stops playback before base teardown; both checks allow this
            // to run even if the dialog was already dismissed or playback already stopped.
            DismissLoadingDialog();
            if (videoView1 != null)
                videoView1.StopPlayback();

            base.OnDestroy();
        }
    }
}
