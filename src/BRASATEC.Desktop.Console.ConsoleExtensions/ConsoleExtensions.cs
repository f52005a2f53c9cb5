namespace BRASATEC.Desktop.Console.ConsoleExtensions
{
    /// <summary>
    /// Cursor-addressed writes on the console window, for status lines that overwrite themselves.
    /// </summary>
    public static class ConsoleExtensions
    {
        public static void GetCursorPosition(ref int x, ref int y)
        {
            x = System.Console.CursorLeft;
            y = System.Console.CursorTop;
        }

        /// <summary>
        /// Writes the text at the column and row given and leaves the cursor after it.
        /// </summary>
        public static void Write(int x, int y, string text)
        {
            System.Console.SetCursorPosition(x, y);
            System.Console.Write(text);
        }
    }
}
