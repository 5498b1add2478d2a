// Starts the console phone with PhotoTouch; each line of standard input is a person's action.
using System;
using RalteNia.PhotoTouch;

namespace PhoneStandIn
{
    public static class Program
    {
        public static void Main()
        {
            ConsolePhone phone = new ConsolePhone(() => new App(), Console.Out);
            phone.Start();
            string line;
            while ((line = Console.ReadLine()) != null)
            {
                try
                {
                    if (!phone.Do(line))
                    {
                        return;
                    }
                }
                catch (Exception e)
                {
                    Console.WriteLine("error: " + e.Message);
                }
            }

            phone.Close();
        }
    }
}
