/*
 * Shows and edits the user's personal profile: name, contact fields, password, birthday, and a
 * status (providing, pregnant or newborn) whose extra date inputs appear or hide depending on the
 * choice. Every control reads from and writes back to the shared MainActivity.PInfo record.
 * OnCreateView binds each spinner to a HintAdapter whose Count position serves as the "nothing
 * chosen" state, fills the controls from PInfo and wires the handlers; refresh and the server
 * fetch later re-fill the same controls from PInfo. The confirm button runs ValidateInfo, converts
 * the Persian calendar spinner choices to Gregorian dates, stores PInfo in the local database,
 * queues an upload and raises OnSaveInfo. When the fragment is tagged "MainInfo", a pool thread
 * also fetches the profile from the server and checks for an app update, showing an optional or a
 * mandatory update dialog; the mandatory dialog's exit button sets a static flag that makes
 * OnDestroy kill the process.
 */
using Android;
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.Graphics;
using Android.OS;
using Android.Runtime;
using Android.Speech;
using Android.Views;
using Android.Views.InputMethods;
using Android.Widget;
using AndroidX.Fragment.App;
using ImageViews.Rounded;
using Lyft.Scissors;
using Microsoft.AppCenter.Analytics;
using Microsoft.AppCenter.Crashes;
using DraroVo.Models;
using DraroVo.classes.Enums;
using Org.Json;
using SQLite;
using Syncfusion.SfImageEditor.Android;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.WebSockets;
using System.Text.RegularExpressions;
using System.Threading;
using static Android.Views.View;
using static AndroidX.AppCompat.App.AlertDialog;
using static DraroVo.Models.Enums;
using Color = Android.Graphics.Color;
using Syncfusion.SfChart.Android;
using DraroVo.Adapters;
using Android.Views.Animations;

namespace DraroVo.classes
{
    public class InfoFragment : AndroidX.Fragment.App.Fragment
    {
        /// <summary>
        /// Platform drawable that ValidateInfo places at the left of a text field to mark it as
        /// failing; passing 0 for every side removes it again.
        /// </summary>
        private const int ErrorIconResource = Android.Resource.Drawable.IcNotificationOverlay;
        /// <summary>
        /// Shared out targets for GM.DatetimeToPersian and SetLMPData; each conversion overwrites
        /// them, so they only hold the most recently converted Persian date.
        /// </summary>
        int day, month, year;
        DateTime datecheck;
        /// <summary>
        /// Set true in OnCreate; the week and status handlers act on user changes only when this is
        /// false, which keeps them quiet while the initial values load.
        /// </summary>
        public bool initialloading;
        public InputMethodManager imm;
        /// <summary>
        /// Static, so the value outlives this fragment instance; the mandatory update dialog's exit
        /// button sets it, and OnDestroy reads it to decide whether to kill the process.
        /// </summary>
        private static bool forceExit = false;
        Database db = new Database();
        GeneralMethods GM = new GeneralMethods();
        bool confirming = false;
        public static bool ChangeFromMain = false;
        public static bool ChangeFromCalendar = false;
        ScrollView scrollView1;
        Button btConfirmInfo;
        TextView tvMobile, tvUsername;
        RoundedImageView imgHomeProfileInfo;
        EditText etName, etLastName, etPassword, etEmail;
        Spinner spinnerDay, spinnerMonth, spinnerYear, spinnerWeek, spinnerDayLMP, spinnerMonthLMP, spinnerYearLMP, spinnerDayChildBirth,
                spinnerMonthChildBirth, spinnerYearChildBirth, spinnerStatus;
        Button btActiveChild;
        EditText tvActiveChild;
        LinearLayout LinearLayoutLMP, LinearLayoutChildBirth, LinearLayoutWeek;
        /// <summary>
        /// Copied from PInfo whenever the form is filled and written back unchanged on save; the
        /// form has no control for editing them.
        /// </summary>
        public int doctorId, userId;
        /// <summary>
        /// Carried from PInfo through the form and back into PInfo on save, like the ids above.
        /// </summary>
        string SerialNumber;
        string androidId;
        /// <summary>
        /// Kept as fields, unlike the day and month adapters, because the year spinners are
        /// positioned later by looking up a Persian-digit year string with GetPosition.
        /// </summary>
        HintAdapter adapterYLMP, adapterY, adapterYChildBirth;
        LinearLayout linearActiveChild;
        /// <summary>
        /// preStatus is the status PInfo held before the save, so a handler can compare it with the
        /// new PInfo.Status.
        /// </summary>
        public delegate void SaveInfoEventHandler(object sender, int? preStatus);
        /// <summary>
        /// Raised by the server fetch when its result code reports that the profile image changed
        /// on the server.
        /// </summary>
        public event EventHandler OnServerChanegdProfileImage;
        /// <summary>
        /// Raised at the end of a successful save, after the local write and the upload has been
        /// queued.
        /// </summary>
        public event SaveInfoEventHandler OnSaveInfo;

        public override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            // Marks the start of loading; SpinnerWeek_ItemSelected and the Pregnant case of
            // spinnerStatus_ItemSelected test this flag before acting on a selection.
            initialloading = true;
        }
        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            // Inflates without attaching to the container (false); the fragment manager attaches
            // the returned view.
            View view = inflater.Inflate(Resource.Layout.home_info, container, false);

            scrollView1 = view.FindViewById<ScrollView>(Resource.Id.scrollView1);
            btConfirmInfo = view.FindViewById<Button>(Resource.Id.btConfirmInfo);
            etName = view.FindViewById<EditText>(Resource.Id.etName);
            etLastName = view.FindViewById<EditText>(Resource.Id.etLastName);
            tvUsername = view.FindViewById<TextView>(Resource.Id.tvUsername);
            etPassword = view.FindViewById<EditText>(Resource.Id.etPassword);
            tvMobile = view.FindViewById<TextView>(Resource.Id.tvMobile);
            etEmail = view.FindViewById<EditText>(Resource.Id.etEmail);
            //set info in form
            etName.Text = MainActivity.PInfo.FirstName;
            etLastName.Text = MainActivity.PInfo.LastName;
            tvUsername.Text = MainActivity.PInfo.UserName;
            tvMobile.Text = MainActivity.PInfo.Mobile;
            etPassword.Text = MainActivity.PInfo.Password;
            SerialNumber = MainActivity.PInfo.SerialNumber;
            userId = MainActivity.PInfo.ID;
            doctorId = MainActivity.PInfo.DoctorId;
            // Email is copied only when non-empty, so an empty stored email leaves whatever text
            // the layout gives the field.
            if (!string.IsNullOrEmpty(MainActivity.PInfo.Email))
                etEmail.Text = MainActivity.PInfo.Email;

            //active child
            linearActiveChild = view.FindViewById<LinearLayout>(Resource.Id.linearActiveChild);
            // The show-password checkbox is local; its handler switches the password field's input
            // type between hidden and visible.
            CheckBox chbShowPass = view.FindViewById<CheckBox>(Resource.Id.chbShowPass);
            chbShowPass.CheckedChange += chbShowPass_CheckedChange;
            etPassword = view.FindViewById<EditText>(Resource.Id.etPassword);
            spinnerDay = view.FindViewById<Spinner>(Resource.Id.spinnerDay);
            spinnerMonth = view.FindViewById<Spinner>(Resource.Id.spinnerMonth);
            spinnerYear = view.FindViewById<Spinner>(Resource.Id.spinnerYear);
            spinnerStatus = view.FindViewById<Spinner>(Resource.Id.spinnerStatus);
            spinnerWeek = view.FindViewById<Spinner>(Resource.Id.spinnerWeek);
            spinnerDayLMP = view.FindViewById<Spinner>(Resource.Id.spinnerDayLMP);
            spinnerMonthLMP = view.FindViewById<Spinner>(Resource.Id.spinnerMonthLMP);
            spinnerYearLMP = view.FindViewById<Spinner>(Resource.Id.spinnerYearLMP);
            spinnerDayChildBirth = view.FindViewById<Spinner>(Resource.Id.spinnerDayChildBirth);
            spinnerMonthChildBirth = view.FindViewById<Spinner>(Resource.Id.spinnerMonthChildBirth);
            spinnerYearChildBirth = view.FindViewById<Spinner>(Resource.Id.spinnerYearChildBirth);
            // The child birth date spinners are display only; the date they show comes from the
            // active child record and changes through the child screens opened by btActiveChild.
            spinnerDayChildBirth.Enabled = false;
            spinnerMonthChildBirth.Enabled = false;
            spinnerYearChildBirth.Enabled = false;
            btActiveChild = view.FindViewById<Button>(Resource.Id.btActiveChild);
            btActiveChild.Click += BtActiveChild_Click;
            tvActiveChild = view.FindViewById<EditText>(Resource.Id.tvActiveChild);
            // Tapping the read-only child name shows a toast that points the user to the child
            // button instead of allowing edits.
            tvActiveChild.Click += TvActiveChild_Click;
            //Birthday Define Spinner
            HintAdapter adapterD = new HintAdapter(Activity, Resource.Layout.support_simple_spinner_dropdown_item, GeneralMethods.Days);
            adapterD.SetDropDownViewResource(Resource.Layout.spinner_dropdown_item);
            spinnerDay.Adapter = adapterD;
            // Position Count is the hint state; a stored birthday, if any, overrides it further
            // down.
            spinnerDay.SetSelection(spinnerDay.Count);

            //LMP Define Spinner
            HintAdapter adapterDLMP = new HintAdapter(Activity, Resource.Layout.support_simple_spinner_dropdown_item, GeneralMethods.Days);
            adapterDLMP.SetDropDownViewResource(Resource.Layout.spinner_dropdown_item);
            spinnerDayLMP.Adapter = adapterDLMP;
            spinnerDayLMP.SetSelection(spinnerDayLMP.Count);

            //ChildBirth Define Spinner
            HintAdapter adapterDChildBirth = new HintAdapter(Activity, Resource.Layout.support_simple_spinner_dropdown_item, GeneralMethods.Days);
            adapterDChildBirth.SetDropDownViewResource(Resource.Layout.spinner_dropdown_item);
            spinnerDayChildBirth.Adapter = adapterDChildBirth;
            spinnerDayChildBirth.SetSelection(spinnerDayChildBirth.Count);

            //Birthday Month Spinner
            HintAdapter adapterM = new HintAdapter(Activity, Resource.Layout.support_simple_spinner_dropdown_item, GeneralMethods.Months);
            adapterM.SetDropDownViewResource(Resource.Layout.spinner_dropdown_item);
            spinnerMonth.Adapter = adapterM;
            spinnerMonth.SetSelection(spinnerMonth.Count);

            //LMP Month Spinner
            HintAdapter adapterMLMP = new HintAdapter(Activity, Resource.Layout.support_simple_spinner_dropdown_item, GeneralMethods.Months);
            adapterMLMP.SetDropDownViewResource(Resource.Layout.spinner_dropdown_item);
            spinnerMonthLMP.Adapter = adapterMLMP;
            spinnerMonthLMP.SetSelection(spinnerMonthLMP.Count);

            //ChildBirth Month Spinner
            HintAdapter adapterMChildBirth = new HintAdapter(Activity, Resource.Layout.support_simple_spinner_dropdown_item, GeneralMethods.Months);
            adapterMChildBirth.SetDropDownViewResource(Resource.Layout.spinner_dropdown_item);
            spinnerMonthChildBirth.Adapter = adapterMChildBirth;
            spinnerMonthChildBirth.SetSelection(spinnerMonthChildBirth.Count);

            //Birth Year Spinner
            adapterY = new HintAdapter(Activity, Resource.Layout.support_simple_spinner_dropdown_item, GeneralMethods.Years);
            adapterY.SetDropDownViewResource(Resource.Layout.spinner_dropdown_item);
            spinnerYear.Adapter = adapterY;
            spinnerYear.SetSelection(spinnerYear.Count);

            //Birth LMP Spinner
            adapterYLMP = new HintAdapter(Activity, Resource.Layout.support_simple_spinner_dropdown_item, GM.GetLastYears(2));
            adapterYLMP.SetDropDownViewResource(Resource.Layout.spinner_dropdown_item);
            spinnerYearLMP.Adapter = adapterYLMP;
            spinnerYearLMP.SetSelection(spinnerYearLMP.Count);

            //Birth ChildBirth Spinner
            adapterYChildBirth = new HintAdapter(Activity, Resource.Layout.support_simple_spinner_dropdown_item, GM.GetLastYears(60));
            adapterYChildBirth.SetDropDownViewResource(Resource.Layout.spinner_dropdown_item);
            spinnerYearChildBirth.Adapter = adapterYChildBirth;
            spinnerYearChildBirth.SetSelection(spinnerYearChildBirth.Count);

            //Status Spinner
            HintAdapter adapterS = new HintAdapter(Activity, Resource.Layout.support_simple_spinner_dropdown_item, GeneralMethods.Statuses);
            adapterS.SetDropDownViewResource(Resource.Layout.spinner_dropdown_item);
            spinnerStatus.Adapter = adapterS;
            // Status starts at position 3, not at Count; the stored status, when present, replaces
            // it a few lines below.
            spinnerStatus.SetSelection(3);

            //Birth Week Spinner
            HintAdapter adapterW = new HintAdapter(Activity, Resource.Layout.support_simple_spinner_dropdown_item, GeneralMethods.PregnancyWeek);
            adapterW.SetDropDownViewResource(Resource.Layout.spinner_dropdown_item);
            spinnerWeek.Adapter = adapterW;
            spinnerWeek.SetSelection(spinnerWeek.Count);


            //Linear Layouts for
            LinearLayoutLMP = view.FindViewById<LinearLayout>(Resource.Id.LinearLayoutLMP);
            LinearLayoutChildBirth = view.FindViewById<LinearLayout>(Resource.Id.LinearLayoutChildBirth);
            LinearLayoutWeek = view.FindViewById<LinearLayout>(Resource.Id.LinearLayoutWeek);
            Button btLMP = view.FindViewById<Button>(Resource.Id.btLMP);
            imgHomeProfileInfo = view.FindViewById<RoundedImageView>(Resource.Id.imgHomeProfileInfo);
            imgHomeProfileInfo.Click += imgHomeProfile_Click;
            // A stored status selects its own spinner position, since status values and positions
            // line up; without one the user is sent to InfoActivity and this activity is finished,
            // unless the fragment is already hosted under the "InfoActivation" tag, where
            // redirecting would reopen the same form.
            if (MainActivity.PInfo.Status != null)
                spinnerStatus.SetSelection((int)MainActivity.PInfo.Status);
            else
            {
                if (Tag != "InfoActivation")
                {
                    Activity.StartActivity(typeof(InfoActivity));
                    Activity.Finish();
                }
            }
            // The stored Gregorian birthday is converted to Persian day, month and year; if
            // conversion fails the spinners keep their hint positions.
            if (MainActivity.PInfo.BirthDay != null)
            {
                // convert gregorian to shamsi date
                if (GM.DatetimeToPersian(MainActivity.PInfo.BirthDay.Value, out day, out month, out year))
                {
                    int position = 0;
                    // Spinner positions are zero-based, so day 12 selects position 11 and month 5
                    // selects position 4.
                    spinnerDay.SetSelection(day - 1);
                    spinnerMonth.SetSelection(month - 1);
                    // Year items are stored as strings in Persian digits, so the year is converted
                    // with toPersianNumber before the lookup; the spinner is then moved to the
                    // position found.
                    position = adapterY.GetPosition(FormatHelper.toPersianNumber(year.ToString()));
                    spinnerYear.SetSelection(position);
                }
            }
            //get active child from db
            MainActivity.ActiveChild = db.GetActiveChild();
            if (MainActivity.ActiveChild != null)
            {
                tvActiveChild.Text = MainActivity.ActiveChild.Name;
            }
            // The Pregnant branch tests the stored status, while the NewBorn branch tests the
            // spinner's item id, which at this point mirrors the stored status or the default
            // position 3.
            if (MainActivity.PInfo.Status == (int)EnumPersonalStatus.Pregnant)//if status is Pregnant
            {
                if (MainActivity.PInfo.PregnancyStartDay != null)
                {
                    // SetLMPData fills the last period spinners from PregnancyStartDay and moves
                    // the week spinner to MainActivity.MyWeek; it needs PregnancyStartDay to be
                    // non-null, which the check above ensures.
                    SetLMPData(adapterYLMP, out day, out month, out year);
                }
            }
            else if (spinnerStatus.SelectedItemId == (int)EnumPersonalStatus.NewBorn)
            {
                int position = 0;
                if (MainActivity.ActiveChild != null)
                {
                    // The active child's birthdate overwrites PInfo.ChildBirth, so the date shown
                    // follows whichever child is active.
                    MainActivity.PInfo.ChildBirth = MainActivity.ActiveChild.Birthdate;
                }

                // With no child birth date there is nothing to show, so the child birth section
                // stays hidden.
                if (MainActivity.PInfo.ChildBirth == null)
                {
                    LinearLayoutChildBirth.Visibility = ViewStates.Gone;
                }
                else
                {
                    LinearLayoutChildBirth.Visibility = ViewStates.Visible;

                    if (GM.DatetimeToPersian(MainActivity.PInfo.ChildBirth.Value, out day, out month, out year))
                    {
                        spinnerDayChildBirth.SetSelection(day - 1);
                        spinnerMonthChildBirth.SetSelection(month - 1);
                        position = adapterYChildBirth.GetPosition(FormatHelper.toPersianNumber(year.ToString()));
                        spinnerYearChildBirth.SetSelection(position);
                    }
                }
            }

            // Handlers are attached only after all the initial selections above have been made.
            btLMP.Click += btLMP_Click;
            btConfirmInfo.Click += btConfirmInfo_Click;
            spinnerDay.ItemSelected += spinnerDay_ItemSelected;
            spinnerMonth.ItemSelected += spinnerMonth_ItemSelected;
            spinnerYear.ItemSelected += spinnerYear_ItemSelected;
            spinnerStatus.ItemSelected += spinnerStatus_ItemSelected;
            spinnerWeek.ItemSelected += SpinnerWeek_ItemSelected;
            tvUsername.Click += etUsernam_Click;
            tvMobile.Click += TvMobile_Click;

            // Only the "MainInfo" host triggers the background profile fetch and the update check.
            if (Tag == "MainInfo") GetPersonalInfoFromServer();

            // Shows the cached profile photo if one has been loaded; otherwise the layout's
            // default image stays.
            Bitmap bitmap = GeneralMethods.ProfilePhoto;
            if (bitmap != null)
                SetImageProfile(bitmap);
            return view;
        }

        private void TvMobile_Click(object sender, EventArgs e)
        {
            // Username and mobile are read-only here; tapping them only shows a toast, and the
            // same message is used by etUsernam_Click.
            GM.CustomToast(Activity, "نام کاربری و شماره موبایل قابل تغییر نمی باشند.");
        }

        private void TvActiveChild_Click(object sender, EventArgs e)
        {
            // Points the user to the child button, since the child name field is not edited
            // directly.
            GM.CustomToast(Activity, "انتخاب فرزند را بزنید.");
        }

        private void BtActiveChild_Click(object sender, EventArgs e)
        {
            // Re-reads the active child from the database so the choice of screen reflects the
            // current records, not a stale static.
            MainActivity.ActiveChild = db.GetActiveChild();
            // With an active child the children list opens; without one ChildInfoActivity opens in
            // "Insert" mode to create the first child. Both use the same ChildrenActivity request
            // code, so the host activity handles either result in one place.
            if (MainActivity.ActiveChild != null)
            {
                Intent intent = new Intent(Activity, typeof(ChildrenActivity));
                Activity.StartActivityForResult(intent, (int)ActivityResults.ChildrenActivity);
                // Slide animation: the new screen comes in from the right while the current one
                // leaves to the left.
                Activity.OverridePendingTransition(Resource.Animation.pull_in_right, Resource.Animation.push_out_left);
            }
            else
            {
                Intent intent = new Intent(Activity, typeof(ChildInfoActivity));
                intent.PutExtra("Type", "Insert");
                Activity.StartActivityForResult(intent, (int)ActivityResults.ChildrenActivity);
                Activity.OverridePendingTransition(Resource.Animation.pull_in_right, Resource.Animation.push_out_left);
            }

        }
        /// <summary>
        /// Re-syncs the child controls with MainActivity.ActiveChild. With no active child the name
        /// is cleared and, if the stored status is Provide, that status is reselected; otherwise
        /// the name and the child birth spinners are filled from the child's birthdate.
        /// </summary>
        public void RefreshChild()
        {
            if (MainActivity.ActiveChild == null)
            {
                tvActiveChild.Text = "";
                if (MainActivity.PInfo.Status == (int)EnumPersonalStatus.Provide)
                    spinnerStatus.SetSelection((int)EnumPersonalStatus.Provide);
            }
            else
            {
                tvActiveChild.Text = MainActivity.ActiveChild.Name;
                // Uses the child's Birthdate directly, not PInfo.ChildBirth, so the spinners show
                // the active child even before a save copies the date into PInfo.
                if (GM.DatetimeToPersian(MainActivity.ActiveChild.Birthdate, out day, out month, out year))
                {
                    spinnerDayChildBirth.SetSelection(day - 1);
                    spinnerMonthChildBirth.SetSelection(month - 1);
                    int position = adapterYChildBirth.GetPosition(FormatHelper.toPersianNumber(year.ToString()));
                    spinnerYearChildBirth.SetSelection(position);
                }
            }
        }
        /// <summary>
        /// Re-fills every control from PInfo without recreating the adapters, following the same
        /// steps as OnCreateView. For status NewBorn it reads MainActivity.ActiveChild.Name and
        /// PInfo.ChildBirth.Value directly, so both are expected to be set whenever that status is
        /// stored.
        /// </summary>
        public void refresh()
        {
            if (MainActivity.PInfo.Status == (int)EnumPersonalStatus.NewBorn)
            {
                tvActiveChild.Text = MainActivity.ActiveChild.Name;
                if (GM.DatetimeToPersian(MainActivity.PInfo.ChildBirth.Value, out day, out month, out year))
                {
                    spinnerDayChildBirth.SetSelection(day - 1);
                    spinnerMonthChildBirth.SetSelection(month - 1);
                    int position = adapterYChildBirth.GetPosition(FormatHelper.toPersianNumber(year.ToString()));
                    spinnerYearChildBirth.SetSelection(position);
                }
            }
            etName.Text = MainActivity.PInfo.FirstName;
            etLastName.Text = MainActivity.PInfo.LastName;
            tvUsername.Text = MainActivity.PInfo.UserName;
            tvMobile.Text = MainActivity.PInfo.Mobile;
            etPassword.Text = MainActivity.PInfo.Password;
            SerialNumber = MainActivity.PInfo.SerialNumber;
            userId = MainActivity.PInfo.ID;
            doctorId = MainActivity.PInfo.DoctorId;
            if (!string.IsNullOrEmpty(MainActivity.PInfo.Email))
                etEmail.Text = MainActivity.PInfo.Email;
            if (MainActivity.PInfo.Status != null)
            {
                spinnerStatus.SetSelection((int)MainActivity.PInfo.Status);
            }
            else
            {
                // Same redirect as in OnCreateView: a record with no status is sent to
                // InfoActivity unless this fragment is the activation form itself.
                if (Tag != "InfoActivation")
                {
                    Activity.StartActivity(typeof(InfoActivity));
                    Activity.Finish();
                }
            }
            if (MainActivity.PInfo.BirthDay != null)
            {
                // convert gregorian to shamsi date
                if (GM.DatetimeToPersian(MainActivity.PInfo.BirthDay.Value, out day, out month, out year))
                {
                    int position = 0;
                    spinnerDay.SetSelection(day - 1);
                    spinnerMonth.SetSelection(month - 1);
                    position = adapterY.GetPosition(FormatHelper.toPersianNumber(year.ToString()));
                    spinnerYear.SetSelection(position);
                }
            }
            // Pregnancy dates are restored only when a start day is stored, because SetLMPData
            // reads PregnancyStartDay.Value.
            if (MainActivity.PInfo.Status == (int)EnumPersonalStatus.Pregnant)//if status is Pregnant
            {
                if (MainActivity.PInfo.PregnancyStartDay != null)
                {
                    SetLMPData(adapterYLMP, out day, out month, out year);
                }
            }
            else if (MainActivity.PInfo.Status == (int)EnumPersonalStatus.NewBorn)
            {
                int position = 0;
                if (GM.DatetimeToPersian(MainActivity.PInfo.ChildBirth.Value, out day, out month, out year))
                {
                    spinnerDayChildBirth.SetSelection(day - 1);
                    spinnerMonthChildBirth.SetSelection(month - 1);
                    position = adapterYChildBirth.GetPosition(FormatHelper.toPersianNumber(year.ToString()));
                    spinnerYearChildBirth.SetSelection(position);
                }
            }
        }
        /// <summary>
        /// Week and last period date are two ways to fix the pregnancy start. When the user picks a
        /// week other than the current one (MyWeek 12 maps to position 11), the last period
        /// spinners return to their hint positions and the section hides, so a later save derives
        /// the start from the week.
        /// </summary>
        private void SpinnerWeek_ItemSelected(object sender, AdapterView.ItemSelectedEventArgs e)
        {
            if (!initialloading && MainActivity.MyWeek - 1 != spinnerWeek.SelectedItemPosition)
            {
                spinnerDayLMP.SetSelection(spinnerDayLMP.Count);
                spinnerMonthLMP.SetSelection(spinnerMonthLMP.Count);
                spinnerYearLMP.SetSelection(spinnerYearLMP.Count);
                LinearLayoutLMP.Visibility = ViewStates.Gone;
            }
        }

        /// <summary>
        /// Runs on a pool thread: it fetches the profile, refreshes the controls on the UI thread
        /// if PInfo changed, then asks the server about a newer app version and shows an update
        /// dialog. The caller returns as soon as the work is queued.
        /// </summary>
        public void GetPersonalInfoFromServer()
        {
            // line records the last step reached; the catch at the end sends it as the "line"
            // attribute with the tracked error.
            int line = 1;
            try
            {
                line = 2;
                // VersionCode 0 means "no update"; if the version request below fails, this
                // default stays and the update dialog is skipped.
                DraroVo.Models.AndroidVersion version = new DraroVo.Models.AndroidVersion() { VersionCode = 0 };
                line = 3;

                ThreadPool.QueueUserWorkItem(state =>
                {
                    line = 4;
                    string result = "";
                    try
                    {
                        // Any failure of the profile request is swallowed and leaves result empty,
                        // which skips the profile refresh but still lets the version check run.
                        result = APIMethodes.shared.GetPersonalInfo();
                    }
                    catch { }
                    line = 5;
                    if (!string.IsNullOrEmpty(result))
                    {
                        // Result codes as handled here: "1" and "2" refresh the form from PInfo,
                        // "2" also raises the image event, and "3" raises only the image event;
                        // any other value does nothing.
                        if (result == "1" || result == "2")
                        {
                            line = 555;
                            // The fragment may be detached or the main screen gone by the time the
                            // request returns, so UI work is posted only while Activity exists and
                            // MainActivity.MyWeek's host reports MainIsActive.
                            if (Activity != null && MainActivity.MainIsActive)
                            {
                                Activity.RunOnUiThread(() =>
                                {
                                    line = 556;
                                    // The controls are re-filled from MainActivity.PInfo rather
                                    // than from result, so the fetch is expected to have updated
                                    // PInfo itself.
                                    etName.Text = MainActivity.PInfo.FirstName;
                                    etLastName.Text = MainActivity.PInfo.LastName;
                                    tvUsername.Text = MainActivity.PInfo.UserName;
                                    tvMobile.Text = MainActivity.PInfo.Mobile;
                                    etPassword.Text = MainActivity.PInfo.Password;
                                    SerialNumber = MainActivity.PInfo.SerialNumber;
                                    userId = MainActivity.PInfo.ID;
                                    doctorId = MainActivity.PInfo.DoctorId;
                                    line = 557;
                                    if (result == "2")
                                        OnServerChanegdProfileImage(this, new EventArgs());
                                    line = 558;

                                    if (MainActivity.PInfo.Status != null)
                                    {
                                        line = 559;
                                        spinnerStatus.SetSelection((int)MainActivity.PInfo.Status);
                                        line = 560;
                                        int position = 0;
                                        // The birthday is converted only inside the Status != null
                                        // block, so BirthDay.Value is read only for records that
                                        // have a status.
                                        if (GM.DatetimeToPersian(MainActivity.PInfo.BirthDay.Value, out day, out month, out year))
                                        {
                                            line = 561;
                                            spinnerDay.SetSelection(day - 1);
                                            spinnerMonth.SetSelection(month - 1);
                                            position = adapterY.GetPosition(FormatHelper.toPersianNumber(year.ToString()));
                                            spinnerYear.SetSelection(position);
                                            line = 562;
                                        }

                                        if (MainActivity.PInfo.Status == (int)EnumPersonalStatus.Pregnant)//if status is Pregnant
                                        {
                                            if (MainActivity.PInfo.PregnancyStartDay != null)
                                            {
                                                line = 563;
                                                SetLMPData(adapterYLMP, out day, out month, out year);
                                                line = 564;
                                            }
                                        }
                                        else if (MainActivity.PInfo.Status == (int)EnumPersonalStatus.NewBorn)
                                        {
                                            line = 565;

                                            int birthYearPosition = 0;
                                            if (MainActivity.PInfo.ChildBirth != null)
                                            {
                                                if (GM.DatetimeToPersian(MainActivity.PInfo.ChildBirth.Value, out day, out month, out year))
                                                {
                                                    line = 566;
                                                    spinnerDayChildBirth.SetSelection(day - 1);
                                                    spinnerMonthChildBirth.SetSelection(month - 1);
                                                    birthYearPosition = adapterYChildBirth.GetPosition(FormatHelper.toPersianNumber(year.ToString()));
                                                    spinnerYearChildBirth.SetSelection(birthYearPosition);
                                                    line = 567;
                                                }
                                            }
                                        }
                                    }
                                });
                            }
                        }
                        else if (result == "3")
                        {
                            line = 568;
                            // For code "3" the image event is raised directly from the pool
                            // thread, with a null check, and no controls are touched.
                            OnServerChanegdProfileImage?.Invoke(this, new EventArgs());
                            line = 569;
                        }
                    }
                    try
                    {
                        line = 570;
                        // Asks the server for version information; the false argument is passed
                        // through unchanged, and failures are swallowed so version keeps its
                        // default.
                        version = APIMethodes.shared.UpdateExist(false);
                        line = 571;
                    }
                    catch { }
                    line = 6;
                    // A null result or VersionCode 0 means no update is offered.
                    if (version != null && version.VersionCode != 0)
                    {
                        line = 7;
                        if (Activity != null && MainActivity.MainIsActive)
                        {
                            Activity.RunOnUiThread(() =>
                            {
                                line = 8;
                                if (version != null)
                                {
                                    line = 9;
                                    // If the installed build code is at least
                                    // VersionUpdateNecessary, the update is optional and the
                                    // dialog offers "later"; otherwise it is mandatory and the
                                    // dialog offers only download or exit. For example, necessary
                                    // 40 with build 42 gives the optional dialog, and build 38
                                    // gives the mandatory one.
                                    if (version.VersionUpdateNecessary <= GM.GetBuildVersonCode())
                                    {
                                        Builder dialog = new Builder(Activity, Resource.Style.AlertDialogTheme);
                                        line = 11;
                                        // The message starts with GM.KindlyNameStartPersian, a
                                        // form of address for the user, and ends with a line
                                        // asking where to download from.
                                        dialog.SetMessage(GM.KindlyNameStartPersian + "، هم اکنون نسخه جدید اپلیکیشن اوما آماده دانلود می باشد\n\nدانلود از :");
                                        line = 12;
                                        // Button layout depends on which download paths the server
                                        // sent: both paths give two buttons, only GooglePlayPath
                                        // gives one store button, and any other case gives a
                                        // single button for ZenvariaPath.
                                        if (!string.IsNullOrEmpty(version.ZenvariaPath) && !string.IsNullOrEmpty(version.GooglePlayPath))
                                        {
                                            line = 13;
                                            dialog.SetPositiveButton("سایت اوما", delegate
                                            {
                                                line = 14;
                                                // Opens the site download path in whatever app
                                                // handles ACTION_VIEW for that URI.
                                                var uri = Android.Net.Uri.Parse(version.ZenvariaPath);
                                                var intent = new Intent(Intent.ActionView, uri);
                                                StartActivity(intent);
                                                line = 15;
                                            });
                                            dialog.SetNegativeButton("گوگل پلی", delegate
                                            {
                                                line = 16;
                                                // Fixed package id that the optional dialog's store
                                                // button uses to build its links, instead of the
                                                // GooglePlayPath the server sent.
                                                string appPackageName = "org.zenvaria.oomaapp";
                                                try
                                                {
                                                    // The market: scheme opens the store app directly;
                                                    // if no app handles it, ActivityNotFoundException is
                                                    // thrown and the https store page is opened instead.
                                                    Intent intent = new Intent(Intent.ActionView, Android.Net.Uri.Parse("market://details?id=" + appPackageName));
                                                    intent.AddFlags(ActivityFlags.NewTask);
                                                    StartActivity(intent);
                                                }
                                                catch (ActivityNotFoundException)
                                                {
                                                    Intent intent = new Intent(Intent.ActionView, Android.Net.Uri.Parse("https://play.google.com/store/apps/details?id=" + appPackageName));
                                                    intent.AddFlags(ActivityFlags.NewTask);
                                                    StartActivity(intent);
                                                }
                                                line = 17;
                                            });
                                        }
                                        else if (string.IsNullOrEmpty(version.ZenvariaPath) && !string.IsNullOrEmpty(version.GooglePlayPath))
                                        {
                                            // Only the store path exists here, so the single
                                            // positive button opens GooglePlayPath as sent by the
                                            // server.
                                            dialog.SetPositiveButton("گوگل پلی", delegate
                                            {
                                                line = 18;
                                                var uri = Android.Net.Uri.Parse(version.GooglePlayPath);
                                                var intent = new Intent(Intent.ActionView, uri);
                                                StartActivity(intent);
                                                line = 19;
                                            });


                                        }
                                        else
                                        {
                                            line = 20;
                                            // This branch is also reached when both paths are
                                            // empty, and then the button opens an empty
                                            // ZenvariaPath.
                                            dialog.SetPositiveButton("سایت اوما", delegate
                                            {
                                                line = 21;
                                                var uri = Android.Net.Uri.Parse(version.ZenvariaPath);
                                                var intent = new Intent(Intent.ActionView, uri);
                                                StartActivity(intent);
                                                line = 22;
                                            });
                                        }
                                        line = 23;
                                        // The neutral "later" button has an empty handler, so
                                        // pressing it just dismisses the dialog and the app
                                        // carries on.
                                        dialog.SetNeutralButton("زمانی دیگر", delegate
                                        {
                                        });
                                        dialog.SetIcon(Resource.Drawable.icon_mian);
                                        dialog.SetTitle("به روز رسانی اوما");
                                        // Not cancelable, so the back key and outside taps do not
                                        // dismiss it; the user must press one of its buttons.
                                        dialog.SetCancelable(false);
                                        line = 24;
                                        // The message and button views exist only after Show, so
                                        // they are looked up afterwards by the platform ids
                                        // Message, Button1, Button2 and Button3 (positive,
                                        // negative, neutral) to shrink the text.
                                        var mAlertDialog = dialog.Show();
                                        var alertTextMessage = (TextView)mAlertDialog.FindViewById(Android.Resource.Id.Message);
                                        var firstButton = (Button)mAlertDialog.FindViewById(Android.Resource.Id.Button1);
                                        var seconedButton = (Button)mAlertDialog.FindViewById(Android.Resource.Id.Button2);
                                        var thirdButton = (Button)mAlertDialog.FindViewById(Android.Resource.Id.Button3);
                                        alertTextMessage.TextSize = 11;
                                        firstButton.TextSize = 12;
                                        seconedButton.TextSize = 12;
                                        thirdButton.TextSize = 12;
                                        line = 25;
                                        // Loads the app's Persian font from assets and applies it
                                        // only to the message text.
                                        Typeface typeFace = Typeface.CreateFromAsset(Activity.Assets, "fonts/IRANSansMobile_Medium.ttf");
                                        alertTextMessage.SetTypeface(typeFace, TypefaceStyle.Normal);
                                    }
                                    else
                                    {
                                        line = 26;
                                        // Mandatory update: same button layouts as the optional
                                        // dialog, but the store button opens GooglePlayPath
                                        // directly, and the neutral button exits instead of
                                        // postponing.
                                        Builder dialog = new Builder(Activity, Resource.Style.AlertDialogTheme);
                                        dialog.SetMessage(GM.KindlyNameStartPersian + "، شما باید نسخه جدید اپلیکیشن اوما را دانلود نمایید\n\nدانلود از :");
                                        line = 27;
                                        if (!string.IsNullOrEmpty(version.ZenvariaPath) && !string.IsNullOrEmpty(version.GooglePlayPath))
                                        {
                                            line = 28;
                                            dialog.SetPositiveButton("سایت اوما", delegate
                                           {
                                               var uri = Android.Net.Uri.Parse(version.ZenvariaPath);
                                               var intent = new Intent(Intent.ActionView, uri);
                                               StartActivity(intent);
                                           });
                                            line = 30;
                                            dialog.SetNegativeButton("گوگل پلی", delegate
                                            {
                                                var uri = Android.Net.Uri.Parse(version.GooglePlayPath);
                                                var intent = new Intent(Intent.ActionView, uri);
                                                StartActivity(intent);
                                            });
                                            line = 31;
                                        }
                                        else if (string.IsNullOrEmpty(version.ZenvariaPath) && !string.IsNullOrEmpty(version.GooglePlayPath))
                                        {
                                            line = 32;
                                            dialog.SetPositiveButton("گوگل پلی", delegate
                                            {
                                                var uri = Android.Net.Uri.Parse(version.GooglePlayPath);
                                                var intent = new Intent(Intent.ActionView, uri);
                                                StartActivity(intent);
                                            });
                                            line = 33;
                                        }
                                        else
                                        {
                                            line = 34;
                                            dialog.SetPositiveButton("سایت اوما", delegate
                                           {
                                               var uri = Android.Net.Uri.Parse(version.ZenvariaPath);
                                               var intent = new Intent(Intent.ActionView, uri);
                                               StartActivity(intent);
                                           });
                                            line = 35;
                                        }
                                        // Exit sets forceExit and FinishAffinity finishes every
                                        // activity of this task; when this fragment is destroyed,
                                        // OnDestroy sees the flag and kills the process.
                                        dialog.SetNeutralButton("خروج", delegate
                                        {
                                            line = 36;
                                            forceExit = true;
                                            Activity.FinishAffinity();
                                            line = 37;
                                        });
                                        line = 38;
                                        dialog.SetIcon(Resource.Drawable.icon_mian);
                                        dialog.SetTitle("به روز رسانی اوما");
                                        dialog.SetCancelable(false);
                                        var mAlertDialog = dialog.Show();
                                        var alertTextMessage = (TextView)mAlertDialog.FindViewById(Android.Resource.Id.Message);
                                        var firstButton = (Button)mAlertDialog.FindViewById(Android.Resource.Id.Button1);
                                        var seconedButton = (Button)mAlertDialog.FindViewById(Android.Resource.Id.Button2);
                                        var thirdButton = (Button)mAlertDialog.FindViewById(Android.Resource.Id.Button3);
                                        thirdButton.TextSize = 12;
                                        alertTextMessage.TextSize = 11;
                                        firstButton.TextSize = 12;
                                        seconedButton.TextSize = 12;
                                        line = 39;
                                        Typeface typeFace = Typeface.CreateFromAsset(Activity.Assets, "fonts/IRANSansMobile_Medium.ttf");
                                        alertTextMessage.SetTypeface(typeFace, TypefaceStyle.Normal);
                                    }
                                }
                            });
                        }
                    }
                });
            }
            catch (Exception ex)
            {
                var attributes = new Dictionary<string, string> {
                            { "line",line.ToString() }
            };
                // Reports the exception with the last recorded step so crash reports show how far
                // the method got.
                Crashes.TrackError(ex, attributes);
            }
        }
        /// <summary>
        /// Reloads the image from the shared GeneralMethods.ProfilePhoto cache, while
        /// SetImageProfile shows a bitmap passed by the caller.
        /// </summary>
        public void SetProfileImage()
        {
            imgHomeProfileInfo.SetImageBitmap(GeneralMethods.ProfilePhoto);
        }
        void imgHomeProfile_Click(object sender, EventArgs e)
        {
            // Starts the image picker from the host activity, so the ProfilePhoto result arrives
            // in the activity's result handler, not in this fragment.
            Activity.StartActivityForResult(typeof(SelectImageActivity), (int)HubRequest.ProfilePhoto);
        }
        void etUsernam_Click(object sender, EventArgs e)
        {
            GM.CustomToast(Activity, "نام کاربری و شماره موبایل قابل تغییر نمی باشند.");
        }
        /// <summary>
        /// Any real status removes the red error background. The switch shows or hides the week,
        /// last period and child birth sections for the chosen status, and other ids such as
        /// NotSelected leave the sections as they are. Finally the view scrolls to the bottom so a
        /// section that just appeared is in view.
        /// </summary>
        private void spinnerStatus_ItemSelected(object sender, AdapterView.ItemSelectedEventArgs e)
        {
            if (spinnerStatus.SelectedItemId != (int)EnumPersonalStatus.NotSelected)
                spinnerStatus.SetBackgroundResource(Resource.Drawable.back_spinner_without_message);
            switch (e.Id)
            {
                case (long)EnumPersonalStatus.Provide:
                    // Provide needs no extra dates, so all three dependent sections are hidden.
                    LinearLayoutWeek.Visibility = ViewStates.Gone;
                    LinearLayoutLMP.Visibility = ViewStates.Gone;
                    LinearLayoutChildBirth.Visibility = ViewStates.Gone;
                    break;
                case (long)EnumPersonalStatus.Pregnant:
                    // Only on a user change (not during loading) and only when a last period date
                    // is stored, the user is asked whether that date is the last period before the
                    // pregnancy.
                    if (!initialloading && MainActivity.PInfo.LMP != null)
                    {
                        // MiladiToShamsi returns the text "error" when conversion fails; in that
                        // case no dialog is shown.
                        string lmpDate = GM.MiladiToShamsi(MainActivity.PInfo.LMP.Value);
                        if (lmpDate != "error")
                        {
                            Builder dialog = new Builder(Activity, Resource.Style.AlertDialogTheme);
                            dialog.SetMessage("آیا تاریخ " + lmpDate + " روز شروع آخرین پریود شما قبل از بارداری است؟");
                            dialog.SetPositiveButton("بله", delegate
                            {
                                // Confirming adopts the stored LMP as the pregnancy start and
                                // fills the last period spinners and the week spinner from it
                                // through SetLMPData.
                                MainActivity.PInfo.PregnancyStartDay = MainActivity.PInfo.LMP;
                                LinearLayoutLMP.Visibility = ViewStates.Visible;
                                SetLMPData(adapterYLMP, out day, out month, out year);
                            });
                            // Declining only closes the dialog; PregnancyStartDay and the spinners
                            // stay as they were.
                            dialog.SetNegativeButton("خیر", delegate
                            {
                            });
                            dialog.SetIcon(Resource.Drawable.icon_mian);
                            dialog.SetTitle("تعیین دقیق سن بارداری");
                            dialog.SetCancelable(false);
                            var mAlertDialog = dialog.Show();
                            var alertTextMessage = (TextView)mAlertDialog.FindViewById(Android.Resource.Id.Message);
                            alertTextMessage.TextSize = 12;
                            Typeface typeFace = Typeface.CreateFromAsset(Activity.Assets, "fonts/IRANSansMobile_Medium.ttf");
                            alertTextMessage.SetTypeface(typeFace, TypefaceStyle.Normal);
                        }
                    }
                    LinearLayoutChildBirth.Visibility = ViewStates.Gone;
                    // The week section always shows for Pregnant; the last period section is shown
                    // only when a stored LMP exists, and the user can still toggle it with btLMP.
                    if (MainActivity.PInfo.LMP == null)
                    {
                        LinearLayoutWeek.Visibility = ViewStates.Visible;
                        LinearLayoutLMP.Visibility = ViewStates.Gone;
                    }
                    else
                    {
                        LinearLayoutWeek.Visibility = ViewStates.Visible;
                        LinearLayoutLMP.Visibility = ViewStates.Visible;
                    }
                    break;
                case (long)EnumPersonalStatus.NewBorn:
                    LinearLayoutWeek.Visibility = ViewStates.Gone;
                    LinearLayoutLMP.Visibility = ViewStates.Gone;
                    // NewBorn shows the child birth section only when a birth date is known and
                    // fills it the same way OnCreateView does.
                    if (MainActivity.PInfo.ChildBirth == null)
                    {
                        LinearLayoutChildBirth.Visibility = ViewStates.Gone;
                    }
                    else
                    {
                        LinearLayoutChildBirth.Visibility = ViewStates.Visible;
                        if (GM.DatetimeToPersian(MainActivity.PInfo.ChildBirth.Value, out day, out month, out year))
                        {
                            spinnerDayChildBirth.SetSelection(day - 1);
                            spinnerMonthChildBirth.SetSelection(month - 1);
                            int position = adapterYChildBirth.GetPosition(FormatHelper.toPersianNumber(year.ToString()));
                            spinnerYearChildBirth.SetSelection(position);
                        }
                    }
                    break;
            }
            // Scrolls after the visibility changes so the newly shown fields are not left below
            // the screen edge.
            scrollView1.FullScroll(FocusSearchDirection.Down);
        }

        private void spinnerYear_ItemSelected(object sender, AdapterView.ItemSelectedEventArgs e)
        {
            // Position Count is the hint; any real year removes the red error background that
            // ValidateInfo may have set.
            if (spinnerYear.SelectedItemId != spinnerYear.Count)
                spinnerYear.SetBackgroundResource(Resource.Drawable.back_spinner_without_message);
        }

        private void spinnerMonth_ItemSelected(object sender, AdapterView.ItemSelectedEventArgs e)
        {
            // Same hint test as the year spinner, applied to the month.
            if (spinnerMonth.SelectedItemId != spinnerMonth.Count)
                spinnerMonth.SetBackgroundResource(Resource.Drawable.back_spinner_without_message);
        }

        private void spinnerDay_ItemSelected(object sender, AdapterView.ItemSelectedEventArgs e)
        {
            // Same hint test as the year spinner, applied to the day.
            if (spinnerDay.SelectedItemId != spinnerDay.Count)
                spinnerDay.SetBackgroundResource(Resource.Drawable.back_spinner_without_message);
        }

        /// <summary>
        /// Checks every field without stopping at the first failure, so all bad fields are marked
        /// at once: text fields get the error icon, spinners get the "with message" background, and
        /// passing fields are reset. Returns true only when every check passes.
        /// </summary>
        private bool ValidateInfo()
        {
            bool validate = true;
            if (etName.Text == "")
            {
                validate = false;
                etName.SetCompoundDrawablesWithIntrinsicBounds(ErrorIconResource, 0, 0, 0);
            }
            else { etName.SetCompoundDrawablesWithIntrinsicBounds(0, 0, 0, 0); }

            if (etLastName.Text == "")
            {
                validate = false;
                etLastName.SetCompoundDrawablesWithIntrinsicBounds(ErrorIconResource, 0, 0, 0);
            }
            else { etLastName.SetCompoundDrawablesWithIntrinsicBounds(0, 0, 0, 0); }
            // Mobile must be exactly 11 characters and begin with "09"; a 10-character value or
            // one beginning with "98" fails.
            if (tvMobile.Text == "")
            {
                validate = false;
                tvMobile.SetCompoundDrawablesWithIntrinsicBounds(ErrorIconResource, 0, 0, 0);
            }

            else if (tvMobile.Text.Length != 11 || !tvMobile.Text.StartsWith("09"))
            {
                validate = false;
                tvMobile.SetCompoundDrawablesWithIntrinsicBounds(ErrorIconResource, 0, 0, 0);
            }
            else { tvMobile.SetCompoundDrawablesWithIntrinsicBounds(0, 0, 0, 0); }
            // A spinner still at position Count has no real value chosen.
            if (spinnerDay.SelectedItemId == spinnerDay.Count)
            {
                validate = false;
                spinnerDay.SetBackgroundResource(Resource.Drawable.back_spinner_with_message);
            }
            else { spinnerDay.SetBackgroundResource(Resource.Drawable.back_spinner_without_message); }
            if (spinnerMonth.SelectedItemId == spinnerMonth.Count)
            {
                validate = false;
                spinnerMonth.SetBackgroundResource(Resource.Drawable.back_spinner_with_message);
            }
            else { spinnerMonth.SetBackgroundResource(Resource.Drawable.back_spinner_without_message); }
            if (spinnerYear.SelectedItemId == spinnerYear.Count)
            {
                validate = false;
                spinnerYear.SetBackgroundResource(Resource.Drawable.back_spinner_with_message);
            }
            else { spinnerYear.SetBackgroundResource(Resource.Drawable.back_spinner_without_message); }
            if (spinnerStatus.SelectedItemId == (int)EnumPersonalStatus.NotSelected)
            {
                validate = false;
                spinnerStatus.SetBackgroundResource(Resource.Drawable.back_spinner_with_message);
            }
            else { spinnerStatus.SetBackgroundResource(Resource.Drawable.back_spinner_without_message); }
            // Dependent dates are checked by status: for Pregnant the last period spinners are
            // checked only while their section is visible, since otherwise the week spinner
            // supplies the start and is not checked here; for NewBorn a child must be chosen.
            if (spinnerStatus.SelectedItemId != (int)EnumPersonalStatus.Provide)
            {
                if (spinnerStatus.SelectedItemId == (int)EnumPersonalStatus.Pregnant)
                {
                    if (LinearLayoutLMP.Visibility == ViewStates.Visible)
                    {
                        if (spinnerDayLMP.SelectedItemId == spinnerDayLMP.Count)
                        {
                            validate = false;
                            spinnerDayLMP.SetBackgroundResource(Resource.Drawable.back_spinner_with_message);
                        }
                        else { spinnerDayLMP.SetBackgroundResource(Resource.Drawable.back_spinner_without_message); }
                        if (spinnerMonthLMP.SelectedItemId == spinnerMonthLMP.Count)
                        {
                            validate = false;
                            spinnerMonthLMP.SetBackgroundResource(Resource.Drawable.back_spinner_with_message);
                        }
                        else { spinnerMonthLMP.SetBackgroundResource(Resource.Drawable.back_spinner_without_message); }
                        if (spinnerYearLMP.SelectedItemId == spinnerYearLMP.Count)
                        {
                            validate = false;
                            spinnerYearLMP.SetBackgroundResource(Resource.Drawable.back_spinner_with_message);
                        }
                        else { spinnerYearLMP.SetBackgroundResource(Resource.Drawable.back_spinner_without_message); }
                    }
                }

                else if (spinnerStatus.SelectedItemId == (int)EnumPersonalStatus.NewBorn)
                {
                    // Both the displayed name and the shared ActiveChild must be present;
                    // otherwise a toast asks the user to choose a child and the child button gets
                    // the selector background.
                    if (tvActiveChild.Text == "" || MainActivity.ActiveChild == null)
                    {
                        GM.CustomToast(Activity, "انتخاب فرزند را بزنید.");
                        btActiveChild.SetBackgroundResource(Resource.Drawable.back_home_main_btn_selector);
                        validate = false;
                    }
                    else
                    {
                        btActiveChild.SetBackgroundResource(Resource.Drawable.back_home_main_btn);
                        tvActiveChild.Error = null;
                    }
                }
            }
            if (etEmail.Text != "")
            {
                var email = etEmail.Text;
                var regex = new Regex(@"^([\w\.\-]+)@([\w\-]+)((\.(\w){2,3})+)$");
                var match = regex.Match(email);
                if (!match.Success)
                {
                    validate = false;
                    GM.CustomToast(Activity, "ایمیل خود را بصورت صحیح وارد نمایید.");
                    etEmail.SetCompoundDrawablesWithIntrinsicBounds(ErrorIconResource, 0, 0, 0);
                }
                else
                    etEmail.SetCompoundDrawablesWithIntrinsicBounds(0, 0, 0, 0);
            }
            else
                etEmail.SetCompoundDrawablesWithIntrinsicBounds(0, 0, 0, 0);
            return validate;
        }

        /// <summary>
        /// Captures the status before anything changes so OnSaveInfo can report it, hides the
        /// keyboard, validates, turns the status and date spinners into PInfo fields, saves
        /// locally, queues the upload and raises OnSaveInfo. Each failure path returns early
        /// without saving.
        /// </summary>
        private void btConfirmInfo_Click(object sender, EventArgs e)
        {
            int? preStatus = MainActivity.PInfo.Status;
            // The soft keyboard is hidden through each field's window token before validation
            // toasts appear.
            imm = (InputMethodManager)Activity.GetSystemService(Context.InputMethodService);
            imm.HideSoftInputFromWindow(etEmail.WindowToken, 0);
            imm.HideSoftInputFromWindow(etLastName.WindowToken, 0);
            imm.HideSoftInputFromWindow(tvMobile.WindowToken, 0);
            imm.HideSoftInputFromWindow(etName.WindowToken, 0);
            imm.HideSoftInputFromWindow(etPassword.WindowToken, 0);
            imm.HideSoftInputFromWindow(tvUsername.WindowToken, 0);
            imm.HideSoftInputFromWindow(spinnerDay.WindowToken, 0);
            imm.HideSoftInputFromWindow(spinnerDayChildBirth.WindowToken, 0);
            imm.HideSoftInputFromWindow(spinnerDayLMP.WindowToken, 0);
            imm.HideSoftInputFromWindow(spinnerMonth.WindowToken, 0);
            imm.HideSoftInputFromWindow(spinnerMonthChildBirth.WindowToken, 0);
            imm.HideSoftInputFromWindow(spinnerMonthLMP.WindowToken, 0);
            imm.HideSoftInputFromWindow(spinnerStatus.WindowToken, 0);
            imm.HideSoftInputFromWindow(spinnerWeek.WindowToken, 0);
            imm.HideSoftInputFromWindow(spinnerYear.WindowToken, 0);
            imm.HideSoftInputFromWindow(spinnerYearChildBirth.WindowToken, 0);
            imm.HideSoftInputFromWindow(spinnerYearLMP.WindowToken, 0);
            
            if (ValidateInfo())
            {
                var ss = spinnerYear.SelectedItem.ToString();
                // Provide clears every pregnancy and child date so no stale dates stay in the
                // saved record.
                if (spinnerStatus.SelectedItemId == (int)EnumPersonalStatus.Provide)
                {
                    MainActivity.PInfo.PregnancyStartDay = null;
                    MainActivity.PInfo.WeightPrePregnancy = null;
                    MainActivity.PInfo.ChildBirth = null;
                }
                else if (spinnerStatus.SelectedItemId == (int)EnumPersonalStatus.Pregnant)
                {
                    MainActivity.PInfo.ChildBirth = null;
                    // A visible last period section means the start comes from the LMP date; a
                    // hidden one means it comes from the week spinner.
                    if (LinearLayoutLMP.Visibility == ViewStates.Visible)
                    {
                        DateTime? LMP;
                        try
                        {
                            // The Persian-digit year is turned back into English digits and
                            // parsed; month and day item ids are zero-based, so 1 is added to
                            // each. .Value throws if the conversion returns null, and the catch
                            // below handles that like any other bad date.
                            LMP = GM.ConvertShamsitoGregorianDate(int.Parse(FormatHelper.toEnglishNumber(spinnerYearLMP.SelectedItem.ToString())), (int)spinnerMonthLMP.SelectedItemId + 1,
                                 (int)spinnerDayLMP.SelectedItemId + 1).Value;
                            if (LMP != null)
                            {
                                // A last period after today is rejected with a toast and the save
                                // stops.
                                if (LMP > DateTime.Today)
                                {
                                    spinnerDayLMP.SetBackgroundResource(Resource.Drawable.back_spinner_with_message);
                                    spinnerMonthLMP.SetBackgroundResource(Resource.Drawable.back_spinner_with_message);
                                    spinnerYearLMP.SetBackgroundResource(Resource.Drawable.back_spinner_with_message);
                                    GM.CustomToast(Activity, "شما نمی توانید روز آینده را بعنوان شروع پریود خود انتخاب کنید.");
                                    return;
                                }
                                // A last period more than 300 days ago is rejected: 300 days
                                // before today is accepted, 301 days before fails because the
                                // strict comparison then holds.
                                if (LMP.Value.AddDays(300) < DateTime.Today)
                                {
                                    spinnerDayLMP.SetBackgroundResource(Resource.Drawable.back_spinner_with_message);
                                    spinnerMonthLMP.SetBackgroundResource(Resource.Drawable.back_spinner_with_message);
                                    spinnerYearLMP.SetBackgroundResource(Resource.Drawable.back_spinner_with_message);
                                    GM.CustomToast(Activity, "تاریخ وارد شده برای آخرین پریود در محدوده زمانی بارداری قرار ندارد.");
                                    return;
                                }
                                MainActivity.PInfo.LMP = LMP;
                            }
                            else
                            {
                                spinnerDayLMP.SetSelection(31);
                                spinnerDayLMP.SetBackgroundResource(Resource.Drawable.back_spinner_with_message);
                                return;
                            }
                            // An accepted LMP becomes the pregnancy start.
                            MainActivity.PInfo.PregnancyStartDay = MainActivity.PInfo.LMP;
                        }
                        catch
                        {
                            // Any parse or conversion failure moves the last period day spinner to
                            // position 31, marks it red and stops the save.
                            spinnerDayLMP.SetSelection(31);
                            spinnerDayLMP.SetBackgroundResource(Resource.Drawable.back_spinner_with_message);
                            return;
                        }
                    }
                    else
                    {
                        MainActivity.PInfo.LMP = null;
                        // Without an LMP the start is today minus the week item id times 7 days;
                        // for example id 10 gives a start 70 days ago.
                        MainActivity.PInfo.PregnancyStartDay = DateTime.Today.AddDays(-(int)spinnerWeek.SelectedItemId * 7);
                    }
                    // The new pregnancy start is passed to the database so period records are
                    // removed against that date before the profile is saved.
                    db.DeletePeriodsAfteraWeekBeforeDate((DateTime)MainActivity.PInfo.PregnancyStartDay);
                }
                else if (spinnerStatus.SelectedItemId == (int)EnumPersonalStatus.NewBorn)
                {
                    // For NewBorn the saved birth date follows the active child; with no active
                    // child ChildBirth keeps its previous value.
                    if (MainActivity.ActiveChild != null)
                    {
                        MainActivity.PInfo.ChildBirth = MainActivity.ActiveChild.Birthdate;
                    }
                }
                try
                {
                    // The birthday uses the same Persian-to-Gregorian conversion as the last
                    // period; a failure marks the day spinner and stops the save before PInfo is
                    // written.
                    MainActivity.PInfo.BirthDay = GM.ConvertShamsitoGregorianDate(Convert.ToInt32(FormatHelper.toEnglishNumber(spinnerYear.SelectedItem.ToString())), (int)spinnerMonth.SelectedItemId + 1, (int)spinnerDay.SelectedItemId + 1);
                }
                catch
                {
                    spinnerDay.SetSelection(31);
                    spinnerDay.SetBackgroundResource(Resource.Drawable.back_spinner_with_message);
                    return;
                }
                // From here the form values are copied into the shared PInfo; location is zeroed,
                // the last message and answer ids are reset, and several server-side fields are
                // set to null.
                MainActivity.PInfo.DoctorId = doctorId;
                MainActivity.PInfo.FirstName = etName.Text.Trim();
                MainActivity.PInfo.ID = userId;
                MainActivity.PInfo.Email = etEmail.Text;
                MainActivity.PInfo.LastAnswerId = 0;
                MainActivity.PInfo.LastMessageId = 0;
                MainActivity.PInfo.LastName = etLastName.Text.Trim();
                MainActivity.PInfo.Latitude = 0;
                // The spinner's item id is stored as the status byte, relying on status values
                // matching spinner positions, as in the loading code.
                MainActivity.PInfo.Status = (byte)spinnerStatus.SelectedItemId;
                if (MainActivity.PInfo.Status == (int)EnumPersonalStatus.Pregnant)
                {
                    // After saving a pregnancy, the week spinner is moved to MainActivity.MyWeek
                    // so it shows the current week.
                    spinnerWeek.SetSelection(MainActivity.MyWeek - 1);
                }
                MainActivity.PInfo.Longitude = 0;
                MainActivity.PInfo.Mobile = tvMobile.Text.Trim();
                MainActivity.PInfo.ModifiedDate = DateTime.Now.ToUniversalTime();
                MainActivity.PInfo.DraroVoVersion = null;
                MainActivity.PInfo.Password = etPassword.Text;
                MainActivity.PInfo.Mobile = tvMobile.Text;
                MainActivity.PInfo.SerialNumber = SerialNumber;
                MainActivity.PInfo.ShopId = null;
                MainActivity.PInfo.SinkTime = null;
                MainActivity.PInfo.UpdateZenvariaDate = null;
                MainActivity.PInfo.UserName = tvUsername.Text;
                // false marks the record as not yet synced with the server.
                MainActivity.PInfo.PersonalInfoSync = false;
                // On a failed local write a toast is shown and the method returns, so neither the
                // upload nor OnSaveInfo happens.
                if (!(db.InsertOrUpdateTable(MainActivity.PInfo, "ZenvariaData.db")))
                {
                    Toast.MakeText(Activity, "مشکل در ذخیره سازی اطلاعات", ToastLength.Long).Show();
                    return;
                }
                // The upload runs on a pool thread and is not awaited; OnSaveInfo below is raised
                // right away, before the upload finishes.
                System.Threading.ThreadPool.QueueUserWorkItem(state =>
                {
                    APIMethodes.shared.SetPersonalInfo();
                });
              
                // Passes the status captured before the save so the handler can tell whether the
                // status changed.
                OnSaveInfo.Invoke(this, preStatus);
            }
        }

        /// <summary>
        /// Toggles the last period section. Hiding it also clears the error backgrounds on its
        /// spinners, and a hidden section makes the next save compute the start from the week
        /// spinner instead.
        /// </summary>
        private void btLMP_Click(object sender, EventArgs e)
        {
            if (LinearLayoutLMP.Visibility == ViewStates.Invisible || LinearLayoutLMP.Visibility == ViewStates.Gone)
                LinearLayoutLMP.Visibility = ViewStates.Visible;
            else
            {
                LinearLayoutLMP.Visibility = ViewStates.Gone;
                spinnerDayLMP.SetBackgroundResource(Resource.Drawable.back_spinner_without_message);
                spinnerMonthLMP.SetBackgroundResource(Resource.Drawable.back_spinner_without_message);
                spinnerYearLMP.SetBackgroundResource(Resource.Drawable.back_spinner_without_message);
            }
        }
        private void chbShowPass_CheckedChange(object sender, CompoundButton.CheckedChangeEventArgs e)
        {
            // Switching between the visible and hidden password variations shows or masks the text
            // while it stays plain text input.
            if (e.IsChecked)
            {
                etPassword.InputType = Android.Text.InputTypes.ClassText | Android.Text.InputTypes.TextVariationVisiblePassword;
            }
            else
            {
                etPassword.InputType = Android.Text.InputTypes.ClassText | Android.Text.InputTypes.TextVariationPassword;

            }
        }

        /// <summary>
        /// Fills the last period spinners from PInfo.PregnancyStartDay, which must be non-null, and
        /// moves the week spinner to MainActivity.MyWeek - 1. The adapter parameter has the same
        /// name as the field, and callers pass that field. The out values come from
        /// DatetimeToPersian, so the callers' shared day, month and year fields are overwritten.
        /// </summary>
        private void SetLMPData(HintAdapter adapterYLMP, out int day, out int month, out int year)
        {
            if (GM.DatetimeToPersian(MainActivity.PInfo.PregnancyStartDay.Value, out day, out month, out year))
            {
                int position = 0;
                spinnerDayLMP.SetSelection(day - 1);
                spinnerMonthLMP.SetSelection(month - 1);
                position = adapterYLMP.GetPosition(FormatHelper.toPersianNumber(year.ToString()));
                spinnerYearLMP.SetSelection(position);
                spinnerWeek.SetSelection(MainActivity.MyWeek - 1);
            }
        }

        /// <summary>
        /// Clears focus from the text fields, for example so a host can leave the form without a
        /// field keeping the cursor.
        /// </summary>
        public void HideFocus()
        {
            etName.ClearFocus();
            tvUsername.ClearFocus();
            etLastName.ClearFocus();
            etEmail.ClearFocus();
            tvMobile.ClearFocus();
            etPassword.ClearFocus();
        }

        /// <summary>
        /// Shows the bitmap the caller passes, without updating the shared
        /// GeneralMethods.ProfilePhoto cache.
        /// </summary>
        public void SetImageProfile(Bitmap imageBitmap)
        {
            imgHomeProfileInfo.SetImageBitmap(imageBitmap);
        }

        public override void OnDestroy()
        {
            base.OnDestroy();
            // Set only by the mandatory update dialog's exit button; killing the process then
            // makes sure the outdated app does not keep running after its activities have been
            // finished.
            if (forceExit)
                Android.OS.Process.KillProcess(Android.OS.Process.MyPid());
        }
    }
}
