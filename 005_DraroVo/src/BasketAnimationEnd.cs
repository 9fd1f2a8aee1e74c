/*
 * Receives the record view library's basket-animation-end callback and only writes a debug log
 * entry.
 */
using System;

using Com.Devlomi.RecordViewLib;
using Android.Util;

namespace DraroVo
{
    public class BasketAnimationEnd : Java.Lang.Object, IOnBasketAnimationEnd
    {
        public void OnAnimationEnd()
        {
            Log.Debug("RecordView", "Basket Animation Finished");
        }
    }
}
