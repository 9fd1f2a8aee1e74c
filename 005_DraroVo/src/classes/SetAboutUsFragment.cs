/*
 * Shows a modal, non-cancelable dialog with a title and a text box, closed either by its dismiss
 * button or by its send button once the box holds text. NewInstance must run first: it stores the
 * title and the context in static fields that OnCreateView later reads, so these values are shared
 * by every instance and the most recent call wins. OnCreateDialog clears the window background and
 * OnResume sizes the window each time the dialog resumes.
 */
using Android;
using Android.App;
using Android.Content;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.OS;
using Android.Provider;
using Android.Runtime;
using Android.Views;
using Android.Views.InputMethods;
using Android.Widget;

using AndroidX.AppCompat.App;
using AndroidX.Core.Content;
using AndroidX.Fragment.App;
using AndroidX.ViewPager.Widget;

using Java.Lang;

using DraroVo.Models;

using Syncfusion.Licensing;


namespace DraroVo.classes
{
    public class SetAboutUsFragment : Android.App.DialogFragment
    {
        /// <summary>
        /// Picks the hint in OnCreateView: zero selects the first hint text, any other value
        /// selects the reply hint.
        /// </summary>
        static int ParentId = 0;
        static int PostId = 0;

        static string TitleText;

        static SetAboutUsFragment fragment;
        static Context CX;

        // GUI Components
        EditText etText;

        public static SetAboutUsFragment NewInstance(Context cx, Bundle bundle, string text)
        {
            fragment = new SetAboutUsFragment();
            fragment.Cancelable = false;
            TitleText = text;
            CX = cx;

            return fragment;
        }
        public override Dialog OnCreateDialog(Bundle savedInstanceState)
        {
            Dialog dialog = base.OnCreateDialog(savedInstanceState);
            dialog.Window.SetBackgroundDrawable(new ColorDrawable(Color.Transparent));
            return dialog;
        }

        public override void OnResume()
        {
            base.OnResume();
            Window window = Dialog.Window;
            var displayMetrics = Resources.DisplayMetrics;
            // Sizes the window relative to the screen, e.g. a 1080 by 1920 pixel display gives 918
            // by 1536.
            window.SetLayout((int)(displayMetrics.WidthPixels * 0.85), (int)(displayMetrics.HeightPixels * 0.8));
            window.SetGravity(GravityFlags.CenterVertical);
            window.SetGravity(GravityFlags.Center);
        }
        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            this.Cancelable = false;
            View view = inflater.Inflate(Resource.Layout.FragmentPostAnswers, container, false);
            Button btnSendAnswer = view.FindViewById<Button>(Resource.Id.btnSendAnswer);
            view.FindViewById<Button>(Resource.Id.btnDismissPostAnswers).Click += (sender, e) =>
            {
                this.Dismiss();
            };
            view.FindViewById<TextView>(Resource.Id.tvTitleSnackBar).Text = TitleText;
            etText = view.FindViewById<EditText>(Resource.Id.txtAnswer);
            etText.Hint = "نمایه نوشتاری خود را وارد نمایید";
            var snackBar = view.FindViewById<LinearLayout>(Resource.Id.parentContainerDailyPostComment);
            snackBar.Clickable = true;
            // Tapping the surrounding container hides the soft keyboard, using the context saved
            // by NewInstance to reach the input method service.
            snackBar.Click += (s, e) =>
            {
                InputMethodManager inputMethodManager = (InputMethodManager)CX.GetSystemService(Context.InputMethodService);
                inputMethodManager.HideSoftInputFromWindow(etText.WindowToken, 0);
            };
            
            if (ParentId == 0) etText.Hint = "دیدگاه خود را وارد نمایید.";
            else etText.Hint = "پاسخ خود به این دیدگاه را وارد نمایید.";
            btnSendAnswer.Click += (s, e) =>
            {
                // Empty text keeps the dialog open; anything else simply closes it.
                if (string.IsNullOrEmpty(etText.Text)) return;
               

                Dismiss();                        
            };
            return view;

        }
    }
}
