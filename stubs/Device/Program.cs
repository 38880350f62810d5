// Stand-in for the phone: launches the app's MainLauncher activity headless on one main thread,
// prints its screen as text and takes touches as typed commands (see Phone), one a line, until
// the input ends or says quit. An alert is answered by the next line.
using System;
using System.Threading.Tasks;
using Nito.AsyncEx;

namespace Device
{
    static class Program
    {
        static void Main()
        {
            AsyncContext.Run(async () =>
            {
                var phone = new Phone();
                await phone.Settle();
                Console.WriteLine(phone.Screen());
                string line;
                while ((line = await Task.Run(Console.ReadLine)) != null && line.Trim() != "quit")
                {
                    Console.WriteLine("> " + line);
                    Console.WriteLine(await phone.Do(line.Trim()));
                }
                Environment.Exit(0);
            });
        }
    }
}
