/*
 * Static helpers for random numbers, overlap tests, hex colour conversion, time in seconds and MD5
 * hex digests, all sharing one System.Random.
 */
using UnityEngine;
using System;
using System.Security.Cryptography;
using System.Text;

public class MathLibrary
{
    /// <summary>
    /// Shared generator, seeded once by the parameterless constructor when the type initializes.
    /// </summary>
    public static System.Random randGen = new System.Random();

    public static bool IsCollidingRadius(float x1, float y1, float r1, float x2, float y2, float r2)
    {
        // Tests a square overlap, |x1-x2| < r1+r2 and |y1-y2| < r1+r2, rather than distance:
        // (0,0,1) and (1.5,1.5,1) count as colliding though their centres are 2.12 apart.
        return (x1 + r1 + r2 > x2 && x1 < x2 + r1 + r2 && y1 + r1 + r2 > y2 && y1 < y2 + r1 + r2);
    }

    /*
     * Randomize between ranges
     * returns value greater than or equal to min and less than or equal to max
     */
    public static int Randomize(int min, int max)
    {
        if(min > max)
        {
            int tempMin = min;
            min = max;
            max = tempMin;
        }

        // Inclusive on both ends: for 3 and 5, Next() % 3 yields 0 to 2, giving 3 to 5.
        return min + MathLibrary.randGen.Next() % (Math.Abs(min - max) + 1);
    }

    public static float Randomize(float min, float max)
    {
        if (min > max)
        {
            float tempMin = min;
            min = max;
            max = tempMin;
        }

        // NextDouble is below 1, so the result runs from min up to but not including max.
        return min + (float) MathLibrary.randGen.NextDouble() * (max - min);
    }

    ////////////////////////////////////
    //
    // Colors
    //
    ////////////////////////////////////
    public static string ColorToHex(Color32 color)
    {
        // Alpha is dropped: (255, 128, 0, any alpha) gives "FF8000".
        return color.r.ToString("X2") + color.g.ToString("X2") + color.b.ToString("X2");
    }

    public static Color HexToColor(string hex)
    {
        hex = hex.Replace("0x", "");
        hex = hex.Replace("#", "");
        // Needs at least six hex digits after stripping; "#FF800080" reads alpha 128, while six
        // digits give alpha 255.
        byte a = byte.Parse(hex.Substring(0, 2), System.Globalization.NumberStyles.HexNumber);
        byte b = byte.Parse(hex.Substring(2, 2), System.Globalization.NumberStyles.HexNumber);
        byte c = byte.Parse(hex.Substring(4, 2), System.Globalization.NumberStyles.HexNumber);
        byte d = 255;
        if (hex.Length == 8)
        {
            d = byte.Parse(hex.Substring(6, 2), System.Globalization.NumberStyles.HexNumber);
        }

        return new Color32(a, b, c, d);
    }

    /*
     * Returns seconds elapsed since DateTime.MinValue
     */
    public static double GetNowInSeconds()
    {
        // Uses local time; ConvertSecondsToDateTime turns the value back into a DateTime.
        return DateTime.Now.Subtract(DateTime.MinValue).TotalSeconds;
    }

    public static DateTime ConvertSecondsToDateTime(double seconds)
    {
        // DateTime.MinValue, aka 1/1/0001 @ 12:00 AM
        DateTime start = DateTime.MinValue;
        return start.AddSeconds(seconds);
    }

    public static string GetMd5Hash(string input)
    {
        // Empty input returns empty rather than the digest of zero bytes.
        if(input == string.Empty)
        {
            return string.Empty;
        }

        MD5CryptoServiceProvider md5Hasher = new MD5CryptoServiceProvider();
        byte[] data = md5Hasher.ComputeHash(Encoding.Default.GetBytes(input));

        StringBuilder sBuilder = new StringBuilder();

        for (int i = 0; i < data.Length; i++)
        {
            // Each byte becomes two lowercase hex digits, giving 32 characters.
            sBuilder.Append(data[i].ToString("x2"));
        }

        return sBuilder.ToString();
    }
}
