/*
 * Represents money as a double in base units, with the suffixes N, K, M, B and T for successive
 * powers of 1000. The arithmetic operators always return new objects. Equality compares values,
 * and == also accepts null.
 */
using System;
using System.Globalization;

// 金钱类型。Value 以基本单位保存；new Number("1.5 K") 即 1500。
public class Number
{
    public double Value;

    static readonly string[] Units = { "N", "K", "M", "B", "T" };

    public Number()
    {
    }

    public Number(string text)
    {
        var parts = text.Split(' ');
        // "2.5 M" gives unit index 2, so 2.5 × 1000² = 2,500,000; text without a space is taken as
        // plain units.
        var unit = parts.Length > 1 ? Array.IndexOf(Units, parts[1]) : 0;
        // An unknown suffix makes IndexOf return −1 and is rejected here.
        if (unit < 0) throw new FormatException("Unknown unit: " + text);
        Value = double.Parse(parts[0], CultureInfo.InvariantCulture) * Math.Pow(1000, unit);
    }

    public static Number Zero
    {
        // A new object on every read, so no caller shares a zero with another.
        get { return new Number(); }
    }

    public static Number operator +(Number a, Number b)
    {
        return new Number { Value = a.Value + b.Value };
    }

    public static Number operator -(Number a, Number b)
    {
        return new Number { Value = a.Value - b.Value };
    }

    public static Number operator *(Number a, int b)
    {
        return new Number { Value = a.Value * b };
    }

    /// <summary>
    /// These comparisons read Value directly, so a null operand throws NullReferenceException.
    /// </summary>
    public static bool operator <(Number a, Number b) { return a.Value < b.Value; }
    public static bool operator >(Number a, Number b) { return a.Value > b.Value; }
    public static bool operator <=(Number a, Number b) { return a.Value <= b.Value; }
    public static bool operator >=(Number a, Number b) { return a.Value >= b.Value; }

    public static bool operator ==(Number a, Number b)
    {
        if (ReferenceEquals(a, b)) return true;
        if (a is null || b is null) return false;
        return a.Value == b.Value;
    }

    public static bool operator !=(Number a, Number b)
    {
        return !(a == b);
    }

    public override bool Equals(object obj)
    {
        return obj is Number n && n.Value == Value;
    }

    public override int GetHashCode()
    {
        return Value.GetHashCode();
    }

    // 1000 以下显示整数 ("50")，以上保留两位小数并截断 ("1.50K")
    public override string ToString()
    {
        // Below 1000 the value is floored: 999.9 shows as "999".
        if (Value < 1000) return Math.Floor(Value).ToString("0", CultureInfo.InvariantCulture);
        var unit = 1;
        while (unit < Units.Length - 1 && Value >= Math.Pow(1000, unit + 1)) unit++;
        // Truncates rather than rounds: 1,234,567 × 100 / 1,000,000 = 123.45…, floored to 123,
        // giving "1.23M".
        var shown = Math.Floor(Value * 100 / Math.Pow(1000, unit)) / 100;
        return shown.ToString("0.00", CultureInfo.InvariantCulture) + Units[unit];
    }
}
