/*
 * Defines the records the app keeps in SQLite-net tables or reads from JSON, plus one text-box
 * subclass. Most types are plain property bags whose public properties become columns or JSON
 * fields. PersonalInfo is the exception. Assigning its cycle fields raises
 * MenstrualFragment.UpdateMenstrual, and assigning PregnancyStartDay rewrites MainActivity.MyWeek,
 * so loading or editing a profile changes static state that other screens read. Question routes
 * several incoming type field names into its one stored Type column. ActionEditText changes the
 * editor flags that the keyboard receives.
 */
using Android.Content.Res;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.OS;
using Android.Views;
using Android.Widget;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using DraroVo.classes;
using DraroVo.ExtraClass;
using DraroVo.Models;
using SQLite;
using System;
using System.ComponentModel;
using System.Linq;
using System.Net.Http;
using Environment = System.Environment;
using HttpHeaders = System.Net.Http.Headers.HttpHeaders;

namespace DraroVo.Models
{
    /// <summary>
    /// Represents a fruit used to compare the baby's size in a given pregnancy week, with its weight, length and image.
    /// </summary>
    public class Fruit
    {
        /// <summary>
        /// Unlike the other records, Fruit carries no PrimaryKey attribute, and Week, Weight and
        /// Length are kept as strings, so any numeric use needs parsing first.
        /// </summary>
        public int id { get; set; }
        public string Week { get; set; }
        public string Name { get; set; }
        public string Weight { get; set; }
        public string Length { get; set; }
        public int ImageResourceId { get; set; }
    }

    /// <summary>
    /// Represents fetal kick monitoring data including start time, end time, and kick count.
    /// </summary>
    public class Kick
    {
        /// <summary>
        /// The key has no AutoIncrement, so callers must assign Id themselves. A plain Insert with
        /// an Id that already exists fails on the primary-key constraint, while InsertOrReplace
        /// overwrites the earlier row.
        /// </summary>
        [PrimaryKey]
        public int Id { get; set; }
        public DateTime StartDate { get; set; }
        public DateTime EndDate { get; set; }
        public int Count { get; set; }
    }

    /// <summary>
    /// Daily menstrual log including sex, pill, mood, position, discharge, temperature, note and body measurements.
    /// </summary>
    public class MenstrualProperty
    {
        /// <summary>
        /// The key is supplied by the caller, as in Kick. Nothing in the type links Id to
        /// DateMenstrual, so two rows may share the same day.
        /// </summary>
        [PrimaryKey]
        public int Id { get; set; }
        public DateTime DateMenstrual { get; set; }
        public bool Sex { get; set; }
        public bool Pill { get; set; }
        /// <summary>
        /// The three mood slots and the three position slots are nullable, so a day can hold up to
        /// three entries each. Unused slots stay null and are stored as NULL rather than 0.
        /// </summary>
        public int? Mood1 { get; set; }
        public int? Mood2 { get; set; }
        public int? Mood3 { get; set; }
        public int? Position1 { get; set; }
        public int? Position2 { get; set; }
        public int? Position3 { get; set; }
        public int? Discharge { get; set; }
        /// <summary>
        /// The nullable measurements keep "not entered" (null) apart from a real zero. Callers must
        /// check HasValue before doing arithmetic with them.
        /// </summary>
        public double? Temperature { get; set; }
        public string Note { get; set; }
        public double? Weight { get; set; }
        public double? Height { get; set; }
        public double? neck { get; set; }
        public double? shoulder { get; set; }
        public double? head { get; set; }
        public double? breast { get; set; }
        public double? waist { get; set; }
        public double? arm { get; set; }
        public double? foreArm { get; set; }
        public double? wrist { get; set; }
        public double? heap { get; set; }
        public double? thigh { get; set; }
        public double? calf { get; set; }
        public double? ankle { get; set; }
    }

    /// <summary>
    /// Represents a menstrual period with start and end dates.
    /// </summary>
    public class Period
    {
        /// <summary>
        /// EndDate is not nullable, so a period with no end yet is saved with default(DateTime)
        /// unless the caller sets a value.
        /// </summary>
        [PrimaryKey]
        public int id { get; set; }
        public DateTime StartDate { get; set; }
        public DateTime EndDate { get; set; }
    }

    /// <summary>
    /// Represents personal information and user profile data including health parameters, pregnancy status, and account settings.
    /// </summary>
    public class PersonalInfo
    {
        [PrimaryKey]
        public int ID { get; set; }
        public string FirstName { get; set; }
        public string LastName { get; set; }
        public string UserName { get; set; }
        public string About_me { get; set; }
        public string Password { get; set; }
        public string Email { get; set; }
        public string SerialNumber { get; set; }
        public string ActivationCode { get; set; }
        public DateTime? UpdateZenvariaDate { get; set; }
        public DateTime? ModifiedDate { get; set; }
        public float Latitude { get; set; }
        public float Longitude { get; set; }
        public DateTime? BirthDay { get; set; }
        /// <summary>
        /// This backing field lets the setter compare the old and new value before storing, which a
        /// plain auto-property can't do.
        /// </summary>
        private DateTime? _LMP;
        public DateTime? LMP
        {
            get { return _LMP; }
            // The flag is raised only on a real change. Null to a date, or one date to another,
            // sets it; assigning the same value again doesn't. Loading a row or deserializing JSON
            // goes through this setter too, so the first load of a non-null LMP already raises the
            // flag.
            set
            {
                if (_LMP != value)
                    DraroVo.classes.MenstrualFragment.UpdateMenstrual = true;
                _LMP = value;
            }
        }
        public DateTime? ChildBirth { get; set; }
        public DateTime? StartActionDate { get; set; }
        private DateTime? pregnancyStartDay;
        /// <summary>
        /// Unlike LMP, this setter has no change check. Every assignment, including one made while
        /// a row is loaded, recomputes the static MainActivity.MyWeek, so the last PersonalInfo
        /// instance to be populated decides that value.
        /// </summary>
        public DateTime? PregnancyStartDay
        {
            get { return pregnancyStartDay; }
            set
            {
                pregnancyStartDay = value;
                if (pregnancyStartDay != null)
                {
                    // The stored value is the result of GeneralMethods.FindWeek, capped at 40 on
                    // the next line. For example, a computed 43 becomes 40, while 12 stays 12.
                    DraroVo.MainActivity.MyWeek = GeneralMethods.FindWeek((DateTime)pregnancyStartDay);
                    // Only the upper bound is enforced here. Any value FindWeek returns below 41,
                    // including zero or a negative number, passes through unchanged.
                    if (DraroVo.MainActivity.MyWeek > 40)
                        DraroVo.MainActivity.MyWeek = 40;
                }
                else
                    DraroVo.MainActivity.MyWeek = 0;
            }
        }
        /// <summary>
        /// Status shares the change-detect-then-flag pattern of LMP. Status is a nullable byte, so
        /// a stored value beyond 255 can't be loaded into it.
        /// </summary>
        private byte? _Status;
        public byte? Status
        {
            get { return _Status; }
            set
            {
                if (_Status != value)
                    DraroVo.classes.MenstrualFragment.UpdateMenstrual = true;
                _Status = value;
            }
        }
        public int DoctorId { get; set; }
        public int? ShopId { get; set; }
        public DateTime? SinkTime { get; set; }
        public int LastMessageId { get; set; }
        public int LastAnswerId { get; set; }
        public string DraroVoVersion { get; set; }
        public string AvatarLink { get; set; }
        public string Mobile { get; set; }
        public int UpdateUntilAnswerId { get; set; }
        public int? StickerVersionCode { get; set; }
        public DateTime? ZenvariaCalendarBackupDate { get; set; }
        private int? _MenstrualLength;
        /// <summary>
        /// MenstrualLength, MenstrualMax, MenstrualMin and PeriodLength all follow the same rule:
        /// the flag is set before the new value is stored, and only when the value differs. Setting
        /// 28 over 28 does nothing, while 28 over null or 30 raises it.
        /// </summary>
        public int? MenstrualLength
        {
            get { return _MenstrualLength; }
            set
            {
                if (_MenstrualLength != value)
                    DraroVo.classes.MenstrualFragment.UpdateMenstrual = true;
                _MenstrualLength = value;
            }
        }
        private int? _MenstrualMax;
        public int? MenstrualMax
        {
            get { return _MenstrualMax; }
            set
            {
                if (_MenstrualMax != value)
                    DraroVo.classes.MenstrualFragment.UpdateMenstrual = true;
                _MenstrualMax = value;
            }
        }
        private int? _MenstrualMin;
        public int? MenstrualMin
        {
            get { return _MenstrualMin; }
            set
            {
                if (_MenstrualMin != value)
                    DraroVo.classes.MenstrualFragment.UpdateMenstrual = true;
                _MenstrualMin = value;
            }
        }
        public bool? RegularMenstrual { get; set; }
        public bool? WantBaby { get; set; }
        private int? _PeriodLength;
        public int? PeriodLength
        {
            get { return _PeriodLength; }
            set
            {
                if (_PeriodLength != value)
                    DraroVo.classes.MenstrualFragment.UpdateMenstrual = true;
                _PeriodLength = value;
            }
        }
        public int NewPostId { get; set; }
        public int? LastSeenPublicMessageId { get; set; }
        public string LastSeenPublicMessageTitle { get; set; }
        public string LastSeenPublicMessageFirstName { get; set; }
        public string LastSeenPublicMessageLastName { get; set; }
        public string LastSeenPublicMessageDefinition { get; set; }
        public string LastSeenPublicMessageName { get; set; }
        public string LastSeenPublicMessageTime { get; set; }
        public string LastSeenPublicMessageAvatar { get; set; }
        public bool? PersonalInfoSync { get; set; }

        /// <summary>
        /// Null names format as empty text, so UserName=u1 with no first or last name gives
        /// "[Person: UserName=u1, FirstName=, LastName=]".
        /// </summary>
        public override string ToString()
        {
            return string.Format("[Person: UserName={0}, FirstName={1}, LastName={2}]", UserName, FirstName,
                LastName);
        }

        public string Acces { get; set; }

        private double? _UserCredit;
        /// <summary>
        /// The setter keeps null, but the getter turns it into 0. Every reader therefore sees a
        /// number, including SQLite-net when it saves the row, so a null credit is written back as
        /// 0.
        /// </summary>
        public double? UserCredit
        {
            get
            {
                if (_UserCredit == null)
                    return 0;
                else
                    return _UserCredit;
            }
            set { _UserCredit = value; }
        }

        public double? EarnMoney { get; set; }
        public int? InviteCount { get; set; }
        public double? WeightPrePregnancy { get; set; }
        public bool? HasTwins { get; set; }
        public string ChildUrl { get; set; }
        public bool? ChildGender { get; set; }
        public string ChildName { get; set; }
        private bool? _BlockPrePregnancy;
        /// <summary>
        /// Each Block property exposes a plain bool over a nullable field, so a flag never assigned
        /// reads as false. The column SQLite-net creates from the public property is a non-nullable
        /// bool, so saving writes false rather than NULL.
        /// </summary>
        public bool BlockPrePregnancy
        {
            get
            {
                if (_BlockPrePregnancy == null)
                    return false;
                else
                    return (bool)_BlockPrePregnancy;
            }
            set { _BlockPrePregnancy = value; }
        }

        private bool? _BlockPregnancy;
        /// <summary>
        /// Same null-as-false pattern as BlockPrePregnancy. The remaining Block properties below
        /// repeat it for their own features.
        /// </summary>
        public bool BlockPregnancy
        {
            get
            {
                if (_BlockPregnancy == null)
                    return false;
                else
                    return (bool)_BlockPregnancy;
            }
            set { _BlockPregnancy = value; }
        }
        private bool? _BlockLactation;
        public bool BlockLactation
        {
            get
            {
                if (_BlockLactation == null)
                    return false;
                else
                    return (bool)_BlockLactation;
            }
            set { _BlockLactation = value; }
        }
        private bool? _BlockContraception;
        public bool BlockContraception
        {
            get
            {
                if (_BlockContraception == null)
                    return false;
                else
                    return (bool)_BlockContraception;
            }
            set { _BlockContraception = value; }
        }
        private bool? _BlockOtherMedical;
        public bool BlockOtherMedical
        {
            get
            {
                if (_BlockOtherMedical == null)
                    return false;
                else
                    return (bool)_BlockOtherMedical;
            }
            set { _BlockOtherMedical = value; }
        }
        private bool? _BlockCommonMedical;
        public bool BlockCommonMedical
        {
            get
            {
                if (_BlockCommonMedical == null)
                    return false;
                else
                    return (bool)_BlockCommonMedical;
            }
            set { _BlockCommonMedical = value; }
        }
        private bool? _BlockSelectName;
        public bool BlockSelectName
        {
            get
            {
                if (_BlockSelectName == null)
                    return false;
                else
                    return (bool)_BlockSelectName;
            }
            set { _BlockSelectName = value; }
        }
        private bool? _BlockMedicalCenters;
        public bool BlockMedicalCenters
        {
            get
            {
                if (_BlockMedicalCenters == null)
                    return false;
                else
                    return (bool)_BlockMedicalCenters;
            }
            set { _BlockMedicalCenters = value; }
        }
        private bool? _BlockFoodOrder;
        public bool BlockFoodOrder
        {
            get
            {
                if (_BlockFoodOrder == null)
                    return false;
                else
                    return (bool)_BlockFoodOrder;
            }
            set { _BlockFoodOrder = value; }
        }
        private bool? _BlockReligious;
        public bool BlockReligious
        {
            get
            {
                if (_BlockReligious == null)
                    return false;
                else
                    return (bool)_BlockReligious;
            }
            set { _BlockReligious = value; }
        }
        private bool? _BlockOtherCommon;
        public bool BlockOtherCommon
        {
            get
            {
                if (_BlockOtherCommon == null)
                    return false;
                else
                    return (bool)_BlockOtherCommon;
            }
            set { _BlockOtherCommon = value; }
        }
    }


    /// <summary>
    /// Represents a Zenvaria post base class with metadata like ID, user, title, body, timestamps, etc.
    /// </summary>
    public class Post
    {
        /// <summary>
        /// PublicMessage inherits this key, so a PublicMessage table uses Id as its primary key as
        /// well. Counts such as LikeCount are plain stored values, and nothing here keeps them in
        /// step with other rows.
        /// </summary>
        [PrimaryKey]
        public int Id { get; set; }
        public int User_id { get; set; }
        public string Title { get; set; }
        public string Body { get; set; }
        public DateTime ModifyDate { get; set; }
        public string Picture { get; set; }
        public string Type { get; set; }
        public string Status { get; set; }
        public string CommentStatus { get; set; }
        public string Permlink { get; set; }
        public int CommentCount { get; set; }
        public int LikeCount { get; set; }
        public int VisitCount { get; set; }
        public int position { get; set; }
        public string LocalImage { get; set; }
        public int LikeState { get; set; }
        public bool Pinned { get; set; }
    }
    /// <summary>
    /// Represents a user who visited a profile, with the visitor's profile details and registration date.
    /// </summary>
    public class ProfileVisit
    {
        [PrimaryKey]
        public int id { get; set; }
        public string Avatar { get; set; }
        public string Username { get; set; }
        public string About_me { get; set; }
        public string Firstname { get; set; }
        public string Lastname { get; set; }
        public string Prefix { get; set; }
        public DateTime RegisterDate { get; set; }
    }
    /// <summary>
    /// Represents a public community message/post with author information.
    /// </summary>
    public class PublicMessage : Post
    {
        /// <summary>
        /// The author's display fields are copied onto each message. A table built from this type
        /// holds every Post column plus these five, so a change to an author's profile isn't
        /// reflected in saved messages.
        /// </summary>
        public string Firstname { get; set; }
        public string Lastname { get; set; }
        public string Username { get; set; }
        public string Avatar { get; set; }
        public string Prefix { get; set; }
    }
    /// <summary>
    /// Represents a question/post in the system with metadata like creation date, status, and answer count.
    /// </summary>
    public class Question
    {
        [PrimaryKey]
        public int id { get; set; }
        public int User_id { get; set; }
        public string Title { get; set; }
        public DateTime CreatedDate { get; set; }
        public string Body { get; set; }
        public string Status { get; set; }
        public string Permlink { get; set; }
        public int AnswerCount { get; set; }
        public string Device { get; set; }
        public int Visit_Count { get; set; }
        public DateTime ModifiedDate { get; set; }
        public int position { get; set; }
        public int SeenUntilId { get; set; }
        public int UnreadCount { get; set; }
        public string Type { get; set; }

        /// <summary>
        /// The three alias properties are ignored by SQLite-net, so only Type is stored. They exist
        /// only to accept a type value under another name, for instance from JSON, and each returns
        /// Type when read.
        /// </summary>
        [SQLite.Ignore]
        public string QuestionType
        {
            get { return Type; }
            set { SetTypeIfMissing(value); }
        }

        [SQLite.Ignore]
        public string AskType
        {
            get { return Type; }
            set { SetTypeIfMissing(value); }
        }

        /// <summary>
        /// With Newtonsoft, a JSON key Question_Type ends up in Type through SetTypeIfMissing. Keys
        /// are applied in document order, so a later "Type" key still overwrites whatever an alias
        /// set.
        /// </summary>
        [SQLite.Ignore]
        [Newtonsoft.Json.JsonProperty("Question_Type")]
        public string Question_Type
        {
            get { return Type; }
            set { SetTypeIfMissing(value); }
        }

        public bool? RemoveMine { get; set; }
        public bool? BlockUsers { get; set; }
        public string Category { get; set; }
        public int SilentNotification { get; set; }

        /// <summary>
        /// The first non-blank value wins. With Type empty, setting AskType to "a" stores "a"; a
        /// later QuestionType of "b" is ignored. Whitespace-only values are never stored and never
        /// block a later real value.
        /// </summary>
        private void SetTypeIfMissing(string value)
        {
            if (string.IsNullOrWhiteSpace(Type) && !string.IsNullOrWhiteSpace(value))
                Type = value;
        }
    }
    /// <summary>
    /// Represents a login response from the subdomain login API.
    /// </summary>
    public class LoginZenvariaSubdomain
    {
        /// <summary>
        /// The lowercase property names match the response's JSON keys directly. Newtonsoft would
        /// also match them case-insensitively.
        /// </summary>
        public string code { get; set; }

        public string message { get; set; }

        public string autologin { get; set; }

        /// <summary>
        /// userID is a non-nullable int, so a response without that key deserializes to 0 rather
        /// than failing.
        /// </summary>
        public int userID { get; set; }
    }
    /// <summary>
    /// Represents a sticker with metadata including ID, name, pricing, category, and last used date.
    /// </summary>
    public class Sticker
    {
        [PrimaryKey]
        public int id { get; set; }
        public string CategoryId { get; set; }
        public string Name { get; set; }
        public bool IsFree { get; set; }
        /// <summary>
        /// New stickers start with a fixed early timestamp instead of DateTime.MinValue. Any
        /// sticker never used therefore compares as older than one that has been used.
        /// </summary>
        public DateTime LastUsed { get; set; } = new DateTime(2000, 1, 1);
    }
    /// <summary>
    /// Represents a sticker category with metadata including category path, text, version code, and pricing status.
    /// </summary>
    public class StickersCategory
    {
        [PrimaryKey]
        public int id { get; set; }
        public string CategoryPath { get; set; }
        public string CategoryText { get; set; }
        public int VersionCode { get; set; }
        public int Priority { get; set; }
        public string ImageUrl { get; set; }
        public bool IsFree { get; set; }
        public string Status { get; set; }
    }
    /// <summary>
    /// Represents a user with profile information and pregnancy status for Zenvaria's prenatal health platform.
    /// </summary>
    public class User
    {
        /// <summary>
        /// User has no PrimaryKey attribute, and StatusWeek is a string. It works as a transfer
        /// shape rather than a keyed table row.
        /// </summary>
        public int id { get; set; }
        public string Firstname { get; set; }
        public string Lastname { get; set; }
        public string Username { get; set; }
        public string Avatar { get; set; }
        public string StatusWeek { get; set; }
    }
    /// <summary>
    /// Represents a wallpaper with a unique identifier and name.
    /// </summary>
    public class Wallpaper
    {
        [PrimaryKey]
        public int id { get; set; }
        public string name { get; set; }
    }
    /// <summary>
    /// Represents pregnancy week-by-week information including medical notes, physical changes, recommendations, and visibility flags.
    /// </summary>
    public class WeekByWeekInfo
    {
        /// <summary>
        /// The week number is the key, so there is at most one row per week. Re-inserting a week
        /// needs InsertOrReplace, or the insert fails.
        /// </summary>
        [PrimaryKey]
        public int WeekNum { get; set; }
        public string ZenvariaSays { get; set; }
        public string DoctorSays { get; set; }
        public string YourBody { get; set; }
        public string Fetus { get; set; }
        public string Recommendation { get; set; }
        public string NaturalSigns { get; set; }
        public string Sport { get; set; }
        public string GeneralInfo { get; set; }
        public string Nutrition { get; set; }
        public string Questions { get; set; }
        public string Warnings { get; set; }
        /// <summary>
        /// Each Visible flag pairs with the text field of the same name above. A section with text
        /// but a false flag is still stored, because visibility and content are kept separately.
        /// </summary>
        public bool ZenvariaSaysVisible { get; set; }
        public bool YourBodyVisible { get; set; }
        public bool FetusVisible { get; set; }
        public bool DoctorSaysVisible { get; set; }
        public bool RecommendationVisible { get; set; }
        public bool NaturalSignsVisible { get; set; }
        public bool WarningsVisible { get; set; }
        public bool NutritionVisible { get; set; }
        public bool SportVisible { get; set; }
        public bool GeneralInfoVisible { get; set; }
        public bool QuestionsVisible { get; set; }
    }
    /// <summary>
    /// Represents WHO child growth reference data per month: median value, standard deviation, measurement type and gender.
    /// </summary>
    public class WHOChildGrowth
    {
        /// <summary>
        /// A reference row is identified in practice by Month, Type and Gender together. Filtering
        /// on fewer of these can return several rows for one month.
        /// </summary>
        [PrimaryKey]
        public int id { get; set; }
        public int Month { get; set; }
        public double MidValue { get; set; }
        public double SDValue { get; set; }
        public string Type { get; set; }
        public bool Gender { get; set; }
        public int? ChildId { get; set; }
    }
    /// <summary>
    /// Represents WHO child weight-for-height reference data including height, median weight, standard deviation, gender and age group.
    /// </summary>
    public class WHOChildWeightToHeight
    {
        [PrimaryKey]
        public int id { get; set; }
        /// <summary>
        /// This table is indexed by Height rather than by age. Gender and UpperThanTwo split it
        /// into separate series, so a lookup that leaves one of them out can match more than one
        /// row at the same height.
        /// </summary>
        public double Height { get; set; }
        public double MidWeight { get; set; }
        public double SDValue { get; set; }
        public bool Gender { get; set; }
        public bool UpperThanTwo { get; set; }
        public int? ChildId { get; set; }
    }
}

namespace DraroVo.classes
{
    /// <summary>
    /// A multi-line EditText normally suppresses the keyboard's action key. This subclass reverses
    /// that at the moment the input connection is created.
    /// </summary>
    public class ActionEditText : Android.Widget.EditText
    {
        /// <summary>
        /// The three constructors forward to the matching EditText constructors. The
        /// context-plus-attributes form is the one Android uses when it inflates the view from a
        /// layout file.
        /// </summary>
        public ActionEditText(Android.Content.Context context) : base(context)
        {
        }

        public ActionEditText(Android.Content.Context context, Android.Util.IAttributeSet attrs) : base(context, attrs)
        {
        }

        public ActionEditText(Android.Content.Context context, Android.Util.IAttributeSet attrs, int defStyle) :
            base(context, attrs, defStyle)
        {
        }

        public override Android.Views.InputMethods.IInputConnection
            OnCreateInputConnection(Android.Views.InputMethods.EditorInfo outAttrs)
        {
            // The base call runs first because it is what fills outAttrs, including the
            // NoEnterAction flag that multi-line input sets. Clearing the flag before this call
            // would have no effect.
            Android.Views.InputMethods.IInputConnection conn = base.OnCreateInputConnection(outAttrs);
            // Masking with the complement of NoEnterAction clears only that bit and leaves the
            // action and the other flags intact. The keyboard then shows the configured action
            // key.
            outAttrs.ImeOptions = outAttrs.ImeOptions & (~Android.Views.InputMethods.ImeFlags.NoEnterAction);
            return conn;
        }
    }
}
