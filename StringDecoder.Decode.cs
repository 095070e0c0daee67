public partial class StringDecoder
{
    public static string Decode(string text)
    {
        int length = text.Length;
        char[] array = new char[length];
       
        for (int i = 0; i < length; i++)
        {
            char cs = text[i];
            // The low byte is XORed with length minus i; at i = 0 of length 3 that is 3.
            byte key = (byte)(cs ^ (length - i));
            // The high byte is XORed with the index i.
            byte res = (byte)(((cs >> 8) ^ i) & 255);
            array[i] = (char)((res << 8) | key);
        }
        // Interning returns one shared instance for equal results.
        return string.Intern(new string(array));
    }
}
