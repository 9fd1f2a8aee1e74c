/*
 * Bottom navigation bar with five entries: health tools, ask, post, MyZenvaria and calendar.
 * OnCreateView wires each entry's container, icon and label to one shared handler, paints every
 * icon black with a grey label, then highlights the entry that matches the hosting activity's
 * type. Every handler sets GeneralMethods.AllowRefresh, starts its target activity with a left
 * slide animation, and finishes the host only when it is a ChildGrowthActivity. The Ask and
 * MyZenvaria handlers also set a static flag on their target class before starting it.
 */
using System;
using Android.Content;
using Android.Graphics;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using AndroidX.Fragment.App;

namespace DraroVo.classes
{
    public class ToolbarMainFragment : AndroidX.Fragment.App.Fragment
    {
        /// <summary>
        /// Icon and label views for the five entries, kept so OnCreateView can recolour the active
        /// one.
        /// </summary>
        ImageButton imgPostIcon, imgMyZenvariaIcon, imgAskIcon, imgCalendarIcon, imgHealthToolsIcon;
        TextView tvMyZenvariaIcon, tvPostIcon, tvCalendarIcon, tvAskIcon, tvHealthToolsIcon;


        public override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
        }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            View view = inflater.Inflate(Resource.Layout.ToolbarMain, container, false);

            // Every icon starts with its black drawable; only the entry for the current screen is
            // switched to its coloured drawable below.
            imgHealthToolsIcon = view.FindViewById<ImageButton>(Resource.Id.imgHealthTools);
            imgHealthToolsIcon.SetImageResource(Resource.Drawable.NewToolsIconBlack);
            imgAskIcon = view.FindViewById<ImageButton>(Resource.Id.imgAsk);
            imgAskIcon.SetImageResource(Resource.Drawable.AskIconBlack);
            imgPostIcon = view.FindViewById<ImageButton>(Resource.Id.imgPost);
            imgPostIcon.SetImageResource(Resource.Drawable.PostIconBlack);
            imgMyZenvariaIcon = view.FindViewById<ImageButton>(Resource.Id.imgMyZenvaria);
            imgMyZenvariaIcon.SetImageResource(Resource.Drawable.chatIconBlack);
            imgCalendarIcon = view.FindViewById<ImageButton>(Resource.Id.imgCalendar);
            imgCalendarIcon.SetImageResource(Resource.Drawable.CalendarIconBlack);

            var btHelathTools = view.FindViewById<LinearLayout>(Resource.Id.ll_HealthTools);
            var btPost = view.FindViewById<LinearLayout>(Resource.Id.ll_Post);
            var btMyZenvaria = view.FindViewById<LinearLayout>(Resource.Id.ll_MyZenvaria);
            var btCalendar = view.FindViewById<LinearLayout>(Resource.Id.ll_Calendar);
            var btAsk = view.FindViewById<LinearLayout>(Resource.Id.ll_Ask);

            // The container, the icon and the label each get the handler, so a tap anywhere on an
            // entry navigates. An ImageButton handles its own taps, so without its own handler a
            // tap on the icon would not reach the container.
            btHelathTools.Click += btHelathTools_Click;
            btPost.Click += btPost_Click;
            btMyZenvaria.Click += btMyZenvaria_Click;
            btCalendar.Click += btCalendar_Click;
            btAsk.Click += btAsk_Click;

            tvHealthToolsIcon = view.FindViewById<TextView>(Resource.Id.tvHealthTools);
            // Inactive labels are grey, RGB 119,119,119; the active label is set to 126,59,127
            // below.
            tvHealthToolsIcon.SetTextColor(Color.Rgb(119, 119, 119));
            tvMyZenvariaIcon = view.FindViewById<TextView>(Resource.Id.tvMyZenvaria);
            tvMyZenvariaIcon.SetTextColor(Color.Rgb(119, 119, 119));
            tvPostIcon = view.FindViewById<TextView>(Resource.Id.tvPost);
            tvPostIcon.SetTextColor(Color.Rgb(119, 119, 119));
            tvCalendarIcon = view.FindViewById<TextView>(Resource.Id.tvCalendar);
            tvCalendarIcon.SetTextColor(Color.Rgb(119, 119, 119));
            tvAskIcon = view.FindViewById<TextView>(Resource.Id.tvAsk);
            tvAskIcon.SetTextColor(Color.Rgb(119, 119, 119));

            imgHealthToolsIcon.Click += btHelathTools_Click;
            tvHealthToolsIcon.Click += btHelathTools_Click;
            imgMyZenvariaIcon.Click += btMyZenvaria_Click;
            tvMyZenvariaIcon.Click += btMyZenvaria_Click;
            imgCalendarIcon.Click += btCalendar_Click;
            tvCalendarIcon.Click += btCalendar_Click;
            imgPostIcon.Click += btPost_Click;
            tvPostIcon.Click += btPost_Click;
            imgAskIcon.Click += btAsk_Click;
            tvAskIcon.Click += btAsk_Click;

            // Only the first matching type is highlighted, and a host not listed leaves all five
            // entries inactive. The health tools entry is highlighted on HealthToolsActivity and
            // on four other tool screens.
            if(Activity is MainActivity)
            {
                imgMyZenvariaIcon.SetImageResource(Resource.Drawable.chatIcon);
                tvMyZenvariaIcon.SetTextColor(Color.Rgb(126, 59, 127));
            }
            else if (Activity is CalendarActivity)
            {
                imgCalendarIcon.SetImageResource(Resource.Drawable.CalendarIcon);
                tvCalendarIcon.SetTextColor(Color.Rgb(126, 59, 127));
            }
            else if (Activity is PostActivity)
            {
                imgPostIcon.SetImageResource(Resource.Drawable.PostIcon);
                tvPostIcon.SetTextColor(Color.Rgb(126, 59, 127));
            }
            else if (Activity is QuestionsActivity)
            {
                imgAskIcon.SetImageResource(Resource.Drawable.AskIcon);
                tvAskIcon.SetTextColor(Color.Rgb(126, 59, 127));
            }
            else if (Activity is HealthToolsActivity || Activity is KickCounterActivity || Activity is AnthropometryActivity || Activity is GainWeightPregnancyActivity || Activity is ChildGrowthActivity )
            {
                imgHealthToolsIcon.SetImageResource(Resource.Drawable.NewToolsIcon);
                tvHealthToolsIcon.SetTextColor(Color.Rgb(126, 59, 127));
            }
            return view;
        }

        /// <summary>
        /// Opens the questions screen and also sets QuestionsActivity.AllowQuestionUpdate. The
        /// transition is overridden right after StartActivity because Android applies it to the
        /// activity change just requested.
        /// </summary>
        private void btAsk_Click(object sender, EventArgs e)
        {
            GeneralMethods.AllowRefresh = true;
            QuestionsActivity.AllowQuestionUpdate = true;
          
            Intent intent = new Intent(Activity, typeof(QuestionsActivity));
            intent.AddFlags(ActivityFlags.LaunchedFromHistory);
            StartActivity(intent);
            Activity.OverridePendingTransition(Resource.Animation.slide_in_left_animation, Resource.Animation.slide_out_left_animation);
            // Only a ChildGrowthActivity host is finished; any other host stays on the back stack
            // under the new screen.
            if(Activity is ChildGrowthActivity)
            {
                Activity.Finish();
            }
        }

        /// <summary>
        /// Same sequence as btAsk_Click, aimed at HealthToolsActivity and without the extra static
        /// flag.
        /// </summary>
        private void btHelathTools_Click(object sender, EventArgs e)
        {
            GeneralMethods.AllowRefresh = true;
            Intent intent = new Intent(Activity, typeof(HealthToolsActivity));
            intent.AddFlags(ActivityFlags.LaunchedFromHistory);
            StartActivity(intent);
            Activity.OverridePendingTransition(Resource.Animation.slide_in_left_animation, Resource.Animation.slide_out_left_animation);
            if(Activity is ChildGrowthActivity)
            {
                Activity.Finish();
            }
        }

        /// <summary>
        /// Same sequence as btAsk_Click, aimed at PostActivity and without the extra static flag.
        /// </summary>
        private void btPost_Click(object sender, EventArgs e)
        {
            GeneralMethods.AllowRefresh = true;
            Intent intent = new Intent(Activity, typeof(PostActivity));
            intent.AddFlags(ActivityFlags.LaunchedFromHistory);
            StartActivity(intent);
            Activity.OverridePendingTransition(Resource.Animation.slide_in_left_animation, Resource.Animation.slide_out_left_animation);
            if(Activity is ChildGrowthActivity)
            {
                Activity.Finish();
            }
        }

        /// <summary>
        /// Same sequence as btAsk_Click, aimed at CalendarActivity and without the extra static
        /// flag.
        /// </summary>
        private void btCalendar_Click(object sender, EventArgs e)
        {
            GeneralMethods.AllowRefresh = true;
           
            Intent intent = new Intent(Activity, typeof(CalendarActivity));
            intent.AddFlags(ActivityFlags.LaunchedFromHistory);
            StartActivity(intent);
            Activity.OverridePendingTransition(Resource.Animation.slide_in_left_animation, Resource.Animation.slide_out_left_animation);
            if(Activity is ChildGrowthActivity)
            {
                Activity.Finish();
            }
        }

        /// <summary>
        /// Sets MainActivity.MainIsActive when leaving any other screen for MainActivity. A tap
        /// from MainActivity itself skips the flag but still starts MainActivity.
        /// </summary>
        private void btMyZenvaria_Click(object sender, EventArgs e)
        {
            if(!(Activity is MainActivity))
            {
                MainActivity.MainIsActive = true;
            }
            GeneralMethods.AllowRefresh = true;
            
            Intent intent = new Intent(Activity, typeof(MainActivity));
            intent.AddFlags(ActivityFlags.LaunchedFromHistory);
            StartActivity(intent);
            Activity.OverridePendingTransition(Resource.Animation.slide_in_left_animation, Resource.Animation.slide_out_left_animation);
            if(Activity is ChildGrowthActivity)
            {
                Activity.Finish();
            }
        }
    }
}
