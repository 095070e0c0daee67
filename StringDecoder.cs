/*
 * Builds a same-length string by XOR-unmasking each character's low and high bytes with keys taken
 * from its position, then interns the result.
 */
using System;

public partial class StringDecoder
{
    public StringDecoder()
    {
    }

    public static String DecodeString(String n)
    {

        int l = n.Length;
        char[] chars = new char[l];

        int i = 0;

        while (i < chars.Length)
        {
            // --- 数据交换 -----------------

            char c = n[i];

            // ------- 低8位 ---------
            byte d1 = (byte)(c ^ (l - i));

            // ----- 高8位 -----------
            byte d2 = (byte)((c >> 8) ^ i);

            // The low byte is XORed with (length − index) and the high byte with the index, so for
            // length 3, index 0 uses 3 and 0.
            chars[i] = (char)((d2 << 8) | d1);

            i++;
        }

        return string.Intern(new string(chars));
    }


}
