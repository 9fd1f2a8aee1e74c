// Records of the app's SQLite tables and JSON replies that the other files use, and the app's enums.
using System;
using SQLite;

namespace DraroVo.Models
{
    /// <summary>
    /// Answer is a chat answer row keyed by its own id, with no AutoIncrement, so the caller
    /// supplies the id. A second row with the same id cannot be inserted alongside the first.
    /// </summary>
    public class Answer
    {
        [PrimaryKey]
        public int id { get; set; }
        public int Question_id { get; set; }
        public int User_id { get; set; }
        public string Body { get; set; }
        public DateTime CreatedDate { get; set; }
        public string Firstname { get; set; }
        public string Lastname { get; set; }
        public string Avatar { get; set; }
        public string StatusWeek { get; set; }
        public int LikeCount { get; set; }
        public bool Liked { get; set; }
        /// <summary>
        /// ParentId is nullable, unlike the other ids here, so a row can hold no parent at all
        /// rather than 0.
        /// </summary>
        public int? ParentId { get; set; }
        public int Type { get; set; }
        public string Status { get; set; }
        public int VoiceStatus { get; set; }
        public int SeekBarValue { get; set; }
        /// <summary>
        /// SeekBarMax starts at 100 on a new object; a value stored in the table replaces it when
        /// the row is read.
        /// </summary>
        public int SeekBarMax { get; set; } = 100;
    }

    /// <summary>
    /// Child is keyed by a caller-supplied id. UserId ties the row to its user.
    /// </summary>
    public class Child
    {
        [PrimaryKey]
        public int id { get; set; }
        public string Name { get; set; }
        public DateTime Birthdate { get; set; }
        public bool Gender { get; set; }
        public bool Active { get; set; }
        public int UserId { get; set; }
        public string Image { get; set; }
    }

    public class ChildMonth
    {
        [PrimaryKey]
        public int id { get; set; }
        public string Description { get; set; }
    }

    /// <summary>
    /// ChildMeasurement is the one table here whose key SQLite assigns on insert.
    /// ChildGrowthtProp.Id refers to this id.
    /// </summary>
    public class ChildMeasurement
    {
        [PrimaryKey, AutoIncrement]
        public int id { get; set; }
        public int ChildId { get; set; }
        public DateTime InputDate { get; set; }
        /// <summary>
        /// Weight, Height and Head are each nullable, so a row may record only some of the three
        /// measurements.
        /// </summary>
        public double? Weight { get; set; }
        public double? Height { get; set; }
        public double? Head { get; set; }
    }

    /// <summary>
    /// CheckLists is keyed by a caller-supplied Id. Checked is the only field here that is not text
    /// or a week number.
    /// </summary>
    public class CheckLists
    {
        [PrimaryKey]
        public int Id { get; set; }
        public int WeekDown { get; set; }
        public int WeekUp { get; set; }
        public bool Checked { get; set; }
        public string Checklist { get; set; }
        public string CheckListExp { get; set; }
    }

    /// <summary>
    /// Category, CommentPost, Cloth and AndroidVersion have no [PrimaryKey] attribute.
    /// </summary>
    public class Category
    {
        public int id { get; set; }
        public int Parent_id { get; set; }
        public int SortIndex { get; set; }
        public string Title { get; set; }
        public int Level { get; set; }
    }

    public class CommentPost
    {
        public int id { get; set; }
        public int Parent_id { get; set; }
        public int User_id { get; set; }
        public string Comment { get; set; }
        public DateTime DateTime { get; set; }
        public string Firstname { get; set; }
        public string Lastname { get; set; }
        public string Avatar { get; set; }
    }

    public class Cloth
    {
        public int ClothID { get; set; }
        public string ClothName { get; set; }
        public double Price { get; set; }
    }

    public class AndroidVersion
    {
        public int VersionCode { get; set; }
        public int VersionUpdateNecessary { get; set; }
        public string VersionName { get; set; }
        public string ZenvariaPath { get; set; }
        public string GooglePlayPath { get; set; }
        public string Description { get; set; }
    }

    /// <summary>The profile as the server sends and receives it (PersonalInfo less the device's own fields).</summary>
    public class APIPersonalInfo
    {
        /// <summary>
        /// Every value-type member of this class is nullable, so a field left out of a reply stays
        /// null rather than becoming 0, false or the default date.
        /// </summary>
        public int ID { get; set; }
        public DateTime? BirthDay { get; set; }
        public DateTime? ChildBirth { get; set; }
        public DateTime? ModifiedDate { get; set; }
        public DateTime? PregnancyStartDay { get; set; }
        public DateTime? StartActionDate { get; set; }
        public int? MenstrualLength { get; set; }
        public int? MenstrualMax { get; set; }
        public int? MenstrualMin { get; set; }
        public int? PeriodLength { get; set; }
        public int? InviteCount { get; set; }
        public bool? RegularMenstrual { get; set; }
        public bool? WantBaby { get; set; }
        public byte? Status { get; set; }
        public double? UserCredit { get; set; }
        public double? EarnMoney { get; set; }
        public string AvatarLink { get; set; }
        public string Email { get; set; }
        public string FirstName { get; set; }
        public string LastName { get; set; }
        public string About_me { get; set; }
        public string Mobile { get; set; }
        public string SerialNumber { get; set; }
        public string UserName { get; set; }
        public string Acces { get; set; }
    }

    /// <summary>
    /// The enums are nested in this class, so other code names them as Enums.EnumPersonalStatus and
    /// Enums.ActivityResults.
    /// </summary>
    public class Enums
    {
        /// <summary>PersonalInfo.Status: the index in GeneralMethods.Statuses.</summary>
        public enum EnumPersonalStatus { Provide = 0, Pregnant = 1, NewBorn = 2, NotSelected = 3 }
        /// <summary>
        /// The value 2002 is set explicitly, so code comparing result codes can match it as an int.
        /// </summary>
        public enum ActivityResults { ChildrenActivity = 2002 }
    }
}
