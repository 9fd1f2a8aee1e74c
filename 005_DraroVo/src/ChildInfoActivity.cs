/*
 * Shows a form to add or edit one child: name, gender, a Persian-calendar birth date chosen from
 * three spinners, an active flag and a photo. OnCreate wires the views and, when the launching
 * Intent carries Type "Edit", fills them from the static ChildrenActivity.SelectedChild. Confirm
 * and Remove call the server on a thread-pool thread, write the outcome to the local database,
 * then switch back to the UI thread to close the dialog, show a toast or finish with Result.Ok.
 * The static ImageChanged flag links the photo picker result, the gender handler and the save
 * call, and is cleared on back or after a successful save.
 */
using System;
using System.Threading;
using Android.App;
using Android.Content;
using Android.Graphics;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Views.InputMethods;
using Android.Widget;
using AndroidX.AppCompat.App;
using FFImageLoading;
using FFImageLoading.Transformations;
using FFImageLoading.Work;
using ImageViews.Rounded;
using Newtonsoft.Json.Linq;
using DraroVo.classes;
using DraroVo.Models;
using AlertDialog = AndroidX.AppCompat.App.AlertDialog;

namespace DraroVo
{
    /// <summary>
    /// AdjustResize makes the window shrink when the soft keyboard opens, so the form fields stay
    /// reachable above it.
    /// </summary>
    [Activity(Label = "اطلاعات فرزند", WindowSoftInputMode = SoftInput.AdjustResize)]
    public class ChildInfoActivity : AppCompatActivity
    {
        /// <summary>
        /// Static, so it survives across instances of this activity; it is set when the picker
        /// returns a photo and cleared by the back button, OnBackPressed and a successful save, but
        /// not when a save fails.
        /// </summary>
        public static bool ImageChanged = false;
        Database db = new Database();
        EditText etName;
        RadioButton rbBoy;
        RadioButton rbGirl;
        Spinner spinDayChild;
        Spinner spinMontthChild;
        Spinner spinYearChild;
        RoundedImageView imgChild;
        CheckBox chbActiv;
        /// <summary>
        /// Holds the Intent's "Type" extra; BtConfirm_Click only handles "Insert" and "Edit".
        /// </summary>
        string Type = "";
        GeneralMethods GM = new GeneralMethods();
        /// <summary>
        /// Builder and dialog for the progress overlay shown while BtConfirm_Click waits for the
        /// server; the dialog is dismissed in the UI callback.
        /// </summary>
        AlertDialog.Builder builder;
        AlertDialog dialog;
        Button btRemove;
        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            SetContentView(Resource.Layout.Child_Info_layout);
            etName = FindViewById<EditText>(Resource.Id.etName);
            rbBoy = FindViewById<RadioButton>(Resource.Id.rbBoy);
            rbGirl = FindViewById<RadioButton>(Resource.Id.rbGirl);
            RadioGroup rgGender = FindViewById<RadioGroup>(Resource.Id.rgGender);
            rgGender.CheckedChange += RadioGroupGender_CheckedChange;
            spinDayChild = FindViewById<Spinner>(Resource.Id.spinDayChild);
            spinMontthChild = FindViewById<Spinner>(Resource.Id.spinMontthChild);
            spinYearChild = FindViewById<Spinner>(Resource.Id.spinYearChild);
            imgChild = FindViewById<RoundedImageView>(Resource.Id.imgChild);
            imgChild.Click += ImgChild_Click;
            FindViewById<ImageButton>(Resource.Id.btBack).Click += BtBack_Click;
            FindViewById<Button>(Resource.Id.btConfirm).Click += BtConfirm_Click;
            btRemove = FindViewById<Button>(Resource.Id.btRemove);
            btRemove.Click += BtRemove_Click;
            HintAdapter dayAdapter = new HintAdapter(this, Resource.Drawable.spinnerItem_layout, GeneralMethods.Days);
            dayAdapter.SetDropDownViewResource(Resource.Drawable.spinnerItem_layout_dropdown);
            this.spinDayChild.Adapter = dayAdapter;

            HintAdapter MonthAdapter = new HintAdapter(this, Resource.Drawable.spinnerItem_layout, GeneralMethods.Months);
            MonthAdapter.SetDropDownViewResource(Resource.Drawable.spinnerItem_layout_dropdown);
            this.spinMontthChild.Adapter = MonthAdapter;


            HintAdapter YearAdapter = new HintAdapter(this, Resource.Drawable.spinnerItem_layout, GM.GetLastYears(50));
            YearAdapter.SetDropDownViewResource(Resource.Drawable.spinnerItem_layout_dropdown);
            this.spinYearChild.Adapter = YearAdapter;


            // Each spinner starts at position Count, which BtConfirm_Click treats as the
            // unselected hint state, so a date must be picked before saving.
            spinDayChild.SetSelection(spinDayChild.Count);
            spinMontthChild.SetSelection(spinMontthChild.Count);
            spinYearChild.SetSelection(spinYearChild.Count);

            Type = this.Intent.GetStringExtra("Type");
            chbActiv = FindViewById<CheckBox>(Resource.Id.chbActiv);
            // In edit mode with no SelectedChild this returns early, which also skips the
            // active-flag default and the leave-parenting button set up further down.
            if (Type == "Edit")
            {
                if (ChildrenActivity.SelectedChild == null)
                    return;
                btRemove.Visibility = ViewStates.Visible;
                etName.Text = ChildrenActivity.SelectedChild.Name;
                if (ChildrenActivity.SelectedChild.Gender)
                    rbBoy.Checked = true;
                else
                    rbGirl.Checked = true;

                chbActiv.Checked = ChildrenActivity.SelectedChild.Active;

                // An active child's checkbox is locked, so the form cannot clear the active flag
                // from the child that has it.
                if (ChildrenActivity.SelectedChild.Active)
                    chbActiv.Enabled = false;

                int pDay, pMonth, pYear;
                if (GM.DatetimeToPersian(ChildrenActivity.SelectedChild.Birthdate, out pDay, out pMonth, out pYear))
                {
                    int index = 0;
                    // Spinner positions are zero-based, so Persian day 5 and month 3 select
                    // positions 4 and 2; the year is looked up by its Persian-digit text because
                    // the year list holds that form.
                    spinDayChild.SetSelection(pDay - 1);
                    spinMontthChild.SetSelection(pMonth - 1);
                    index = YearAdapter.GetPosition(FormatHelper.toPersianNumber(pYear.ToString()));
                    this.spinYearChild.SetSelection(index);
                }
                if (!string.IsNullOrEmpty(ChildrenActivity.SelectedChild.Image))
                {
                    try
                    {
                        // Only images longer than 15 characters are loaded, and the CDN request
                        // uses the stored path from its tenth character on, resized to 300 by 300.
                        if (ChildrenActivity.SelectedChild.Image.Length > 15)
                        {
                            string url = GeneralMethods.ZenvariaCDN +
                                "/img/?w=300&h=300&path=" +
                                ChildrenActivity.SelectedChild.Image.Substring(9, ChildrenActivity.SelectedChild.Image.Length - 9);

                            // The error placeholder follows the gender already checked above, so a
                            // failed download shows the matching default icon; failures are
                            // retried three times, 200 ms apart.
                            if (rbGirl.Checked)
                            {
                                ImageService.Instance.LoadUrl(url)
                                    .ErrorPlaceholder("ChildGirlIcon", ImageSource.CompiledResource)
                                    .Retry(3, 200).IntoAsync(imgChild);
                            }
                            else
                            {
                                ImageService.Instance.LoadUrl(url)
                                    .ErrorPlaceholder("ChildIcon", ImageSource.CompiledResource)
                                    .Retry(3, 200).IntoAsync(imgChild);
                            }
                        }
                    }
                    catch
                    {
                    }
                }
            }
            else
            {
                btRemove.Visibility = ViewStates.Gone;
                // When no children exist yet, the first one is forced to be active and the
                // checkbox is locked.
                if (ChildrenActivity.childrenCount == 0)
                {
                    chbActiv.Checked = true;
                    chbActiv.Enabled = false;
                }
            }

            // The leave-parenting button is shown only when the caller passes LeaveParenting as
            // true.
            Boolean ChildLeaveParenting = Intent.GetBooleanExtra("LeaveParenting", false);

            if (ChildLeaveParenting)
            {
                View leave_layout = this.FindViewById<Button>(Resource.Id.btGoToCommon);
                leave_layout.Visibility = ViewStates.Visible;
                leave_layout.Click += BtGoToCommon_Click;
            }

        }

        /// <summary>
        /// Leaves parenting mode: sets the personal status to Provide, clears ChildBirth, saves
        /// PInfo locally and hands MainActivity a result Intent with RemoveParenting true, without
        /// saving the child form.
        /// </summary>
        private void BtGoToCommon_Click(object sender, System.EventArgs e)
        {

            MainActivity.PInfo.Status = (byte)Enums.EnumPersonalStatus.Provide;
            MainActivity.PInfo.ChildBirth = null;
            db.InsertOrUpdateTable<PersonalInfo>(MainActivity.PInfo, "ZenvariaData.db");
            var result = new Intent(this, typeof(MainActivity));
            result.PutExtra("RemoveParenting", true);
            this.SetResult(Result.Ok, result);
            hideKeyboard();
            this.Finish();
        }

        /// <summary>
        /// Swaps the default avatar to match the chosen gender, but only when no photo exists for
        /// the child and none was picked here; editing a child with a stored image, or after
        /// picking one, keeps the photo.
        /// </summary>
        private void RadioGroupGender_CheckedChange(object sender, RadioGroup.CheckedChangeEventArgs e)
        {
            bool ShouldChange = false;

            if (ChildrenActivity.SelectedChild == null)
                ShouldChange = true;
            else if (string.IsNullOrEmpty(ChildrenActivity.SelectedChild.Image))
                ShouldChange = true;
            if (ChildInfoActivity.ImageChanged)
                ShouldChange = false;

            if (ShouldChange)
            {
                if (rbBoy.Checked)
                    imgChild.SetImageResource(Resource.Drawable.ChildIcon);
                else
                    imgChild.SetImageResource(Resource.Drawable.ChildGirlIcon);
            }

        }

        /// <summary>
        /// Asks for confirmation, then deletes the selected child on the server and, only when the
        /// server returns "1", locally as well.
        /// </summary>
        private void BtRemove_Click(object sender, EventArgs e)
        {
            AlertDialog.Builder Removebuilder = new AlertDialog.Builder(this, Resource.Style.AlertDialogTheme);
            Removebuilder.SetMessage("آیا از حذف این فرزند مطمئن هستید؟");

            Removebuilder.SetPositiveButton("بله", delegate
            {
                // Set before the server call, so the flag stays true even if deletion fails.
                MainActivity.changeChild = true;
                ThreadPool.QueueUserWorkItem(_ =>
                {
                    // Network call must NOT run on the UI thread.
                    string result = classes.APIMethodes.shared.DeleteChild(ChildrenActivity.SelectedChild.id, ChildrenActivity.SelectedChild.Active);

                    RunOnUiThread(() =>
                    {
                        // After the local row is removed, deleting the active child promotes
                        // another one via SetFirstChildActive, and MainActivity.ActiveChild is
                        // reloaded so it never points at the deleted row.
                        if (result == "1")
                        {
                            db.DeleteRowByPrimaryKey<Child>(ChildrenActivity.SelectedChild.id, "ZenvariaData.db");

                            if (ChildrenActivity.SelectedChild.Active)
                                db.SetFirstChildActive();

                            MainActivity.ActiveChild = db.GetActiveChild();
                            this.SetResult(Result.Ok);
                            hideKeyboard();
                            this.Finish();
                        }
                        else
                        {
                            // "-3" gets the connection-error message; any other non-"1" result
                            // gets the generic failure message and the activity stays open.
                            GM.CustomToast(this,
                                result == "-3"
                                    ? "خطا در ارتباط با سرور. لطفاً اینترنت را بررسی کنید."
                                    : "حذف فرزند ناموفق بود.");
                        }
                    });
                });
            });
            Removebuilder.SetNegativeButton("خیر", delegate { });
            Removebuilder.SetIcon(Resource.Drawable.ic_info_outline);
            Removebuilder.SetTitle("حذف مشخصات فرزند");
            Removebuilder.SetCancelable(false);
            var RemoveChilddialog = Removebuilder.Show();

            // The dialog's message and title views are fetched by the platform ids after Show,
            // since they exist only then; either may be null, hence the checks.
            TextView textView = (TextView)RemoveChilddialog.FindViewById(Android.Resource.Id.Message);
            TextView alertTitle = (TextView)RemoveChilddialog.FindViewById(Android.Resource.Id.Title);

            if (textView != null)
            {
                textView.TextSize = 11;

                Typeface fontTV = Typeface.CreateFromAsset(Assets, "fonts/IRANSansMobile_Medium.ttf");
                textView.SetTypeface(fontTV, TypefaceStyle.Normal);
            }
            if (alertTitle != null)
            {
                Typeface fontTV = Typeface.CreateFromAsset(Assets, "fonts/IRANSansMobile_Medium.ttf");
                alertTitle.SetTypeface(fontTV, TypefaceStyle.Normal);
            }

        }

        /// <summary>
        /// Clears the static photo flag so a picked but unsaved photo does not carry into the next
        /// opening of this form.
        /// </summary>
        private void BtBack_Click(object sender, EventArgs e)
        {

            ImageChanged = false;

            this.SetResult(Result.Canceled);
            hideKeyboard();
            this.Finish();
            this.OverridePendingTransition(Resource.Animation.pull_in_left, Resource.Animation.back_out_left);
        }

        /// <summary>
        /// Hides the keyboard for the windows of the name field and all three spinners; any
        /// exception is swallowed so closing the activity is never blocked.
        /// </summary>
        public void hideKeyboard()
        {


            try
            {
                InputMethodManager inputMethodManager = (InputMethodManager)GetSystemService(InputMethodService);
                inputMethodManager.HideSoftInputFromWindow(etName.WindowToken, 0);
                inputMethodManager.HideSoftInputFromWindow(spinDayChild.WindowToken, 0);
                inputMethodManager.HideSoftInputFromWindow(spinYearChild.WindowToken, 0);
                inputMethodManager.HideSoftInputFromWindow(spinMontthChild.WindowToken, 0);
            }
            catch (Exception ex)
            {

            }

        }

        /// <summary>
        /// Opens the photo picker with request code 13, passing the current image path when a child
        /// is selected; OnActivityResult handles the reply.
        /// </summary>
        private void ImgChild_Click(object sender, EventArgs e)
        {
            Intent SelectImage = new Intent(this, typeof(SelectImageActivity));
            if (ChildrenActivity.SelectedChild != null)
            {
                string url = ChildrenActivity.SelectedChild.Image;
                SelectImage.PutExtra("UrlImage", url);
            }
            SelectImage.PutExtra("TypeBrows", "Child");
            StartActivityForResult(SelectImage, 13);
        }

        protected override void OnActivityResult(int requestCode, [GeneratedEnum] Result resultCode, Intent data)
        {
            base.OnActivityResult(requestCode, resultCode, data);
            switch (requestCode)
            {
                case 13:
                    switch (resultCode)
                    {
                        case Result.Ok:
                            // The picked bitmap comes through the static
                            // GeneralMethods.ChildPhotoTemp, not the Intent; the flag makes the
                            // next insert or update tell the server a new image is present.
                            ChildInfoActivity.ImageChanged = true;
                            imgChild.SetImageBitmap(GeneralMethods.ChildPhotoTemp);
                            break;
                        case Result.Canceled:
                            break;
                    }
                    break;
            }
        }

        /// <summary>
        /// Checks the form, then saves on a worker thread: insert for "Insert", update of
        /// SelectedChild for "Edit", finishing with Result.Ok only on success.
        /// </summary>
        private void BtConfirm_Click(object sender, EventArgs e)
        {
            // Set before checking the form, so it is true even when validation or saving fails.
            MainActivity.changeChild = true;
            bool CanSubmitChild = true;
            if (string.IsNullOrEmpty(etName.Text))
                CanSubmitChild = false;

            if (!rbBoy.Checked && !rbGirl.Checked)
                CanSubmitChild = false;

            DateTime? dt = null;
            // A spinner left at position Count is still on its hint, so the date is invalid.
            if (spinDayChild.SelectedItemId == spinDayChild.Count || spinMontthChild.SelectedItemId == spinMontthChild.Count || spinYearChild.SelectedItemId == spinYearChild.Count)
            {
                CanSubmitChild = false;
            }
            else
            {
                // Persian-digit year text is converted to Latin digits and parsed, while day and
                // month are positions plus one; year position k, month position 6, day position 9
                // gives the Persian date year k-text/7/10, converted to Gregorian, where a null
                // result rejects the form.
                dt = GM.ConvertShamsitoGregorianDate(int.Parse(FormatHelper.toEnglishNumber(spinYearChild.SelectedItem.ToString())), (int)spinMontthChild.SelectedItemId + 1, (int)spinDayChild.SelectedItemId + 1);
                if (dt == null)
                    CanSubmitChild = false;
            }

            if (CanSubmitChild)
            {
                builder = new AlertDialog.Builder(this);
                builder.SetCancelable(false);
                builder.SetView(Resource.Layout.progress_layout);
                dialog = builder.Create();
                dialog.Show();

                // Locals written on the worker thread and read in the UI callback that it queues
                // after them.
                bool RepeatName = false, Failed = false;
                ThreadPool.QueueUserWorkItem(state =>
                {
                    string[] parts;
                    string imageUrl = null;

                    if (Type == "Insert")
                    {
                        // The server reply has the form "id" or "id|path", split on the bar; for
                        // example "42|img/a.jpg" gives child id 42 and local image "/img/a.jpg".
                        parts = classes.APIMethodes.shared
                            .InsertChild(etName.Text, dt.Value, rbBoy.Checked, chbActiv.Checked, ChildInfoActivity.ImageChanged)
                            .Split('|');

                        int childId = -1;
                        int.TryParse(parts[0], out childId);

                        // Only a positive id means the server created the child, so only then is a
                        // local row written.
                        if (childId > 0)
                        {
                            if (parts.Length == 2)
                                imageUrl = "/" + parts[1]; // a server path, as GetChildren stores it and ChildCell, SelectImageActivity read it

                            Child child = new Child
                            {
                                id = childId,
                                Name = etName.Text,
                                Birthdate = dt.Value,
                                Gender = rbBoy.Checked,
                                Active = chbActiv.Checked,
                                UserId = MainActivity.PInfo.ID,
                                Image = imageUrl
                            };
                            db.InserToTable<Child>(child, "ZenvariaData.db");
                        }
                    }
                    else if (Type == "Edit")
                    {
                        parts = classes.APIMethodes.shared
                            .UpdateChild(ChildrenActivity.SelectedChild.id, etName.Text, dt.Value, rbBoy.Checked, chbActiv.Checked, ChildInfoActivity.ImageChanged)
                            .Split('|');

                        if (parts.Length == 2)
                            imageUrl = "/" + parts[1]; // a server path, as GetChildren stores it and ChildCell, SelectImageActivity read it

                        // Zero means a duplicate name and any other non-positive or unparsable
                        // value means failure; in both cases the local row is left as it was.
                        if (int.TryParse(parts[0], out int editedId) && editedId > 0) // 0: duplicate name, else a failure
                        db.InserToTable<Child>(new Child
                        {
                            id = ChildrenActivity.SelectedChild.id,
                            Name = etName.Text,
                            Birthdate = dt.Value,
                            Gender = rbBoy.Checked,
                            Active = chbActiv.Checked,
                            UserId = MainActivity.PInfo.ID,
                            Image = imageUrl
                        }, "ZenvariaData.db");
                    }
                    else
                    {
                        parts = new string[0];
                    }

                    // Any save with the active box checked marks the parenting screen for refresh,
                    // even when the server call fails.
                    if (chbActiv.Checked)
                    {
                        classes.ParentingFragment.Parentingchanged = true;
                    }

                    // Classifies the reply: "0" is a duplicate name, a non-numeric or non-positive
                    // id is a failure, and a positive id is success, which clears the photo flag.
                    if (parts[0] == "0")
                    {
                        RepeatName = true;
                    }
                    else if (!int.TryParse(parts[0], out int savedId) || savedId <= 0)
                    {
                        Failed = true;
                    }
                    else
                    {
                        ImageChanged = false;
                    }

                    // When the saved child is active and a path came back, the path without the
                    // leading slash is copied into PInfo.ChildUrl and PInfo is saved.
                    if (parts.Length == 2 && chbActiv.Checked)
                    {
                        MainActivity.PInfo.ChildUrl = parts[1];
                        db.InsertOrUpdateTable<PersonalInfo>(MainActivity.PInfo, "ZenvariaData.db");
                    }

                    RunOnUiThread(() =>
                    {
                        dialog.Dismiss();

                        if (RepeatName)
                        {
                            GM.CustomToast(this, "پیش از این فرزندی با نام " + etName.Text + " وارد کرده اید");
                        }
                        else if (Failed)
                        {
                            // As in removal, "-3" shows the connection-error message and any other
                            // failure the generic one; the form stays open for another try.
                            GM.CustomToast(this,
                                parts[0] == "-3"
                                    ? "خطا در ارتباط با سرور. لطفاً اینترنت را بررسی کنید."
                                    : "ثبت اطلاعات فرزند ناموفق بود.");
                        }
                        else
                        {
                            this.SetResult(Result.Ok);
                            this.Finish();
                        }
                    });
                });
            }
            else
            {
                GM.CustomToast(this, "لطفا تمامی پارامترها را بصورت صحیح وارد نمایید.");
            }


        }

        /// <summary>
        /// Clears the photo flag like the back button, but finishes without setting a result or the
        /// slide animation.
        /// </summary>
        public override void OnBackPressed()
        {
            ImageChanged = false;
            this.Finish();
        }

        protected override void OnDestroy()
        {
            base.OnDestroy();
            // Clears the bitmap before disposing the view so the image view does not keep the
            // loaded or picked bitmap referenced after the activity is gone.
            imgChild.SetImageBitmap(null);
            imgChild.Dispose();
            imgChild = null;
        }

    }
}
