/*
 * Lets the user pick a number with one decimal place from two wheels. The whole-number wheel's
 * lowest slot reads "----" and means no value. The tenths wheel is enabled only while a real whole
 * number is selected. NewInstance stores its arguments in static fields that OnCreateView reads to
 * set up the wheels, so it must be called before the view is created, and a later call replaces
 * the values of an earlier one. On confirm the wheels are combined into Result, which is null for
 * "----", and passed to ValueChanged subscribers before the dialog closes.
 */
using System;
using Android.App;
using Android.Content;
using Android.Graphics.Drawables;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using AndroidX.AppCompat.App;
using DraroVo;

namespace DraroVo.classes

{
    class DialogNumeric : AppCompatDialogFragment
    {
        /// <summary>
        /// Range, starting value and unit handed over by NewInstance; static, so shared by every
        /// instance of this dialog.
        /// </summary>
        static int MinValue = 0;
        static int MaxValue = 0;
        private static int ParentId;
        private static int PostId;
        static double? ThisValue = 0;
        static string TitleText;
        static string Unit = "";
        static DialogNumeric fragment;
        static Context CX;
        public delegate void ValueChangedtHandler(DialogNumeric sender, double? value);
        public event ValueChangedtHandler ValueChanged;
        EditText etText;
        NumberPicker numpicker2;
        NumberPicker numpicker;
        ImageButton btReject;
        ImageButton btConfirm;
        /// <summary>
        /// Value from the last confirm: whole wheel plus tenths divided by 10, or null when the
        /// whole wheel is on "----".
        /// </summary>
        public double? Result;


        public static DialogNumeric NewInstance(Context cx, Bundle bundle, 
            string HeaderText, int minValue, int maxValue, double? thisValue, string unit)
        {
            fragment = new DialogNumeric();
            // Cancelable is false here, but OnCreateView sets it back to true when the view is
            // built.
            fragment.Cancelable = false;
            fragment.Arguments = bundle;
            TitleText = HeaderText;
            CX = cx;
            MinValue = minValue;
            MaxValue = maxValue;
            ThisValue = thisValue;
            Unit = unit;
            return fragment;
        }

        public override Dialog OnCreateDialog(Bundle savedInstanceState)
        {

            var dialog = base.OnCreateDialog(savedInstanceState);

         

            return dialog;
        }

       

        public override void OnResume()
        {

            base.OnResume();

            var window = this.Dialog.Window;
            var metrics = Resources.DisplayMetrics;
            // Sizes the dialog window at each resume to 80% of screen width and 32% of height; for
            // example, a 1080×2340 screen gives 864×748 pixels after truncation.
            window.SetLayout((int)(metrics.WidthPixels * 0.80), (int)(metrics.HeightPixels * 0.32));
            window.SetGravity(GravityFlags.CenterVertical);
            window.SetGravity(GravityFlags.Center);
        }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
       {
            // The no-title feature has to be requested before content is added, so this comes
            // before inflating the layout.
            this.Dialog.Window.RequestFeature(WindowFeatures.NoTitle);
            this.Cancelable = true;

            var view = inflater.Inflate(DraroVo.Resource.Layout.appdialognumeric, container, false);
            view.FindViewById<TextView>(Resource.Id.textViewHeader).Text = TitleText;


            numpicker2 = view.FindViewById<NumberPicker>(Resource.Id.numpicker2);
            // Tenths wheel: positions 0–9 are labelled .0 to .9, and it stays disabled until the
            // whole wheel leaves "----".
            numpicker2.MaxValue = 9;
            numpicker2.MinValue = 0;
            numpicker2.Value = 0;
            numpicker2.ValueChanged += Numpicker2_ValueChanged;
            numpicker2.SetDisplayedValues(new string[] { ".0", ".1", ".2", ".3", ".4", ".5", ".6", ".7", ".8", ".9" });
            numpicker2.WrapSelectorWheel = true;
            numpicker2.Enabled = false;

            numpicker = view.FindViewById<NumberPicker>(Resource.Id.numpicker);
            numpicker.ValueChanged += Numpicker_ValueChanged; ;

            btReject = view.FindViewById<ImageButton>(Resource.Id.button2);
            btConfirm = view.FindViewById<ImageButton>(Resource.Id.button1);

            btReject.Click += BtReject_Click;
            btConfirm.Click += BtConfirm_Click;

            // Needs both wheels looked up first, because applying the start value sets numpicker2
            // as well as numpicker.
            SetNumPicker(MinValue, MaxValue, ThisValue, Unit);

            SetDividerColor(numpicker2);
            SetDividerColor(numpicker);

            return view;
        }

        private void BtConfirm_Click(object sender, EventArgs e)
        {
            // Result is recomputed from the wheels at confirm time, so subscribers get null when
            // "----" is selected.
            changeNumberPicker();
            if (this.ValueChanged != null)
            {
                this.ValueChanged(this, Result);
            }

            this.Dismiss();

        }

        private void BtReject_Click(object sender, EventArgs e)
        {
            this.Dismiss();
        }

        private void Numpicker_ValueChanged(object sender, NumberPicker.ValueChangeEventArgs e)
        {
            // The lowest slot is the "----" placeholder. It resets tenths to .0 and disables that
            // wheel, so changeNumberPicker yields null.
            if (e.NewVal == numpicker.MinValue)
            {
                numpicker2.Value = 0;
                numpicker2.Enabled = false;
               
            }
            else
            {
                // Any real whole value shows both buttons and unlocks the tenths wheel.
                btReject.Visibility = ViewStates.Visible;
                btConfirm.Visibility = ViewStates.Visible;
                numpicker2.Enabled = true;
            }
        }

        void SetDividerColor(NumberPicker picker)
        {
            try
            {
                // Reaches NumberPicker's private divider field through Java reflection to recolour
                // it. If the field is missing or inaccessible, the exception is swallowed and the
                // default divider stays.
                var dividerField = Java.Lang.Class.FromType(typeof(NumberPicker)).GetDeclaredField("mSelectionDivider");
                dividerField.Accessible = true;
                var colorDrawable = new ColorDrawable(Android.Graphics.Color.ParseColor("#9671b1"));
                dividerField.Set(picker, colorDrawable);
                
            }

            catch (Exception)
            {
                
            }
        }

        void SetNumPicker(int min, int max, double? value, string unit)
        {
            // Old labels are cleared first so they are not applied to the new range while MaxValue
            // and MinValue change.
            numpicker.SetDisplayedValues(null);
            numpicker.MaxValue = max;
            // One slot below min is added for the "----" placeholder; for example, min 1 and max 5
            // give wheel values 0..5, labelled ----, "1 unit" … "5 unit" (six labels).
            numpicker.MinValue = min-1;
            
            string[] numbers = new string[numpicker.MaxValue - numpicker.MinValue + 1];
            int i = 0;
            for (int IBase = numpicker.MinValue; IBase <= numpicker.MaxValue; IBase++)
            {
                if (IBase == numpicker.MinValue)
                {
                    numbers[i] = "----";
                }
                else
                {
                    numbers[i] = IBase.ToString() + " " + unit;
                }
               
                
                
                    i++;
            }

            numpicker.SetDisplayedValues(numbers);
            
            if (value != null)
                SetNumPickerValue((double)value);

            SetDividerColor(numpicker);

        }





        private void Numpicker2_ValueChanged(object sender, NumberPicker.ValueChangeEventArgs e)
        {
            if (numpicker2.Enabled)
            {
                btReject.Visibility = ViewStates.Visible;
                btConfirm.Visibility = ViewStates.Visible;
            }
        }

        public void changeNumberPicker()
        {
            // Disabled tenths means "----" is selected, so no value is reported; otherwise, for
            // example, whole 36 and tenths 4 give 36 + 4/10d = 36.4.
            if (numpicker2.Enabled == false)
            {
                Result = null;

            }
            else
               Result = numpicker.Value + numpicker2.Value / 10d;
        }


        public void SetNumPickerValue(double val)
        {
            // Zero is treated as no value and shown as "----". For 2.5, tenths is (int)(25 % 10) =
            // 5 and whole is (int)2.5 = 2.
            if (val != 0)
            {
                int tenths = (int)(val * 10 % 10);
                int whole = (int)val;

                numpicker.Value = whole;
                numpicker2.Value = tenths;
                numpicker2.Enabled = true;

            }
            else
            {
                numpicker.Value = numpicker.MinValue;
                numpicker2.Value = 0;
                numpicker2.Enabled = false;
            }

        }



    }
}
