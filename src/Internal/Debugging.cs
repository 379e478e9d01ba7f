using System;

namespace NationalInstruments.VeriStand.Internal
{
    /// <summary>
    /// Reports the library's diagnostic messages.
    /// </summary>
    public static class Debugging
    {
        /// <summary>
        /// Writes a message to the console
        /// </summary>
        /// <param name="message">The message to write</param>
        public static void Print2Screen(string message)
        {
            Console.WriteLine(message);
        }
    }
}
