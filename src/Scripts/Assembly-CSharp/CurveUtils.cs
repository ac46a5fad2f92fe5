/*
 * Maps a progress value t, normally 0 to 1, onto easing curves, and also provides hyperbolic
 * functions and their inverses built from exp and log. ApplyCurve selects the curve function
 * matching a CurveType; kNone, and any value without a case, returns t unchanged. The functions
 * keep no state and none of them clamps t, so input outside 0 to 1 simply extends each formula.
 */
using UnityEngine;
public sealed class CurveUtils {
    public enum CurveType {
        kNone,
        kCubicIn,
        kCubicOut,
        kCubicInOut,
        kSineIn,
        kSineOut,
        kSineInOut,
        kExpoIn,
        kExpoOut,
        kExpoInOut,
        kBounceIn,
        kBounceOut,
        kBounceInOut,
        kSmoothstep
    }
    public static float ApplyCurve(CurveType curveType, float t){
        switch (curveType){
            case CurveType.kCubicIn: return CubicIn(t);
            case CurveType.kCubicOut: return CubicOut(t);
            case CurveType.kCubicInOut: return CubicInOut(t);
            case CurveType.kSineIn: return SineIn(t);
            case CurveType.kSineOut: return SineOut(t);
            case CurveType.kSineInOut: return SineInOut(t);
            case CurveType.kExpoIn: return ExpoIn(t);
            case CurveType.kExpoOut: return ExpoOut(t);
            case CurveType.kExpoInOut: return ExpoInOut(t);
            case CurveType.kBounceIn: return BounceIn(t);
            case CurveType.kBounceOut: return BounceOut(t);
            case CurveType.kBounceInOut: return BounceInOut(t);
            case CurveType.kSmoothstep: return Smoothstep(t);
        }
        return t;
    }
    public static float CubicIn(float t){
        return t * t * t;
    }
    public static float CubicOut(float t){
        // Shifting by one mirrors CubicIn about the end point: t=0 gives -1+1=0, t=0.5 gives
        // -0.125+1=0.875, t=1 gives 1.
        var f = t - 1.0f;
        return f * f * f + 1.0f;
    }
    public static float CubicInOut(float t){
        if (t < 0.5f)
            return 4.0f * t * t * t;
        // The second half mirrors the first about 0.5: t=0.25 gives 4*0.015625=0.0625, and t=0.75
        // gives f=-0.5, so 0.5*-0.125+1=0.9375.
        var f = 2.0f * t - 2.0f;
        return 0.5f * f * f * f + 1.0f;
    }
    public static float SineIn(float t){
        // Shifting the phase by a quarter turn makes t=0 give sin(-pi/2)+1=0 and t=1 give
        // sin(0)+1=1.
        return Mathf.Sin((t - 1.0f) * Mathf.PI / 2) + 1.0f;
    }
    public static float SineOut(float t){
        return Mathf.Sin(t * Mathf.PI / 2);
    }
    public static float SineInOut(float t){
        return 0.5f * (1.0f - Mathf.Cos(t * Mathf.PI));
    }
    public static float ExpoIn(float t){
        // The formula gives 2^-10, about 0.001, at t=0 rather than 0, so t=0 is returned directly
        // to start exactly at zero.
        return t == 0 ? t : Mathf.Pow(2, 10 * (t - 1));
    }
    public static float ExpoOut(float t){
        // Likewise the formula stops about 0.001 short of 1 at t=1, so that end point is returned
        // as is.
        return t == 1 ? t : 1.0f - Mathf.Pow(2, -10 * t);
    }
    public static float ExpoInOut(float t){
        // Both end points are exact, and the halves meet at t=0.5: 0.5*2^0=0.5 and -0.5*2^0+1=0.5.
        if( t == 0.0f || t == 1.0f ) return t;	
        if( t < 0.5f ) return 0.5f * Mathf.Pow( 2, ( 20.0f * t ) - 10 );
        return -0.5f * Mathf.Pow(2, (-20.0f*t)+10) + 1;
    }
    public static float BounceIn(float t){
        // Bounce-in is bounce-out reversed in both time and value.
        return 1.0f - BounceOut(1.0f - t);
    }
    /// <summary>
    /// Builds bounce-out from four parabolas split at 4/11, 8/11 and 0.9, each reaching 1 where it
    /// touches the next segment.
    /// </summary>
    public static float BounceOut(float t){
        var a = 121.0f / 16;
        var b = 54.0f / 5;
        var c = 99.0f / 10;
        var d = 17.0f / 5;
        var e = 4356.0f / 361;

        // The first arc climbs from 0 and reaches exactly 1 at t=4/11, since 121/16*16/121=1; the
        // second arc also gives 1.2-3.6+3.4=1 there.
        if (t < 4.0f / 11)
            return a * t * t;
        if (t < 8.0f / 11)
            return 363.0f / 40 * t * t - c * t + d;
        if (t < 0.9f)
            return e * t * t - 35442.0f / 1805 * t + 16061.0f / 1805;
        else
            return b * t * t - 513.0f / 25 * t + 268.0f / 25;
    }

    public static float BounceInOut(float t){
        if (t < 0.5f)
            return 0.5f * BounceIn(t * 2);
        return 0.5f * BounceOut(t * 2 - 1) + 0.5f;
    }

    public static float Sinh(float t){
        return (Mathf.Exp(t) - Mathf.Exp(-t))/2;
    }

    public static float Asinh(float t){
        return Mathf.Log(t + Mathf.Sqrt(t * t + 1));
    }

    public static float Cosh(float t){
        return (Mathf.Exp(t) + Mathf.Exp(-t))/2;
    }

    public static float Acosh(float t){
        // Only defined for t of 1 or more; below that Sqrt gets a negative argument and returns
        // NaN.
        return Mathf.Log(t + Mathf.Sqrt(t * t - 1));
    }

    public static float Tanh(float t){
        var ep = Mathf.Exp(t);
        var en = Mathf.Exp(-t);
        return ((ep - en)/(ep + en));
    }

    public static float Atanh(float t){
        // Only defined for t strictly between -1 and 1; at t=1 the division by zero feeds Log an
        // infinite argument.
        return (Mathf.Log((1+t)/(1-t))/2);
    }

    /// <summary>
    /// Double overloads use the same formulas with System.Math for more precision.
    /// </summary>
    public static double Tanh(double t){
        var ep = System.Math.Exp(t);
        var en = System.Math.Exp(-t);
        return ((ep - en)/(ep + en));
    }
    
    public static double Atanh(double t){
        return (System.Math.Log((1+t)/(1-t))/2);
    }

    public static float Smoothstep(float t){
        // Equals 3t^2-2t^3, which has zero slope at both ends; t=0.5 gives 0.25*2=0.5.
        return t * t * (3 - 2 * t);
    }
}
