// The start: runs the tour from actions typed one a line on standard input (see README.md). The
// first argument, or a first line "headset <name>", chooses the headset.
using System;

namespace Tour
{
    public static class Program
    {
        public static int Main(string[] args)
        {
            var session = new Session();
            if (args.Length > 0)
            {
                Console.WriteLine(session.Do("headset " + args[0]));
            }
            string line;
            while ((line = Console.ReadLine()) != null)
            {
                string status = session.Do(line);
                if (status == null)
                {
                    break;
                }
                Console.WriteLine(status);
            }
            return 0;
        }
    }
}
