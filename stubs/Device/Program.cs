// Stand-in for the phone: launches the app, then takes one command a line on standard input
// (tap TEXT, type PLACEHOLDER TEXT, back, photo PATH, push JSON, quit); the end of input quits.
using System;

namespace PhoneStandIn
{
    static class Program
    {
        static void Main()
        {
            var phone = new Phone(Console.Out);
            phone.Launch();
            string line;
            while ((line = Console.ReadLine()) != null)
            {
                line = line.Trim();
                if (line.Length == 0)
                {
                    continue;
                }
                if (line == "quit")
                {
                    break;
                }
                phone.Send(line);
            }
        }
    }
}
