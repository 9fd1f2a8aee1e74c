/*
 * Shows a modal text-entry dialog in two modes: posting a comment or reply to a post, or editing a
 * profile field. Both NewInstance overloads store their arguments in static fields and set
 * GeneralState to pick the mode. OnCreateView then reads that mode to set the hint, the button
 * text and the submit handler. Submission runs the API call on a thread-pool thread, then returns
 * to the UI thread through the activity in CX to report the outcome, refresh the host activity and
 * dismiss. Because this state is static, an open dialog sees the arguments of the most recent
 * NewInstance call.
 */
using System;
using Android.App;
using Android.Content;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.OS;
using Android.Text;
using Android.Util;
using Android.Views;
using Android.Views.InputMethods;
using Android.Widget;
using DraroVo.Models;
using Activity = Android.App.Activity;
using Fragment = Android.App.Fragment;

namespace DraroVo.classes
{
    public class SendTextDialogFragment : DialogFragment
    {
        /// <summary>
        /// Shared by all instances. Each NewInstance overwrites the fields of its own mode, while
        /// the other overload's fields keep their last values.
        /// </summary>
        private static int ParentId = 0;
        private static int PostId;
        private static string TitleText;
        private static string Hint = "", Pretext = "", Type = "";
        private static SendTextDialogFragment fragment;
        /// <summary>
        /// CX is replaced on attach and set to null on detach, so background callbacks use CX? and
        /// skip UI work once the dialog is gone.
        /// </summary>
        private static Android.App.Activity CX;
        private Database db = new Database();
        private GeneralMethods GM = new GeneralMethods();
        private EditText etText;
        /// <summary>
        /// True selects profile-field mode; false selects comment mode.
        /// </summary>
        private static bool GeneralState = false;
        private Button button;

        /// <summary>
        /// Comment mode: parentid 0 means a top-level comment and any other value a reply. With
        /// Cancelable false, back presses and outside taps do not close the dialog.
        /// </summary>
        public static SendTextDialogFragment NewInstance(Activity cx, Bundle bundle, string text, int parentid, int postId)
        {
            fragment = new SendTextDialogFragment { Cancelable = false };
            ParentId = parentid;
            PostId = postId;
            TitleText = text;
            CX = cx;
            GeneralState = false;
            return fragment;
        }
        /// <summary>
        /// Field-edit mode: type selects the API call, and only "AboutMe" is handled.
        /// </summary>
        public static SendTextDialogFragment NewInstance(Activity cx, Bundle bundle, string text, string pretext, string hint, string type)
        {
            fragment = new SendTextDialogFragment { Cancelable = false };
            TitleText = text;
            CX = cx;
            Pretext = pretext;
            Hint = hint;
            GeneralState = true;
            Type = type;
            return fragment;
        }
        public override Dialog OnCreateDialog(Bundle savedInstanceState)
        {
            var dialog = base.OnCreateDialog(savedInstanceState);
            // A transparent window background lets only the inflated layout's own shape show.
            dialog.Window.SetBackgroundDrawable(new ColorDrawable(Color.Transparent));
            return dialog;
        }
        public override void OnAttach(Context context)
        {
            base.OnAttach(context);
            CX = context as Activity;
        }
        public override void OnDetach()
        {
            base.OnDetach();
            CX = null;
        }
        public override void OnResume()
        {
            base.OnResume();

            Android.Views.Window window = Dialog.Window;
            DisplayMetrics metrics = Resources.DisplayMetrics;
            // The window takes 85% of the screen width and 80% of its height, so 1080x1920 gives
            // 918x1536. The second SetGravity call replaces the first.
            window.SetLayout((int)(metrics.WidthPixels * 0.85), (int)(metrics.HeightPixels * 0.80));
            window.SetGravity(GravityFlags.CenterVertical);
            window.SetGravity(GravityFlags.Center);
        }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            Cancelable = false;
            var view = inflater.Inflate(Resource.Layout.fragemnt_send_text, container, false);
            button = view.FindViewById<Button>(Resource.Id.btnSend);
            if (GeneralState)
            {
                button.Text = "ثبت";
            }

            view.FindViewById<Button>(Resource.Id.btnNotNow).Click += (a, b) =>
            {
                Dismiss();
            };
            view.FindViewById<TextView>(Resource.Id.txtSickQuestion).Text = TitleText;
            etText = view.FindViewById<EditText>(Resource.Id.etText);

            var mainLayout = view.FindViewById<LinearLayout>(Resource.Id.LinearMain);
            mainLayout.Clickable = true;
            // Tapping the main layout outside the text box hides the keyboard.
            mainLayout.Click += (a, b) =>
            {
                InputMethodManager inputManager = (InputMethodManager)CX.GetSystemService(Context.InputMethodService);
                inputManager.HideSoftInputFromWindow(etText.WindowToken, 0);
            };
            if (GeneralState)
            {
                etText.Hint = Hint;
                etText.Text = Pretext;
                button.Click += (a, b) =>
                {
                    if (!string.IsNullOrEmpty(etText.Text))
                    {
                        // The button stays disabled until the request returns, which prevents
                        // duplicate submissions; empty text does nothing.
                        button.Enabled = false;
                        button.Text = "ثبت ...";
                        System.Threading.ThreadPool.QueueUserWorkItem(_ =>
                        {
                            try
                            {
                                int result = 0;
                                // Any Type other than "AboutMe" leaves result at 0, which takes
                                // the error branch.
                                if (Type == "AboutMe")
                                {
                                    result = APIMethodes.shared.EditAboutMe(etText.Text);
                                }

                                CX?.RunOnUiThread(() =>
                                {
                                    if (result > 0)
                                    {
                                        // On success, the shared PInfo and its database copy are
                                        // updated before the host activity is refreshed.
                                        MainActivity.PInfo.About_me = etText.Text;
                                        db.InsertOrUpdateTable<PersonalInfo>(MainActivity.PInfo, "ZenvariaData.db");
                                        if (Activity is SelectImageActivity)
                                        {
                                            (Activity as SelectImageActivity).refresh();
                                        }
                                        GM.CustomToast(Activity, "اطلاعات با موفقیت ذخیره شد");
                                        Dismiss();
                                    }
                                    else
                                    {
                                        button.Enabled = true;
                                        button.Text = "ثبت";
                                        GM.CustomToast(Activity, "خطا در ثبت اطلاعات");
                                    }
                                });
                            }
                            catch
                            {
                                // Exceptions from the request produce a connectivity message and
                                // re-enable the button.
                                CX?.RunOnUiThread(() =>
                                {
                                    button.Enabled = true;
                                    button.Text = "ثبت";
                                    GM.CustomToast(Activity, "ارتباط با اینترنت خود را بررسی نمایید.");
                                });
                            }
                        });
                    }
                };
            }
            else
            {
                // ParentId 0 gets the comment hint; any other value gets the reply hint.
                etText.Hint = ParentId == 0 ? "دیدگاه خود را وارد نمایید." : "پاسخ خود به این دیدگاه را وارد نمایید.";
                button.Click += (a, b) =>
                {
                    if (!string.IsNullOrEmpty(etText.Text))
                    {
                        button.Enabled = false;
                        button.Text = "ارسال ...";
                        System.Threading.ThreadPool.QueueUserWorkItem(_ =>
                        {
                            try
                            {
                                // A result above 0 counts as success.
                                int result = APIMethodes.shared.PostComment(etText.Text, ParentId, PostId);

                                CX?.RunOnUiThread(() =>
                                {
                                    if (result > 0)
                                    {
                                        // Only these two host activity types are refreshed; any
                                        // other host just gets the message.
                                        if (Activity is CommentsActivity)
                                        {
                                            (Activity as CommentsActivity).refresh();
                                        }
                                        else if (Activity is PublicMessagesActivity)
                                        {
                                            (Activity as PublicMessagesActivity).refresh();
                                        }
                                        GM.CustomToast(Activity, "پیام ارسال شد");
                                        Dismiss();
                                    }
                                    else
                                    {
                                        button.Enabled = true;
                                        button.Text = "ارسال";
                                        GM.CustomToast(Activity, "خطا در ارسال پیام");
                                    }
                                });
                            }
                            catch
                            {
                                CX?.RunOnUiThread(() =>
                                {
                                    button.Enabled = true;
                                    button.Text = "ارسال";
                                    GM.CustomToast(Activity, "ارتباط با اینترنت خود را بررسی نمایید.");
                                });
                            }
                        });
                    }
                };
            }

            return view;
        }
    }
}
