using System;
using Android.Content;
using Android.OS;
using Android.Views;
using Android.Widget;
using DraroVo.Models;

namespace DraroVo.classes
{
    /// <summary>
    /// Home card of the unread answers in the followed questions (Database.GetAnswerNotificationsCount); a tap opens
    /// the questions in their followed mode. The polling service refreshes it when answers arrive.
    /// </summary>
    public class AnswerNotificationsFragment : AndroidX.Fragment.App.Fragment
    {
        static AnswerNotificationsFragment shown;
        TextView tvTitle, tvDefinition;

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            View view = inflater.Inflate(Resource.Layout.answer_notifications, container, false);
            tvTitle = view.FindViewById<TextView>(Resource.Id.tvAnswerNotifTitle);
            tvDefinition = view.FindViewById<TextView>(Resource.Id.tvAnswerNotifDefinition);
            view.FindViewById<LinearLayout>(Resource.Id.linAnswerNotifications).Click += Card_Click;
            shown = this;
            Refresh();
            return view;
        }

        public override void OnDestroyView()
        {
            base.OnDestroyView();
            if (shown == this)
                shown = null;
        }

        /// <summary>Reloads the card on the screen, if any (callable from any thread).</summary>
        public static void RefreshAnswerNotification()
        {
            var card = shown;
            card?.Activity?.RunOnUiThread(card.Refresh);
        }

        void Refresh()
        {
            if (tvTitle == null)
                return;
            new Database().GetAnswerNotificationsCount(out string title, out string definition);
            tvTitle.Text = title;
            tvDefinition.Text = definition;
        }

        void Card_Click(object sender, EventArgs e)
        {
            if (!MainActivity.allowFragment)
                return;
            var intent = new Intent(Activity, typeof(QuestionsActivity));
            intent.PutExtra("shownotification", true);
            StartActivity(intent);
        }
    }
}
