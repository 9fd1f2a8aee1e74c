/*
 * Replaces BounceInterpolator's curve with a damped cosine, 1 - e^(-t/amplitude)·cos(frequency·t).
 * It starts at 0 and swings around 1 with shrinking amplitude.
 */
using Android.Views.Animations;

namespace DraroVo.classes
{
    class MyBounceInterpolator : BounceInterpolator
    {
        private double mAmplitude = 1;
        private double mFrequency = 10;

        public MyBounceInterpolator(double amplitude, double frequency)
        {
            mAmplitude = amplitude;
            mFrequency = frequency;
        }

        public override float GetInterpolation(float time)
        {
            return (float)(-1 * System.Math.Pow(System.Math.E, -time / mAmplitude) * System.Math.Cos(mFrequency * time) + 1);
        }
    }
}
