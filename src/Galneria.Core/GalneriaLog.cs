/*
 * Appends a timestamped message, followed by a blank line, to a log file in the user's personal
 * folder, opening and closing the file on every call.
 */
using System;
using System.IO;

namespace Galneria.Core
{
    public static class GalneriaLog
    {
        private const string LogFileName = "Galneria.log";

        public static void WriteLine( string message )
        {
            string logFilePath = Path.Combine( Environment.GetFolderPath( Environment.SpecialFolder.Personal ), LogFileName );

            StreamWriter writer = new StreamWriter( logFilePath, true );

            try
            {
                writer.WriteLine( DateTime.Now );
                writer.WriteLine( message );
                writer.WriteLine( string.Empty );
                writer.Flush();
            }
            finally
            {
                // The writer opens in append mode so earlier entries are kept, and the finally
                // block closes it even when a write throws.
                writer.Close();
            }
        }
    }
}
