namespace Cynovia
{
    /// <summary>
    /// Hidden-string accessor: returns its argument unchanged.
    /// </summary>
    public static class Program
    {
        public static string StringaS(string s)
        {
            return s;
        }
    }
}
