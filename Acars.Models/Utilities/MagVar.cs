/*
 * Computes magnetic declination from the World Magnetic Model spherical-harmonic expansion.
 * SGMagVar moves the epoch coefficients to the requested date using their yearly rates. It then
 * turns the geodetic position into a geocentric colatitude and radius, builds the associated
 * Legendre functions up to nmax, and sums the geocentric field components. Finally it rotates them
 * to north, east and down and returns the angle of the horizontal field from true north. Every
 * array is rebuilt on each call, so the instance keeps no state between calls.
 */
namespace BRILEVIO.Utilities;

/// <summary>
/// Magnetic variation from the World Magnetic Model (WMM2025, NOAA/NCEI and BGS, epoch 2025.0, valid to 2030.0).
/// </summary>
public class MagVar
{
    /// <summary>
    /// The arrays are sized to this degree, and nmax is clamped to 1..12, so asking for more than
    /// 12 uses 12.
    /// </summary>
    private const int MaxDegree = 12;
    private const double ModelEpoch = 2025.0;

    // WGS84 ellipsoid and the reference radius of the model, in km.
    private const double A = 6378.137;
    private const double B = 6356.7523142;
    private const double R0 = 6371.2;

    /// <summary>
    /// The WMM2025 coefficients: n, m, g (nT), h (nT), g per year, h per year.
    /// </summary>
    private static readonly double[] Coefficients =
    [
        1, 0, -29351.8, 0, 12, 0,
        1, 1, -1410.8, 4545.4, 9.7, -21.5,
        2, 0, -2556.6, 0, -11.6, 0,
        2, 1, 2951.1, -3133.6, -5.2, -27.7,
        2, 2, 1649.3, -815.1, -8, -12.1,
        3, 0, 1361, 0, -1.3, 0,
        3, 1, -2404.1, -56.6, -4.2, 4,
        3, 2, 1243.8, 237.5, 0.4, -0.3,
        3, 3, 453.6, -549.5, -15.6, -4.1,
        4, 0, 895, 0, -1.6, 0,
        4, 1, 799.5, 278.6, -2.4, -1.1,
        4, 2, 55.7, -133.9, -6, 4.1,
        4, 3, -281.1, 212, 5.6, 1.6,
        4, 4, 12.1, -375.6, -7, -4.4,
        5, 0, -233.2, 0, 0.6, 0,
        5, 1, 368.9, 45.4, 1.4, -0.5,
        5, 2, 187.2, 220.2, 0, 2.2,
        5, 3, -138.7, -122.9, 0.6, 0.4,
        5, 4, -142, 43, 2.2, 1.7,
        5, 5, 20.9, 106.1, 0.9, 1.9,
        6, 0, 64.4, 0, -0.2, 0,
        6, 1, 63.8, -18.4, -0.4, 0.3,
        6, 2, 76.9, 16.8, 0.9, -1.6,
        6, 3, -115.7, 48.8, 1.2, -0.4,
        6, 4, -40.9, -59.8, -0.9, 0.9,
        6, 5, 14.9, 10.9, 0.3, 0.7,
        6, 6, -60.7, 72.7, 0.9, 0.9,
        7, 0, 79.5, 0, 0, 0,
        7, 1, -77, -48.9, -0.1, 0.6,
        7, 2, -8.8, -14.4, -0.1, 0.5,
        7, 3, 59.3, -1, 0.5, -0.8,
        7, 4, 15.8, 23.4, -0.1, 0,
        7, 5, 2.5, -7.4, -0.8, -1,
        7, 6, -11.1, -25.1, -0.8, 0.6,
        7, 7, 14.2, -2.3, 0.8, -0.2,
        8, 0, 23.2, 0, -0.1, 0,
        8, 1, 10.8, 7.1, 0.2, -0.2,
        8, 2, -17.5, -12.6, 0, 0.5,
        8, 3, 2, 11.4, 0.5, -0.4,
        8, 4, -21.7, -9.7, -0.1, 0.4,
        8, 5, 16.9, 12.7, 0.3, -0.5,
        8, 6, 15, 0.7, 0.2, -0.6,
        8, 7, -16.8, -5.2, 0, 0.3,
        8, 8, 0.9, 3.9, 0.2, 0.2,
        9, 0, 4.6, 0, 0, 0,
        9, 1, 7.8, -24.8, -0.1, -0.3,
        9, 2, 3, 12.2, 0.1, 0.3,
        9, 3, -0.2, 8.3, 0.3, -0.3,
        9, 4, -2.5, -3.3, -0.3, 0.3,
        9, 5, -13.1, -5.2, 0, 0.2,
        9, 6, 2.4, 7.2, 0.3, -0.1,
        9, 7, 8.6, -0.6, -0.1, -0.2,
        9, 8, -8.7, 0.8, 0.1, 0.4,
        9, 9, -12.9, 10, -0.1, 0.1,
        10, 0, -1.3, 0, 0.1, 0,
        10, 1, -6.4, 3.3, 0, 0,
        10, 2, 0.2, 0, 0.1, 0,
        10, 3, 2, 2.4, 0.1, -0.2,
        10, 4, -1, 5.3, 0, 0.1,
        10, 5, -0.6, -9.1, -0.3, -0.1,
        10, 6, -0.9, 0.4, 0, 0.1,
        10, 7, 1.5, -4.2, -0.1, 0,
        10, 8, 0.9, -3.8, -0.1, -0.1,
        10, 9, -2.7, 0.9, 0, 0.2,
        10, 10, -3.9, -9.1, 0, 0,
        11, 0, 2.9, 0, 0, 0,
        11, 1, -1.5, 0, 0, 0,
        11, 2, -2.5, 2.9, 0, 0.1,
        11, 3, 2.4, -0.6, 0, 0,
        11, 4, -0.6, 0.2, 0, 0.1,
        11, 5, -0.1, 0.5, -0.1, 0,
        11, 6, -0.6, -0.3, 0, 0,
        11, 7, -0.1, -1.2, 0, 0.1,
        11, 8, 1.1, -1.7, -0.1, 0,
        11, 9, -1, -2.9, -0.1, 0,
        11, 10, -0.2, -1.8, -0.1, 0,
        11, 11, 2.6, -2.3, -0.1, 0,
        12, 0, -2, 0, 0, 0,
        12, 1, -0.2, -1.3, 0, 0,
        12, 2, 0.3, 0.7, 0, 0,
        12, 3, 1.2, 1, 0, -0.1,
        12, 4, -1.3, -1.4, 0, 0.1,
        12, 5, 0.6, 0, 0, 0,
        12, 6, 0.6, 0.6, 0.1, 0,
        12, 7, 0.5, -0.1, 0, 0,
        12, 8, -0.1, 0.8, 0, 0,
        12, 9, -0.4, 0.1, 0, 0,
        12, 10, -0.2, -1, -0.1, 0,
        12, 11, -1.3, 0.1, 0, 0,
        12, 12, -0.7, 0.2, -0.1, -0.1,
    ];

    /// <summary>
    /// The magnetic variation (declination) in degrees, east positive.
    /// </summary>
    /// <param name="latDeg">geodetic latitude, north positive</param>
    /// <param name="lonDeg">longitude, east positive</param>
    /// <param name="altitudeKm">height above the ellipsoid in km</param>
    /// <param name="yyDDD">the date as two-digit year (20yy) and three-digit day of the year, e.g. 25123</param>
    /// <param name="nmax">the highest degree of the expansion to use (at most 12)</param>
    /// <param name="field">receives B_r, B_theta, B_phi (geocentric) and X north, Y east, Z down (geodetic), in nT</param>
    public double SGMagVar(double latDeg, double lonDeg, double altitudeKm, long yyDDD, int nmax, double[] field)
    {
        // Decodes yyDDD. For 25123 the year is 2025 and the day is 123; 2025 has 365 days, so
        // decimalYear ≈ 2025 + 122/365 ≈ 2025.334 and dt ≈ 0.334 years.
        var year = 2000 + (int)(yyDDD / 1000);
        var day = (int)(yyDDD % 1000);
        var decimalYear = year + (day - 1) / (DateTime.IsLeapYear(year) ? 366.0 : 365.0);
        var dt = decimalYear - ModelEpoch;
        nmax = Math.Clamp(nmax, 1, MaxDegree);

        var g = new double[MaxDegree + 1, MaxDegree + 1];
        var h = new double[MaxDegree + 1, MaxDegree + 1];
        // Each six-value row is applied as base plus rate times dt, extrapolating linearly from
        // the epoch. Rows with m = 0 carry zero h terms, so their h stays 0.
        for (var i = 0; i < Coefficients.Length; i += 6)
        {
            var n = (int)Coefficients[i];
            var m = (int)Coefficients[i + 1];
            g[n, m] = Coefficients[i + 2] + dt * Coefficients[i + 4];
            h[n, m] = Coefficients[i + 3] + dt * Coefficients[i + 5];
        }

        // Geodetic to geocentric: colatitude theta and radius r.
        var lat = latDeg * Math.PI / 180;
        var lon = lonDeg * Math.PI / 180;
        var sinLat = Math.Sin(lat);
        var cosLat = Math.Cos(lat);
        var sr = Math.Sqrt(A * A * cosLat * cosLat + B * B * sinLat * sinLat);
        // At the equator sinLat is 0, sr is A, theta is exactly 90° and r becomes A plus the
        // altitude, e.g. 6378.137 km at altitude 0.
        var theta = Math.Atan2(cosLat * (altitudeKm * sr + A * A), sinLat * (altitudeKm * sr + B * B));
        var r = Math.Sqrt(altitudeKm * altitudeKm + 2 * altitudeKm * sr
                          + (Math.Pow(A, 4) - (Math.Pow(A, 4) - Math.Pow(B, 4)) * sinLat * sinLat)
                          / (A * A - (A * A - B * B) * sinLat * sinLat));
        var c = Math.Cos(theta);
        var s = Math.Sin(theta);

        // Schmidt semi-normalised associated Legendre functions and their derivatives in theta.
        var p = new double[MaxDegree + 1, MaxDegree + 1];
        var dp = new double[MaxDegree + 1, MaxDegree + 1];
        // These are the degree 0 and 1 seeds; both loops below derive every higher term from them.
        p[0, 0] = 1;
        p[1, 0] = c;
        p[1, 1] = s;
        dp[1, 0] = -s;
        dp[1, 1] = c;
        for (var n = 2; n <= nmax; n++)
        {
            // Diagonal terms come from the previous diagonal times sin theta, scaled by
            // sqrt((2n-1)/(2n)); dp follows from the product rule.
            var k = Math.Sqrt((2.0 * n - 1) / (2.0 * n));
            p[n, n] = p[n - 1, n - 1] * s * k;
            dp[n, n] = (dp[n - 1, n - 1] * s + p[n - 1, n - 1] * c) * k;
        }

        for (var m = 0; m <= nmax; m++)
        {
            // n starts above the diagonal and past the seeded degree 1. When n = m+1, k1 = sqrt(m²
            // - m²) = 0, so the never-written p[n-2,m] entry contributes nothing.
            for (var n = Math.Max(m + 1, 2); n <= nmax; n++)
            {
                var k1 = Math.Sqrt((n - 1) * (n - 1) - m * m);
                var k2 = 1 / Math.Sqrt(n * n - m * m);
                p[n, m] = (p[n - 1, m] * c * (2 * n - 1) - p[n - 2, m] * k1) * k2;
                dp[n, m] = ((dp[n - 1, m] * c - p[n - 1, m] * s) * (2 * n - 1) - dp[n - 2, m] * k1) * k2;
            }
        }

        double bR = 0, bTheta = 0, bPhi = 0;
        var ratio = R0 / r;
        // power starts at (R0/r)² and gains one factor per degree, so degree n uses (R0/r)^(n+2).
        var power = ratio * ratio;
        for (var n = 1; n <= nmax; n++)
        {
            power *= ratio;
            for (var m = 0; m <= n; m++)
            {
                var cosM = Math.Cos(m * lon);
                var sinM = Math.Sin(m * lon);
                var t = g[n, m] * cosM + h[n, m] * sinM;
                bR += (n + 1) * t * p[n, m] * power;
                bTheta -= t * dp[n, m] * power;
                // At the poles s is 0, and every p[n,m] with m ≥ 1 is also 0 because it carries a
                // factor of sin theta. The 1e-8 divisor keeps those terms at 0 instead of
                // producing 0/0, which is NaN.
                bPhi += m * (g[n, m] * sinM - h[n, m] * cosM) * p[n, m] * power / (s == 0 ? 1e-8 : s);
            }
        }

        // Rotate to the geodetic north, east, down frame.
        var psi = theta - (Math.PI / 2 - lat);
        // psi is the angle between the geocentric and geodetic verticals. Rotating by it turns
        // -B_theta (which points south) into north X, and -B_r into down Z.
        var x = -bTheta * Math.Cos(psi) - bR * Math.Sin(psi);
        var y = bPhi;
        var z = bTheta * Math.Sin(psi) - bR * Math.Cos(psi);

        // Components are written only when the array has room for all six; a shorter array is left
        // untouched and only the declination is returned.
        if (field.Length >= 6)
        {
            field[0] = bR;
            field[1] = bTheta;
            field[2] = bPhi;
            field[3] = x;
            field[4] = y;
            field[5] = z;
        }

        // The result is atan2(east, north) in degrees, from -180 to 180, east positive; a zero
        // horizontal field returns 0.
        return x == 0 && y == 0 ? 0 : Math.Atan2(y, x) * 180 / Math.PI;
    }
}
