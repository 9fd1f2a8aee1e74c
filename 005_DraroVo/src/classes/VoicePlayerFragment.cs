/*
 * Drives a voice player fragment's play button through a small state machine. Each assignment to
 * State swaps the button icon and toggles the waiting spinner. Button clicks advance the state.
 * The view fields are filled in OnCreateView, so State must not be assigned before the view is
 * created.
 */
using Android.Media;
using Android.OS;
using Android.Views;
using Android.Widget;
using System;
using View = Android.Views.View;

namespace DraroVo.classes
{
    public class VoicePlayerFragment : AndroidX.Fragment.App.Fragment
    {
        ImageButton imgPlay;
        SeekBar seekbar;
        ProgressBar waiting;
        private DownloadingState state;
        public string FilePath = "";
        public int Position = -1;
        private MediaPlayer mPlayer;
        /// <summary>
        /// Download and playback phases; the first member, NotDownloaded, is also the default of
        /// the backing field.
        /// </summary>
        public enum DownloadingState
        {
            NotDownloaded,
            IsDownloading,
            Downloaded,
            IsPlaying,
            NotSend
        }

        /// <summary>
        /// The setter stores the value and then repaints the views. It dereferences the view
        /// fields, so it needs OnCreateView to have run. NotSend shows the same stop icon and
        /// visibility as IsPlaying.
        /// </summary>
        public DownloadingState State
        {
            get
            {
                return state;
            }
            set
            {
                state = value;

                switch (state)
                {
                    case DownloadingState.NotDownloaded:
                        waiting.Visibility = ViewStates.Gone;
                        imgPlay.Visibility = ViewStates.Visible;
                        imgPlay.SetImageResource(Resource.Drawable.recordfull);
                        break;

                    case DownloadingState.IsDownloading:
                        // While downloading, the spinner replaces the button, so it cannot be
                        // clicked.
                        waiting.Visibility = ViewStates.Visible;
                        imgPlay.Visibility = ViewStates.Gone;
                        break;

                    case DownloadingState.Downloaded:
                        waiting.Visibility = ViewStates.Gone;
                        imgPlay.Visibility = ViewStates.Visible;
                        imgPlay.SetImageResource(Resource.Drawable.play);
                        break;

                    case DownloadingState.IsPlaying:
                        imgPlay.SetImageResource(Resource.Drawable.stop64px);
                        waiting.Visibility = ViewStates.Gone;
                        imgPlay.Visibility = ViewStates.Visible;
                        break;

                    case DownloadingState.NotSend:
                        imgPlay.SetImageResource(Resource.Drawable.stop64px);
                        waiting.Visibility = ViewStates.Gone;
                        imgPlay.Visibility = ViewStates.Visible;
                        break;

                }

            }
        }

        public override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
        }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            // Inflates without attaching, because the fragment manager adds the returned view to
            // the container itself.
            var view = inflater.Inflate(Resource.Layout.voicePlayer, container, false);
            imgPlay = view.FindViewById<ImageButton>(Resource.Id.imgPlay);
            seekbar = view.FindViewById<SeekBar>(Resource.Id.seekbar);
            waiting = view.FindViewById<ProgressBar>(Resource.Id.waiting);
            // The field is never assigned here, so the views keep their layout defaults until
            // State is first set.
            imgPlay.Click += ImgPlay_Click;
            return view;
        }

        /// <summary>
        /// Cycles NotDownloaded to IsDownloading, and toggles Downloaded and IsPlaying back and
        /// forth. A click in IsDownloading or NotSend changes nothing.
        /// </summary>
        private void ImgPlay_Click(object sender, EventArgs e)
        {
            switch (State)
            {
                case DownloadingState.NotDownloaded:
                    State = DownloadingState.IsDownloading;
                    break;
                case DownloadingState.Downloaded:
                    State = DownloadingState.IsPlaying;
                    break;
                case DownloadingState.IsPlaying:
                    State = DownloadingState.Downloaded;
                    break;
                default:
                    break;
            }

        }
    }
}
