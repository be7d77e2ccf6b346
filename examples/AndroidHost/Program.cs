using System;
using AndroidStandIn;
using GasDetectionTraining.Droid;

// Does Android's part for one phone: starts MainActivity through the phone stand-in, prints the
// screen, and hands each typed touch from standard input to it. `quit` or the end of the input
// leaves the app: the activity is paused and stopped.
var phone = new Phone();
phone.Start(new MainActivity());
Console.WriteLine(phone.Screen.Render());
string line;
while ((line = Console.ReadLine()) != null && line.Trim() != "quit")
{
    try
    {
        Console.WriteLine(phone.Screen.Touch(line));
    }
    catch (Exception exception)
    {
        Console.WriteLine($"[phone] {exception.GetType().Name}: {exception.Message}");
    }
}
phone.Stop();
