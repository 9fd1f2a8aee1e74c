/*
 * Fills one shared help layout with Persian text chosen by the string extra "HelpType" on the
 * launching intent, then wires a back button that closes the screen. OnCreate inflates the layout
 * and looks up five text views once. Each branch of an if/else chain then overwrites all five
 * views with the heading, subheadings, body and instruction list for one topic. No state is kept
 * between calls: everything is rebuilt from the intent whenever the activity is created, and the
 * only later entry point is the back button's click handler.
 */
using Android.App;
using Android.Content;
using Android.OS;
using Android.Views;
using Android.Widget;
using AndroidX.AppCompat.App;
using System;

namespace DraroVo
{
    /// <summary>
    /// The Activity attribute makes the Android build register this class in the manifest so an
    /// intent can start it; Label sets its default title.
    /// </summary>
    [Activity(Label = "HelpActivity")]
    public class HelpActivity : AndroidX.AppCompat.App.AppCompatActivity
    {
        /// <summary>
        /// Runs once per creation, including when Android recreates the activity after a
        /// configuration change such as rotation, so the text is reapplied each time from the same
        /// intent extra.
        /// </summary>
        protected override void OnCreate(Bundle savedInstanceState)
        {
            // The base call must come first: AppCompat sets up its window and theme there, and
            // Android throws if an activity's OnCreate skips it.
            base.OnCreate(savedInstanceState);

            // SetContentView must run before any FindViewById; before it the lookups find no views
            // and return null, and the Text assignments below would throw.
            SetContentView(Resource.Layout.Info);

            // All five views are expected in the Info layout; a missing id yields null, and the
            // first branch that touches that view throws a NullReferenceException.
            var tvTitle = FindViewById<TextView>(Resource.Id.tvTitle);
            var tvInstructions = FindViewById<TextView>(Resource.Id.tvInstructions);
            var tvHelpTitle = FindViewById<TextView>(Resource.Id.tvHelpTitle);
            var tvHelpTitle1 = FindViewById<TextView>(Resource.Id.tvHelpTitle1);
            var tvHelpTitle2 = FindViewById<TextView>(Resource.Id.tvHelpTitle2);

            // GetStringExtra returns null when the caller sets no "HelpType" extra. Null, or any
            // value not matched below, skips every branch, so the views keep whatever text the
            // layout gives them and only the back button is wired.
            var HelpType = Intent.GetStringExtra("HelpType");

            #region Helps

            // String == is ordinal and case-sensitive, so "kickcounter" matches nothing. The
            // branches are exclusive, so at most one topic is shown.
            if (HelpType == "KickCounter")
            {
                tvHelpTitle.Text = "چگونگی استفاده از شمارشگر لگد";
                tvHelpTitle1.Text = "نحوه شمارش حرکات جنین";
                tvHelpTitle2.Text = @"اپلیکیشن اوما جایگزین معاینات دوره ای، آزمایشات و تشخیصات پزشک نمی شود و شما باید همواره تحت نظر پزشک معالج خویش باشید.";
                // This is a verbatim literal: the source line breaks inside the quotes become
                // paragraph breaks on screen. Any indentation added to the continuation lines
                // would appear as leading spaces in the text, which is why they start at column
                // zero.
                tvTitle.Text =
                 @"نوزدان فعال معمولا فرزندان سالمی هستند. جنین در رحم الگوی خواب و بیداری مشخصی دارد. آن ها معمولا دوره کوتاه 40 تا 60 دقیقه ای می خوابند و در باقی زمان ها لگد می زنند، تکان می خورند و می چرخند.
از هفته بیست و هشتم بارداری تا زایمان به حرکات روزانه جنین دقت کنید. به این عمل شمارش لگد می گوییم.روزی یک بار به پهلو دراز بکشید(ترجیحا پهلوی چپ)  و حرکات جنین را تا زمانی که به 10 لگد برسد بشمارید.لگد به معنی هر حرکتی از طرف جنین است.
حرکات جنین از 4 تا 100 حرکت در ساعت میباشد که با توجه به بیدار یا خواب بودن جنین متفاوت است. 
البته شمارش منظم تا 10 ضربه شما را از حرکات جنین آگاه می کند.
اگر فکر می کنید جنین کمتر از حالت معمول تحرک دارد یا اگر تغییری در الگوی حرکتی جنین مشاهده کردید به این معنی است که جنین مشکلی دارد. در این حالت باید با پزشک تماس بگیرید. 
در هفته 28 بارداری الگوی حرکات جنین را به خوبی متوجه می شوید. بنابراین هر گونه تغییری رخ دهد می توانید به پزشک اطلاع دهید.";

                // The numbered steps and the closing question form one multi-line literal for the
                // same reason; unlike the other topics, this list is not assembled with += and
                // explicit "\n" joins.
                tvInstructions.Text =
@"1- یک محل راحت پیدا کنید. می توانید دراز بکشید یا روی یک صندلی بنشینید و پاها را بالا بگذارید.
2 - شروع به شمارش حرکات جنین کنید.
3 - هر دفعه که ضربه ای حس می کنید دکمه را فشار دهید تا به عدد ده برسید. هر حرکتی از جمله چرخش یا ضربه را بشمارید.
4 - اگر اشتباها کلید را فشار دادید می توانید با استفاده از کلید 'حذف لگد'  در قسمت سمت راست، حرکت را پاک کنید.
5 - پس از شمارش تا عدد 10، نرم افزار به صورت اتومات این قسمت را متوقف می کند و می توانید زمان ده ضربه را مشاهده کنید. یک آیکون مخصوص هر جلسه موفق در تاریخچه نرم افزار ثبت می شود.
6 - در قسمت تاریخچه زمان 10 ضربه را با هم مقایسه کنید. اگر تغییری در الگوی حرکتی مشاهده کردید احتمالا نشانه مشکلی در جنین است.به دقت به حرکات جنین توجه کنید.
اگر جنین مانند قبل حرکت نکرد، چه کاری انجام دهم؟
در صورت تغییر الگوی حرکتی جنین با پزشک تماس بگیرید. این تغییرات عبارتند از:
- کاهش فعالیت جنین
- افزایش غیر معمول و شدید فعالیت جنین و پس از آن کاهش فعالیت";
            }
            else if (HelpType == "Anthropometry")
            {
                tvHelpTitle.Text = "چگونگی استفاده از آنالیزور فاکتورهای بدن";
                tvHelpTitle1.Text = "یادآوری ها";
                tvHelpTitle2.Text = @"فاکتورهای سلامت مورد استفاده شده در این ابزار اوما وابسته به مشخصات ظاهری و فیزیکی شما میباشد و برای اطمینان از سلامت خود معاینات و آزمایشات دوره ای حتما مورد نیاز خواهد بود.";
                tvTitle.Text = @"آنالیزور فاکتورهای بدن معیارهای کارآمد و مختلفی برای اندازه گیری وضعیت سلامت، تناسب اندام و شکل بدن شما میباشد، برای استفاده از آن لازم است اطلاعات فیزیکی بدن شما دریافت شود، بر روی حلقه دور هر عضو کلیک کرده و مقدار آن را تعیین نمایید و سپس بر روی آیکن تیک جهت تأیید مقدار کلیک نمایید، برای وارد کردن قد خود بر روی خط عمودی بالا تا پایین در سمت چپ شکل بدن و برای تعیین وزن خویش بر روی خط افقی زیر آن شکل کلیک کرده و مقدار آنها را تعیین نمایید، بعد از وارد کردن مشخصات بدن خویش بر روی دکمه سبز رنگ آنالیز فاکتورهای بدن در پایین صفحه کلیک نمایید، در صورت وجود نقص در مشخصات وارد شده به شما پیغامی جهت راهنمایی داده می شود، در انتها شما به صفحه ای اتقال داده می شوید که آنالیزی از شرایط جسمانی شما بوسیله نمودارها و اشکال و توضیحات و راهنمایی های مربوطه قابل مشاهده خواهد بود.";

                // The first item uses = so earlier text is replaced, and the += lines that follow
                // append to it. Every item except the last ends with "\n", so the three bullets
                // show on separate lines with no trailing blank line.
                tvInstructions.Text = @"* بعد از انتخاب هر مشخصه، نام آن در بالای صفحه نمایش داده میشود. به جز مشخصه های قد و وزن، باقی مشخصات دور یا محیط اندام بدن میباشند که باید بوسیله متر اندازه گیری شوند." + "\n";
                tvInstructions.Text += @"* قد، وزن، دور مچ، دور گردن، دور شانه، دور سینه، دور کمر، دور باسن و دور ران اصلی ترین پارامترهای مورد استفاده در آنالیزور میباشند." + "\n";
                tvInstructions.Text += @"* دقت در اندازه گیری اهمیت بسیار زیادی در دریافت اطلاعات صحیح خواهد داشت.";
            }
            else if (HelpType == "GainWeight")
            {
                // The weight gain topic follows the same pattern: headings set here, the body as
                // one long paragraph in tvTitle, and the tips appended item by item into
                // tvInstructions.
                tvHelpTitle.Text = "چگونگی استفاده از بخش وزن گیری در بارداری";
                tvHelpTitle1.Text = "یادآوری ها";
                tvHelpTitle2.Text = @"";
                tvTitle.Text = @"سنجش میزان وزن گیری مادر در طول بارداری از فاکتورهای پر اهمیت این دوران است، وابسته به مشخصات مادر در پیش از بارداری محدوده مناسب وزن گیری برای وی مشخص میشود، از منوی سه نقطه در سمت راست بالای صفحه وزن گیری، شما میتوانید مشخصات قد، وزن پیش از بارداری و دوقلو و یا چند قلو بودن بارداری خویش را مشخص کنید، وابسته به این پارامترها نمودارهای حد بالا و پایین وزن گیری برای شما نمایش داده می شود، محدوده طوسی رنگ در نمودار، که در بین خطوط وزن بالا و وزن پایین بارداری ایجاد شده است محدوده وزن گیری مناسب برای شما می باشد. با زدن بر روی 'وزن امروز من' وزن حال حاضر خود را وارد نمایید، برنامه وزن اکنون شما را دریافت و ذخیره می نماید و سپس به آنالیز وضعیت وزن گیری شما میپردازد. دو عدد نوشته شده در کادر سبز رنگ در سمت چپ نمودار محدوده مناسب بالا و پایین آخرین روز وزن گیری شما را نمایش می دهند.";

                // There are four bullets, and only the last one carries no trailing "\n".
                tvInstructions.Text = @"* با گذشت هر هفته و یا هر دو  هفته از بارداری، وزن خود را وارد نمایید تا از قرار داشتن در وضعیت وزن گیری مناسب در این دوران اطمینان حاصل کنید." + "\n";
                tvInstructions.Text += @"* با رفتن به پایین نمودار و زدن بر 'فهرست وزن گیری شما در بارداری' کلیه وزن های وارد شده را مشاهده نموده و در صورت وجود اشتباه در یک ردیف آن را حذف نمایید." + "\n";
                tvInstructions.Text += @"* در بخش روز شمار اوما، امکان وارد کردن وزن در روزهای پیشین نیز برای شما فراهم شده است." + "\n";
                tvInstructions.Text += @"* اطلاعات وارد شده در نمودار وزن گیری در بارداری بصورت اتومات و هفتگی در سرور اوما ذخیره می گردد با این حال هر زمان خواستید میتوانید مستقیماً از کلید 'پشتیبان گیری اطلاعات در سرور اوما' استفاده نمایید تا پس از پاک کردن و نصب مجدد اپلیکیشن اوما، به اطلاعات کامل وزن گیری خود در بارداری دسترسی داشته باشید.";
            }
            else if (HelpType == "ChildGrowth")
            {
                tvHelpTitle.Text = "چگونگی استفاده از نمودارهای رشد کودک";
                tvHelpTitle1.Text = "یادآوری ها";
                tvHelpTitle2.Text = @"";
                tvTitle.Text = @"مهمترین پارامترهایی که در بررسی رشد کودک از اهمیت بالایی برخوردارند تغییرات وزن و تغییرات قد و تغییرات سایز دور سر کودک میباشد. مادر اومایی باید در هر ماه با اندازه گیری دقیق این سه پارامتر و وارد کردن آن در برنامه از روند صحیح رشد دلبند خود اطمینان حاصل نماید. در این بخش چهار نمودار مختلف تغییرات وزن به سن، قد به سن، دور سر به سن و وزن به قد وجود دارد که از نوار ابزار بالا انتخاب میشود. بعد از انتخاب نمودار مورد نظر در پایین نمودار بر روی وارد کردن مشخصه امروز (برای مثال در نمودار تغییرات وزن به سن بر روی 'وارد کردن وزن امروز') کلیک کرده و به راحتی مشخصه مورد نظر برای کودک خود را وارد نمایید. بعد از وارد کردن مشخصه، تغییرات بصورت آنی در نمودار نمایان خواهد شد. در نمودار های رشد کودک محدوده های مختلفی با رنگهای متفاوت وجود دارد، که در بالای نمودار معانی رنگ های مختلف آورده شده است، برنامه به خوبی با استفاده از فلش ها و توضیحات داده شده، وضعیت فرزند شما را مشخص می نماید. در نمودارهای وزن به سن، دور سر به سن و وزن به قد محدوده ایده آل همان محدوده های طبیعی میباشند،  با این وجود در نمودار قد به سن محدوده های بلند قدی و بلند قدی شدید نیز مانند محدوده طبیعی ایده آل خواهند بود.";

                // The five bullets are built the same way. Each += reads the current Text back and
                // sets the longer string, so the order of these lines is the order on screen.
                tvInstructions.Text = @"* با گذشت هر ماه، وزن، قد و دور سر فرزند خود را وارد کنید تا از قرار داشتن در وضعیت رشد مناسب وی اطمینان حاصل نمایید." + "\n";
                tvInstructions.Text += @"* با رفتن به پایین نمودار و زدن بر روی فهرست داده های فرزند خود، تمامی داده های وارد کرده را مشاهده نموده و در صورت وجود اشتباه در یک ردیف آن را حذف نمایید." + "\n";
                tvInstructions.Text += @"* در منوی سه نقطه در سمت راست بالای صفحه نمودارهای رشد کودک، آخرین مشخصات رشد وارد کرده برای فرزند فعال خود را مشاهده خواهید نمود، در اینجا امکان تغییر فرزند فعال شما نیز وجود دارد و می توانید وضعیت رشد دیگر فرزندان کوچکتر از 5 سال خود را نیز بررسی نمایید." + "\n";
                tvInstructions.Text += @"* در بخش روز شمار اوما، امکان وارد کردن وزن، قد و دور سر فرزند فعال، در روزهای پیشین نیز برای شما فراهم شده است." + "\n";
                tvInstructions.Text += @"* اطلاعات وارد شده در نمودارهای رشد کودک بصورت اتومات و هفتگی در سرور اوما ذخیره می گردد با این حال هر زمان خواستید میتوانید مستقیماً از کلید 'پشتیبان گیری اطلاعات در سرور اوما' استفاده نمایید تا پس از پاک کردن و نصب مجدد اپلیکیشن اوما، به اطلاعات کامل رشد فرزندان خود دسترسی داشته باشید.";
            }
            else if (HelpType == "Rules")
            {
                // In this topic the two text areas change roles: tvTitle carries the list of
                // community rules and tvInstructions the conduct pledges, rather than a
                // description and usage steps.
                tvHelpTitle.Text = "قوانین و شرایط استفاده از اپلیکیشن اوما";
                tvHelpTitle1.Text = "ما اومایی ها متعهد میشویم";
                tvHelpTitle2.Text = @"به امید اینکه بتوانیم در کنار هم یاد بگیریم و رشد نماییم!";
                // There are ten rules, and each ends with "\n", including the last, so an empty
                // line follows the list; tvInstructions below drops the newline on its final item.
                tvTitle.Text = @"* سوالات پزشکی تنها باید در بخش پرسش و پاسخ اوما مطرح گردد." + "\n";
                tvTitle.Text += @"* تنها سوالات پزشکی که به صورت تخصصی پرسیده می شوند توسط متخصصین پاسخ داده خواهند شد." + "\n";
                tvTitle.Text += @"* در پرسش های تخصصی عنوان سوال باید در بردارنده چکیده ای از خود سوال باشد، در غیر این صورت پاسخی دریافت نخواهید نمود." + "\n";
                tvTitle.Text += @"* در پرسش های تخصصی  که در عنوان و یا متن سوال بجای پزشک تنها سایر اومایی ها مخاطب قرار داده شوند پاسخی از طرف اوما دریافت نخواهید نمود." + "\n";
                tvTitle.Text += @"* تمامی پرسش و پاسخها و اتاقهای گفتگوی اوما بصورت عمومی می باشند و کاربران اپلیکیشن و وب سایت اوما به آنها دسترسی خواهند داشت." + "\n";
                tvTitle.Text += @"* در بخش پیامهای پشتیبانی صفحه اومای من، کاربران می توانند تنها سوالات، پیشنهادات و درخواستهای خود در خصوص اپلیکیشن اوما را مطرح نمایند." + "\n";
                tvTitle.Text += @"* اپلیکیشن سلامت بانوان اوما تنها برای استفاده بانوان گرامی ایجاد شده است، بنابراین ورود آقایان به برنامه ممنوع میباشد." + "\n";
                tvTitle.Text += @"* هر گونه بحث سیاسی در محیط اپلیکیشن سلامت اوما ممنوع بوده و با متخلفین برخورد خواهد شد." + "\n";
                tvTitle.Text += @"* اجازه هیچ گونه تبلیغات در محیط اپلیکیشن اوما وجود ندارد و با کاربر خاطی برخورد خواهد شد." + "\n";
                tvTitle.Text += @"* درخواست هرگونه وجه با عناوین کمک به شخص و یا اشخاصی دیگر بدلایل متعددی در اوما مجار نمی باشد و در صورت رعایت نشدن برخورد خواهد شد. " + "\n";

                tvInstructions.Text = @"* در محیط اپلیکیشن اوما با یکدیگر با مهربانی و دوستی رفتار نماییم." + "\n";
                tvInstructions.Text += @"* از انجام بحث هایی که میتواند باعث ایجاد ناراحتی و رنجش دوستان ما گردد حتما خودداری نماییم." + "\n";
                tvInstructions.Text += @"* به عقاید و سبک زندگی یکدیگر کاملاً احترام می گذاریم حتی اگر بطور کامل با باورهای ما مغایر باشند.";
            }
            else if (HelpType == "ZenvariaBanoo")
            {
                // In the premium access topic, tvTitle lists what the access level unlocks and
                // tvInstructions lists the ways to obtain it. tvHelpTitle2 begins with a space and
                // ends with "\n", and both are shown as written.
                tvHelpTitle.Text = "امکانات سطح دسترسی اوما بانو";
                tvHelpTitle1.Text = "روش های خرید سطح دسترسی اوما بانو";
                tvHelpTitle2.Text = @" باشما خواهیم ماند و همواره قدردان حضور شما خواهیم بود." + "\n";
                // Items here are separated by "\n\n", which leaves a blank line between
                // paragraphs, and the last item also ends with it.
                tvTitle.Text = @"* اگر تمایل دارید سوالات پزشکی زنان خود را از متخصصین اومایی بپرسید و از بخش پرسش و پاسخ اوما بهره مند گردید لازم است سطح دسترسی اوما بانو را برای خود فعال نمایید تا به مدت یک سال بتوانید بدون نگرانی پرسشهای پزشکی زنان خود را مطرح نمایید، البته محدودیت ارسال سه سوال تخصصی (پزشکی) در طول هر هفته توسط هر کاربر وجود دارد. لازم به اشاره است در این مدت زمان، امکان ارتباط با سایر اومایی های گرامی و طرح موضوعات و سوالات عمومی مختلف بدون محدودیت در اوما چت (بخش پرسش و پاسخ) فراهم شده است." + "\n\n";
                tvTitle.Text += @"* اگر باردار هستید و میخواهید دقیقتر از زمان انجام آزمایشات، سونوگرافی ها و غربالگری ها، رویدادهای مختلف در تکامل جنین و فعالیت هایی که شما در این دوران لازم است انجام دهید باخبر گردید، میتوانید سطح دسترسی اوما بانو را فعال نمایید، در این سطح دسترسی علاوه بر امکاناتی که برای تمام کاربران فراهم شده است از روزشمار بانو در دوران بارداری و همچنین چک لیست بانو در هفته های مختلف بارداری نیز استفاده خواهید نمود." + "\n\n";
                tvTitle.Text += @"* اگر مادر هستید و میخواهید علاوه براطلاعات ماهانه کودک خود، در مورد زمان واکسیناسیون، مصرف مکمل ها و نوبت مراجعه به پزشک و نکات تکاملی کودک در هر ماه باخبر شوید، و همچنین وضعیت سلامت رشد کودک یا کودکان خود را با استفاده از نمودارهای سودمند و جذاب وزن به سن، قد به سن، دور سر به سن و وزن به قد بررسی نمایید، سطح دسترسی اومابانو را فعال نمایید." + "\n\n";
                tvTitle.Text += @"* در سطح دسترسی اوما بانو ابزارهای سلامت که در حال حاضر شامل شمارشگر لگد جنین، ماژول آنالیز فاکتورهای بدن، و ماژول وزن گیری در بارداری میباشد برای همیشه بدون محدودیت در اختیار شما دوستان قرار خواهد داشت." + "\n\n";
                tvTitle.Text += @"* اومایی هایی که تمایل دارند استیکر های گوناگون مادرانه، کودکانه و مخصوص بارداری را در ابزار ویرایشگر عکس استفاده نمایند لازم است سطح دسترسی اوما بانو را فعال نمایند." + "\n\n";

                // The payment steps are static text only; this screen performs no purchase and
                // opens nothing, it just displays them.
                tvInstructions.Text = @"* برای خرید سطح دسترسی اوما بانو از منوی سه خط در سمت راست بالای صفحه اومای من (صفحه اول) وارد پکیج های ویژه اوما شوید و در آنجا دکمه خرید سطح دسترسی اوما بانو را بزنید تا به درگاه بانکی جهت پرداخت متصل شوید. بعد از پرداخت در صورتیکه بصورت خودکار صفحه پکیج های ویژه اوما برای شما باز شد سطح دسترسی اوما بانو برای شما فعال گردیده است و در غیر این صورت، برنامه را به طور کامل بسته و دوباره باز کنید و در صفحه اول 15 ثانیه منتظر بمانید تا تنظیمات سطح دسترسی اوما بانو بصورت مجدد برای شما انجام شود." + "\n\n";
                tvInstructions.Text += @"* اومایی های عزیزی که خارج از ایران قرار دارند و امکان پرداخت با کارت بانکی برای آنها میسر نیست میتوانند مبلغ 3 دلار را از طریق paypal به آدرس payments@shop.example انتقال دهند و سپس با یکی از کانالهای ارتباطی ما در بخش تماس با ما ارتباط برقرا کنند تا تنظیمات سطح دسترسی اوما بانو برای آنها انجام شود." + "\n\n";
                tvInstructions.Text += @"* دوستانی که در داخل ایران قرار دارند و امکان استفاده از درگاه بانکی بدلیل نداشتن رمز دوم و ... برای آنها میسر نیست نیز میتوانند مبلغ مورد نظر را به شماره کارت 0000000000000000 به نام شرکت نمونه واریز نموده و شماره پیگری فیش واریزی را به پشتیبانی و یا یکی از کانال های ارتباطی اوما ارسال نمایند تا در اسرع وقت پیگیری لازم برای ارتقای سطح کاربری صورت پذیرد.";
            }
            #endregion


            // FindViewById without a type argument returns View, and the explicit cast throws
            // InvalidCastException if btBack in the layout is not an ImageButton or a subclass of
            // it.
            ImageButton btBack = (ImageButton)FindViewById(Resource.Id.btBack);
            // The handler stays attached for the activity's lifetime. Each recreation builds a new
            // instance and subscribes once, so duplicate subscriptions never build up on one
            // button.
            btBack.Click += btBack_Click;
        }
        /// <summary>
        /// Only the on-screen button runs this. The system back gesture is not overridden in this
        /// class, so it closes the screen with the default transition instead of the animations
        /// below.
        /// </summary>
        void btBack_Click(object sender, EventArgs e)
        {
            // Finish removes this activity from the back stack. No result is set, so the caller
            // receives nothing back.
            this.Finish();
            // This is called right after Finish so it applies to this closing transition: the
            // first resource animates the screen being returned to as it enters, and the second
            // animates this screen as it leaves.
            OverridePendingTransition(Resource.Animation.AnimationToRight, Resource.Animation.AnimationZoomOut);
        }
    }
}
