/*
 * Extension helpers for Android bitmaps, strings and dates: cropping a bitmap to the box around
 * its content pixels, turning ASCII digits into code points 1776 to 1785 and any Unicode decimal
 * digit back into ASCII, Base64 and MD5 text encodings, and a relative Persian-calendar date
 * label. The methods are independent of each other, except that the date label passes its text
 * through toPersianNumber.
 */
using System;
using Android.Content.Res;
using Android.Graphics;
using System.Text;
using DraroVo;
using System.Globalization;
using System.Linq;
using System.Security.Cryptography;

namespace DraroVo
{
    public static class FormatHelper
    {
        /// <summary>
        /// Finds the first and last columns and rows that hold a content pixel by sampling about
        /// ten points per scan line, then crops to that box; with sqular set it crops a centred
        /// square instead. If no sampled pixel matches, the box stays the whole bitmap.
        /// </summary>
        public static Bitmap Trim(this Bitmap source, bool sqular)
        {
            var firstX = 0;
            var firstY = 0;
            var lastX = source.Width;
            var lastY = source.Height;
            var pixels = new int[source.Width * source.Height];

            source.GetPixels(pixels, 0, source.Width, 0, 0, source.Width, source.Height);

            // For a 200x100 bitmap stepX is 20 and stepY is 10; Math.Max keeps the stride at 1 for
            // sides under 10 pixels so the inner loops still advance.
            var stepX = Math.Max(1, source.Width / 10);
            var stepY = Math.Max(1, source.Height / 10);

            var found = false;
            for (int x = 0; x < source.Width && !found; ++x)
            {
                for (int y = 0; y < source.Height; y += stepY)
                {
                    // Pixels are signed ARGB ints: zero and values at or below -16777216 count as
                    // background, and every other value counts as content.
                    if (pixels[x + (y * source.Width)] != 0 && pixels[x + (y * source.Width)] > -16777216)
                    {
                        firstX = x;
                        found = true;
                        break;
                    }

                }
            }

            found = false;
            for (int y = 0; y < source.Height && !found; ++y)
            {
                // Starts at firstX because no content was found left of it at the sampled rows.
                for (int x = firstX; x < source.Width; x += stepX)
                {
                    if (pixels[x + (y * source.Width)] != 0 && pixels[x + (y * source.Width)] > -16777216)
                    {
                        firstY = y;
                        found = true;
                        break;
                    }
                }
            }

            found = false;
            // Scans from the right edge and stops at firstX, so lastX can never fall left of the
            // box's start.
            for (int x = source.Width - 1; x >= firstX && !found; --x)
                {
                    for (int y = source.Height - 1; y >= firstY; y -= stepY)
                    {
                        if (pixels[x + (y * source.Width)] != 0 && pixels[x + (y * source.Width)] > -16777216)
                        {
                            lastX = x;
                            found = true;
                            break;
                        }
                    }
                }

            found = false;
            for (int y = source.Height - 1; y >= firstY && !found; --y)
                {
                    for (int x = source.Width - 1; x >= firstX; x -= stepX)
                    {
                        if (pixels[x + (y * source.Width)] != 0 && pixels[x + (y * source.Width)] > -16777216)
                        {
                            lastY = y;
                            found = true;
                            break;
                        }
                    }
                }

            // Makes lastX and lastY exclusive bounds; for example, content ending at column 49
            // gives lastX 50, and Min keeps an unchanged default of Width inside the bitmap.
            lastX = Math.Min(lastX + 1, source.Width);
            lastY = Math.Min(lastY + 1, source.Height);
            if (sqular)
            {
                int wh = 0;

                int cx = (lastX + firstX) / 2;
                int cy = (lastY + firstY) / 2;

                // The square side is the shorter box side; for example, x 10..50 and y 20..100
                // give wh 40 and centre (30, 60), which crops 40x40 from (10, 40).
                if ((lastY - firstY) > (lastX - firstX))
                {
                    wh = lastX - firstX;
                }
                else
                {
                    wh = lastY - firstY;
                }
                return Bitmap.CreateBitmap(source, cx - (wh / 2), cy - (wh / 2), wh, wh);
            }

            return Bitmap.CreateBitmap(source, firstX, firstY, lastX - firstX, lastY - firstY);
        }
        public static string toPersianNumber(this string text)
        {
            if (string.IsNullOrEmpty(text))
            {
                return string.Empty;
            }

            var builder = new StringBuilder(text.Length);
            foreach (char letter in text)
            {
                if (letter >= '0' && letter <= '9')
                {
                    // Offsets from '0' (48), so '7' (55) becomes 1776 + 7 = 1783; every other
                    // character is copied unchanged.
                    builder.Append((char)(1776 + (letter - 48)));
                }
                else
                {
                    builder.Append(letter);
                }
            }
            return builder.ToString();
        }
        public static string toEnglishNumber(this string input)
        {
            string result = "";
            for (int i = 0; i < input.Length; i++)
            {
                // GetNumericValue returns a double that is appended as text, so a digit worth 5 in
                // any script becomes "5"; an empty input returns "".
                if (Char.IsDigit(input[i]))
                    result += Char.GetNumericValue(input, i);
                else
                    result += input[i];
            }
            return result;
        }
        public static string EncodeBase64(this string value)
        {
            var valueBytes = System.Text.Encoding.UTF8.GetBytes(value);
            // UTF-8 bytes encoded as Base64; for example, "a" becomes "YQ==".
            return Convert.ToBase64String(valueBytes);
        }
        public static string CreateMD5(this string input)
        {
            // Use input string to calculate MD5 hash
            using (System.Security.Cryptography.MD5 md5 = System.Security.Cryptography.MD5.Create())
            {
                // The hash is computed over the ASCII encoding of the input.
                byte[] inputBytes = System.Text.Encoding.ASCII.GetBytes(input);
                byte[] hashBytes = md5.ComputeHash(inputBytes);
                // Convert the byte array to hexadecimal string
                StringBuilder sb = new StringBuilder();
                for (int i = 0; i < hashBytes.Length; i++)
                {
                    // "x2" writes each of the 16 hash bytes as two lowercase hex digits, so the
                    // result has 32 characters.
                    sb.Append(hashBytes[i].ToString("x2"));
                }

                return sb.ToString();

            }

        }
        public static string toPersianDateLast(this DateTime date)
        {
            var compareToDate = DateTime.Today.Date;

            var dateToCompare = date.Date;

            // Compares dates only, so the time of day is ignored; future dates give negative days
            // and fall through to the full label.
            var result = compareToDate.Subtract(dateToCompare);

            if (result.TotalDays == 0d)
                return "امروز";

            else if (result.TotalDays == 1d)
                return "دیروز";

            PersianCalendar pc = new PersianCalendar();
            int _day = pc.GetDayOfMonth(date);
            String month = GeneralMethods.GetNameOfMonth(pc.GetMonth(date));
            int year = pc.GetYear(date);
            int nowYear = pc.GetYear(DateTime.Today);
            // The year is left out when it matches the current Persian year.
            if (year == nowYear)

                return toPersianNumber(_day.ToString() + " " + month);
            else

                return toPersianNumber(_day.ToString() + " " + month + " " + year.ToString());

        }
        static string[] persianNumbers = { "۰", "۱", "۲", "۳", "۴", "۵", "۶", "۷", "۸", "۹" };
    }

}
