/*
 * Makes every ViewPager page scroll take 1000 ms. The constructor uses Java reflection to replace
 * ViewPager's private mScroller field with a MyScroller, whose StartScroll ignores the duration it
 * is given. If the reflection throws, the exception is swallowed and the default scroller stays.
 */
using System;

using Android.Content;

using AndroidX.ViewPager.Widget;

using Android.Util;
using Android.Widget;
using AndroidX.AppCompat.App;

namespace DraroVo.classes
{
    class MyViewPager : ViewPager
    {

        public MyViewPager(Context context, IAttributeSet attrs) : base(context, attrs)
        {
            setMyScroller();
        }

        private void setMyScroller()
        {
            try
            {
                Java.Lang.Reflect.Field scroller =
                Java.Lang.Class.FromType(typeof(ViewPager)).GetDeclaredField("mScroller");
                scroller.Accessible = true;

                scroller.Set(this, new MyScroller(Context));
            }
            catch (Exception)
            {
            }
        }

        public class MyScroller : Scroller
        {
            public MyScroller(Context context) : base(context) { }

            public override void StartScroll(int startX, int startY, int dx, int dy, int duration)
            {
                base.StartScroll(startX, startY, dx, dy, 1000);
            }
        }
    }
}
