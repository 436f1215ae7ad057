/*
 * Parses the command-line settings and runs the host's commit, replay, read and print steps in
 * that order.
 */
using System;
using System.IO;

namespace LteAcpExample
{
    /// <summary>
    /// Applies each Name=Value argument in order, commits, replays the sample readings, reads and prints.
    /// </summary>
    public static class Program
    {
        public static void Main(string[] args)
        {
            Host host = new Host();
            foreach (string argument in args)
            {
                // The limit of 2 keeps any later '=' inside the value. An argument without '='
                // applies an empty value.
                string[] pair = argument.Split('=', 2);
                try
                {
                    host.Apply(pair[0], pair.Length > 1 ? pair[1] : string.Empty);
                }
                catch (Exception exception) when (exception is ArgumentException || exception is InvalidOperationException)
                {
                    // A refused argument is reported and skipped, and the run continues.
                    Console.WriteLine($"Rejected {argument}: {exception.Message}");
                }
            }
            host.Commit();
            // The readings replace any session value with the same selector and id that the commit
            // wrote.
            host.Session.Replay(File.ReadLines(Path.Combine(AppContext.BaseDirectory, "readings.txt")));
            host.Read();
            host.Print(Console.Out);
        }
    }
}
