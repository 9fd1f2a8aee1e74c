/*
 * Draws a circular cycle chart as a drawable Shape: a ring covering 330 degrees from -75 degrees,
 * in which each day of the cycle gets an equal slice. Draw reads the shared MainActivity.PInfo,
 * first writing null into RegularMenstrual when fields its branch needs are missing. It then
 * layers arcs for the whole cycle, the period days and two fertile windows through DrawArc, and
 * finishes with DrawToday. Every angle is divided by MenstrualLengthReguallOrNot, so all parts
 * scale to the same cycle length. DrawProgress animates the arcs, and labels and the today marker
 * appear only once it reaches 0.98.
 */
using System;
using Android.Graphics;
using Android.Graphics.Drawables.Shapes;
using Android.Views;
using Android.Widget;
using Android.App;
using DraroVo.Models;

namespace DraroVo.classes
{
    /// <summary>
    /// The bounding box of the ring starts at Margin/2 on both axes with an extra Thickness/2
    /// horizontal offset, and its diameter is 2 * Radius.
    /// </summary>
    class RingShape : Shape
    {
        int Radius;
        int Margin;
        int Thickness;
        /// <summary>
        /// Day of the cycle to mark; 0 skips the pointer, but the background disc is still drawn.
        /// </summary>
        int inttoday;
        /// <summary>
        /// Fraction of the 330-degree sweep revealed so far; 1 draws everything.
        /// </summary>
        float drawProgress = 1f;

        public RingShape(int margin, int radius, int thickness)
        {
            Margin = margin;
            Radius = radius;
            Thickness = thickness;
        }
        public RingShape(int margin, int radius, int thickness, int today)
        {
            Margin = margin;
            Radius = radius;
            Thickness = thickness;
            intToday = today;

        }
        public int intToday { get { return inttoday; } set { inttoday = value; } }

        public float DrawProgress
        {
            // Clamped to the range 0 to 1, so 1.3 becomes 1 and -0.2 becomes 0.
            set => drawProgress = Math.Max(0f, Math.Min(1f, value));
            get => drawProgress;
        }

        /// <summary>
        /// Constructor used by the Xamarin runtime when it wraps an existing Java object.
        /// </summary>
        protected RingShape(IntPtr javaReference, Android.Runtime.JniHandleOwnership transfer) : base(javaReference, transfer)
        {
        }


        public override void Draw(Canvas canvas, Android.Graphics.Paint paint)
        {
            try
            {
                // Writes null into the shared RegularMenstrual when PeriodLength is missing, when
                // a regular cycle lacks MenstrualLength, or when an irregular one lacks the min or
                // max. This lets the branches below and MenstrualLengthReguallOrNot cast values
                // that exist, and other readers of PInfo also see the change.
                if (MainActivity.PInfo.PeriodLength == null)
                    MainActivity.PInfo.RegularMenstrual = null;
                else if (MainActivity.PInfo.RegularMenstrual == true)
                {
                    if (MainActivity.PInfo.MenstrualLength == null)
                        MainActivity.PInfo.RegularMenstrual = null;
                }
                else if (MainActivity.PInfo.MenstrualMin == null || MainActivity.PInfo.MenstrualMax == null)
                    MainActivity.PInfo.RegularMenstrual = null;


                if (MainActivity.PInfo.RegularMenstrual == true)
                {
                    if (MainActivity.PInfo.MenstrualLength != null)
                    {
                        // Later arcs paint over earlier ones, so this order matters. The fertile
                        // windows are placed relative to the cycle end: with MenstrualLength 28,
                        // the outer window starts on day 10 and covers 8 days, and the inner
                        // starts on day 12 for 4 days.
                        DrawArc(canvas, 1, (int)MainActivity.PInfo.MenstrualLength, Android.Graphics.Color.ParseColor("#d9e5ff"));
                        DrawArc(canvas, 1, (int)MainActivity.PInfo.PeriodLength, Android.Graphics.Color.ParseColor("#fd6b6b"));
                        DrawArc(canvas, (int)MainActivity.PInfo.MenstrualLength - 18, 8, Android.Graphics.Color.ParseColor("#79cfd4"));
                        DrawArc(canvas, (int)MainActivity.PInfo.MenstrualLength - 16, 4, Android.Graphics.Color.ParseColor("#25c9d3"));
                        DrawToday(canvas);
                    }
                    else
                    {
                        DrawArc(canvas, 1, 28, Color.ParseColor("#d9e5ff"));
                        DrawToday(canvas);
                    }
                }
                else if (MainActivity.PInfo.RegularMenstrual == false)
                {
                    // Irregular cycles scale the ring to MenstrualMax and widen both fertile
                    // windows by the spread between max and min. For example, min 26 and max 30
                    // give intdiff 4: an outer window from day 8 for 12 days and an inner window
                    // from day 10 for 8 days.
                    DrawArc(canvas, 1, (int)MainActivity.PInfo.MenstrualMax, Android.Graphics.Color.ParseColor("#d9e5ff"));
                    DrawArc(canvas, 1, (int)MainActivity.PInfo.PeriodLength, Android.Graphics.Color.ParseColor("#fd6b6b"));

                    int intdiff = (int)MainActivity.PInfo.MenstrualMax - (int)MainActivity.PInfo.MenstrualMin;

                    DrawArc(canvas, (int)MainActivity.PInfo.MenstrualMin - 18, 8 + intdiff, Android.Graphics.Color.ParseColor("#79cfd4"));
                    DrawArc(canvas, (int)MainActivity.PInfo.MenstrualMin - 16, 4 + intdiff, Android.Graphics.Color.ParseColor("#25c9d3"));
                    DrawToday(canvas);



                }
                else
                {
                    DrawArc(canvas, 1, 28, Color.ParseColor("#d9e5ff"));
                    DrawToday(canvas);
                }
            }
            catch
            {
                // Any exception, for example casting a null value, falls back to the plain 28-day
                // ring.
                DrawArc(canvas, 1, 28, Color.ParseColor("#d9e5ff"));
                DrawToday(canvas);
            }


        }


        /// <summary>
        /// Cycle length that scales every angle: 28 without valid cycle data, MenstrualLength for
        /// regular cycles and MenstrualMax for irregular ones.
        /// </summary>
        private double MenstrualLengthReguallOrNot
        {
            get
            {
                if (MainActivity.PInfo.RegularMenstrual == null)
                    return 28;
                else if ((bool)MainActivity.PInfo.RegularMenstrual == true)
                    return (int)MainActivity.PInfo.MenstrualLength;
                else
                    return (int)MainActivity.PInfo.MenstrualMax;
            }
        }


        /// <summary>
        /// Draws days InitialDay through InitialDay+LengthDay-1 as a stroked arc with round dots at
        /// both ends. It then adds labels, chosen by comparing color against the exact colors Draw
        /// passes in.
        /// </summary>
        private void DrawArc(Canvas canvas, int InitialDay, int LengthDay, Android.Graphics.Color color)
        {
            Paint textPaint = new Paint();


            // Day d starts at (d-1)/length of 330 degrees, shifted by -75. With length 28, day 1
            // starts at -75, and a 28-day arc sweeps 330 degrees, leaving a 30-degree gap; day 10
            // starts at (int)(106.07-75) = 31.
            int globalstartAngle = (int)(((InitialDay - 1) / MenstrualLengthReguallOrNot * 330) - 75);
            int sweepAngle = (int)(LengthDay / MenstrualLengthReguallOrNot * 330);
            int startedAt = (int)((InitialDay - 1) / MenstrualLengthReguallOrNot * 330);
            // The visible sweep is the part of 330*DrawProgress that lies past the start of this
            // arc, capped at the full sweep. At progress 0.5, an arc starting 106 degrees in with
            // sweep 94 shows 165-106 = 59 degrees; an arc starting beyond the progress point is
            // not drawn.
            int animatedSweep = Math.Min(sweepAngle, Math.Max(0, (int)(330 * DrawProgress) - startedAt));
            if (animatedSweep <= 0)
                return;

            Android.Graphics.Path path = new Android.Graphics.Path();

            var rect = new RectF(Thickness / 2 + Margin / 2, Margin / 2, Thickness / 2 + (Radius * 2) + Margin / 2, (Radius * 2) + Margin / 2);

            path.ArcTo(rect, globalstartAngle, animatedSweep);

            Paint foreground = new Paint();
            foreground.Color = color;
            foreground.StrokeWidth = Thickness;
            foreground.SetStyle(Paint.Style.Stroke);

            Android.Graphics.Path endAngleDot = new Android.Graphics.Path();
            // End caps are centered where the start angle and the current animated end angle meet
            // a circle of Radius around the box center, so the rounded ends follow the growing
            // arc.
            int y = (Margin / 2) + (int)(Math.Sin((Math.PI * ((globalstartAngle + animatedSweep) / 180.0))) * Radius) + (Radius);
            int x = Thickness / 2 + Margin / 2 + (int)(Math.Cos((Math.PI * ((globalstartAngle + animatedSweep) / 180.0))) * Radius) + (Radius);
            int y2 = Margin / 2 + (int)(Math.Sin((Math.PI * (globalstartAngle / 180.0))) * Radius) + (Radius);
            int x2 = Thickness / 2 + Margin / 2 + (int)(Math.Cos((Math.PI * (globalstartAngle / 180.0))) * Radius) + (Radius);
            endAngleDot.AddCircle(x, y, Thickness / 2f, Path.Direction.Ccw);
            endAngleDot.AddCircle(x2, y2, Thickness / 2f, Path.Direction.Ccw);

            Paint paintdots = new Paint();
            paintdots.Color = color;
            paintdots.SetStyle(Paint.Style.Fill);

            canvas.DrawPath(path, foreground);
            canvas.DrawPath(endAngleDot, paintdots);

            // Labels are added only when the animation is essentially complete.
            if (DrawProgress < 0.98f)
                return;

            // The total cycle length is written inside the slice of the last day.
            if (color == Color.ParseColor("#d9e5ff"))
            {
                textPaint.Color = Color.ParseColor("#546b97");
                textPaint.SetStyle(Paint.Style.FillAndStroke);
                textPaint.TextSize = 37;
                textPaint.FakeBoldText = true;
                textPaint.TextAlign = Paint.Align.Center;
                int textStartAngle = (int)(((MenstrualLengthReguallOrNot - 1) / MenstrualLengthReguallOrNot * 330) - 75);
                int textSweepAngle = (int)((1) / MenstrualLengthReguallOrNot * 330);

                Android.Graphics.Path textPath = new Android.Graphics.Path();
                textPath.ArcTo(rect, textStartAngle, textSweepAngle);

                canvas.DrawTextOnPath(((int)MenstrualLengthReguallOrNot).ToString(), textPath, 0, 15, textPaint);

            }
            else if (color == Color.ParseColor("#fd6b6b"))
            {
                Paint textPaint1 = new Paint();
                textPaint1.Color = Color.ParseColor("#ddfff9ff");
                textPaint1.SetStyle(Paint.Style.FillAndStroke);
                textPaint1.TextSize = 37;
                textPaint1.TextAlign = Paint.Align.Center;
                textPaint1.FakeBoldText = true;
                int textSweepAngle = (int)((1) / MenstrualLengthReguallOrNot * 330);
                // Numbers each period day in its own one-day slice; a null PeriodLength makes the
                // comparison false, so nothing is written.
                for (int i = 1; i <= MainActivity.PInfo.PeriodLength; i++)
                {
                    int textStartAngle = (int)(((i - 1) / MenstrualLengthReguallOrNot * 330) - 75);

                    Android.Graphics.Path textPath = new Android.Graphics.Path();
                    textPath.ArcTo(rect, textStartAngle, textSweepAngle);

                    canvas.DrawTextOnPath(i.ToString(), textPath, 0, 15, textPaint1);

                }

                Paint mensPaint = new Android.Graphics.Paint();
                mensPaint.Color = Color.Maroon;
                mensPaint.SetStyle(Android.Graphics.Paint.Style.FillAndStroke);
                mensPaint.TextSize = 40;
                mensPaint.FakeBoldText = true;
                mensPaint.TextAlign = Paint.Align.Center;
                // The title follows the animated arc path, offset -35 from it.
                canvas.DrawTextOnPath("عادت ماهیانه", path, 0, -35, mensPaint);

            }
            else if (color == Color.ParseColor("#25c9d3"))
            {

                Paint fertilePaint = new Android.Graphics.Paint();
                fertilePaint.Color = Color.ParseColor("#17757b");
                fertilePaint.SetStyle(Android.Graphics.Paint.Style.FillAndStroke);
                fertilePaint.TextSize = 40;
                fertilePaint.FakeBoldText = true;
                fertilePaint.TextAlign = Paint.Align.Center;
                Android.Graphics.Path textPath = new Android.Graphics.Path();
                // The arc is built from the end angle with a negative sweep, so the text runs in
                // the opposite direction along the ring.
                textPath.ArcTo(rect, globalstartAngle + sweepAngle, -sweepAngle);
                canvas.DrawTextOnPath("روزهای باروری", textPath, 0, 62, fertilePaint);

                //Ovulation Date indicator
                int globalovStartAngle = (int)(((MenstrualLengthReguallOrNot - 15) / MenstrualLengthReguallOrNot * 330) - 75);
                // The ovulation dot sits at the middle of the slice for day length-14, which is
                // day 14 for a 28-day cycle. It is drawn only for regular cycles.
                int ovsweepAngle = (int)((1) / MenstrualLengthReguallOrNot * 330);


                y = (Margin / 2) + (int)(Math.Sin(Math.PI * ((globalovStartAngle + ovsweepAngle / 2) / 180.0)) * Radius) + (Radius);
                x = Margin / 2 + Thickness / 2 + (int)(Math.Cos(Math.PI * ((globalovStartAngle + ovsweepAngle / 2) / 180.0)) * Radius) + (Radius);
                Android.Graphics.Path ovDot = new Android.Graphics.Path();
                ovDot.AddCircle(x, y, Thickness / 2f, Path.Direction.Ccw);
                if ((bool)MainActivity.PInfo.RegularMenstrual)
                {
                    Paint paintOvdots = new Paint();
                    paintOvdots.Color = Color.ParseColor("#2ca2b0");
                    paintOvdots.SetStyle(Paint.Style.Fill);
                    canvas.DrawPath(ovDot, paintOvdots);
                }
            }
        }
        /// <summary>
        /// Paints a near-white disc over the interior of the ring. When intToday is set, it adds a
        /// triangular pointer reaching from the ring toward the disc, aimed at the middle of
        /// today's slice.
        /// </summary>
        private void DrawToday(Canvas canvas)
        {
            if (DrawProgress < 0.98f)
                return;

            //**TODAY CIRCLE BACKGROUND**
            Android.Graphics.Path pathTodayBg = new Android.Graphics.Path();
            // The disc radius is 91.5% of Radius - Thickness.
            pathTodayBg.AddCircle(Radius + (Margin / 2) + (Thickness / 2), (Margin / 2f) + Radius, (float)((Radius - Thickness) * 0.915), Path.Direction.Ccw);

            if (intToday != 0)
            {
                // Using intToday - 0.5 targets the center of today's slice. For example, day 14 of
                // 28 gives (int)(13.5/28*330 - 75) = 84 degrees.
                int globalStartAngleToday = (int)(((intToday - 0.5) / MenstrualLengthReguallOrNot * 330) - 75);
                Android.Graphics.Path path1 = new Android.Graphics.Path();
                path1.SetFillType(Path.FillType.EvenOdd);
                // The tip lies on the today angle at radius Radius - Thickness/2, and the two base
                // corners lie 7 degrees to either side on the disc edge, so the pointer joins the
                // background shape.
                path1.MoveTo((float)(Radius + (Margin / 2) + (Thickness / 2) + (Math.Cos(Math.PI * (globalStartAngleToday / 180.0)) * (Radius - Thickness / 2))), (float)(Radius + (Margin / 2) + (Math.Sin(Math.PI * (globalStartAngleToday / 180.0)) * (Radius - Thickness / 2))));
                path1.LineTo((float)(Radius + (Margin / 2) + (Thickness / 2) + (Math.Cos(Math.PI * ((globalStartAngleToday - 7) / 180.0)) * (Radius - Thickness) * 0.915)), (float)(Radius + (Margin / 2) + (Math.Sin(Math.PI * ((globalStartAngleToday - 7) / 180.0)) * (Radius - Thickness) * 0.915)));
                path1.LineTo((float)(Radius + (Margin / 2) + (Thickness / 2) + (Math.Cos(Math.PI * ((globalStartAngleToday + 7) / 180.0)) * (Radius - Thickness) * 0.915)), (float)(Radius + (Margin / 2) + (Math.Sin(Math.PI * ((globalStartAngleToday + 7) / 180.0)) * (Radius - Thickness) * 0.915)));
                path1.LineTo((float)(Radius + (Margin / 2) + (Thickness / 2) + (Math.Cos(Math.PI * (globalStartAngleToday / 180.0)) * (Radius - Thickness / 2))), (float)(Radius + (Margin / 2) + (Math.Sin(Math.PI * (globalStartAngleToday / 180.0)) * (Radius - Thickness / 2))));
                path1.Close();
                pathTodayBg.AddPath(path1);
            }

            Paint bgCircle = new Paint();
            bgCircle.Color = Color.ParseColor("#eeffffff");
            bgCircle.SetStyle(Paint.Style.Fill);

            canvas.DrawPath(pathTodayBg, bgCircle);
            // Writes today's number in its slice unless it equals the cycle length or is below
            // PeriodLength; DrawArc already writes numbers at those positions.
            if (intToday != MenstrualLengthReguallOrNot && !(intToday < MainActivity.PInfo.PeriodLength))
            {
                Paint textPaint = new Paint();
                textPaint.Color = Color.ParseColor("#546b97");
                textPaint.SetStyle(Paint.Style.FillAndStroke);
                textPaint.TextSize = 37;
                textPaint.FakeBoldText = true;
                textPaint.TextAlign = Paint.Align.Center;


                RectF rect = new RectF(Thickness / 2 + Margin / 2, Margin / 2, Thickness / 2 + (Radius * 2) + Margin / 2, (Radius * 2) + Margin / 2);
                int todayStartAngle = (int)(((intToday - 1) / MenstrualLengthReguallOrNot * 330) - 75);
                int todaySweepAngle = (int)((1) / MenstrualLengthReguallOrNot * 330);

                Android.Graphics.Path textPath = new Android.Graphics.Path();
                textPath.ArcTo(rect, todayStartAngle, todaySweepAngle);

                canvas.DrawTextOnPath(intToday.ToString(), textPath, 0, 15, textPaint);
            }
        }


    }
}
