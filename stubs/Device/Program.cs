// The stand-in phone's text screen: starts the app, prints the shown page after every command
// and every page change, and reads commands from standard input (typed, or fed by a pipe).
using System;
using System.IO;
using System.Threading;
using sydeNo.Device;

var dataDir = Environment.GetEnvironmentVariable("PHONE_DATA") ?? Path.Combine(Path.GetTempPath(), "sydeno-phone");
var inbox = Environment.GetEnvironmentVariable("SMS_INBOX") ?? Path.Combine(dataDir, "sms-inbox.txt");
using var phone = Phone.Start(dataDir, inbox);

var gate = new object();
object lastState = null;
string Settled()
{
    // waits until the screen has stopped changing for half a second (at most ten seconds)
    string screen = phone.Screen(), before = null;
    var deadline = DateTime.UtcNow.AddSeconds(10);
    for (var still = 0; still < 5 && DateTime.UtcNow < deadline; still = screen == before ? still + 1 : 0)
    {
        Thread.Sleep(100);
        before = screen;
        screen = phone.Screen();
    }
    return screen;
}
void Print(bool onChange)
{
    var state = phone.ShownState();
    if (onChange && Equals(state, lastState))
        return;
    lastState = state;
    Console.WriteLine(Settled());
}
new Thread(() =>
{
    for (; ; Thread.Sleep(200))
        if (Monitor.TryEnter(gate))
            try { Print(true); } finally { Monitor.Exit(gate); }
}) { IsBackground = true }.Start();

lock (gate)
    Print(false);
string line;
while ((line = Console.ReadLine()) != null && line.Trim() != "quit")
{
    lock (gate)
    {
        Console.WriteLine("> " + line);
        var answer = phone.Command(line);
        if (answer != null)
            Console.WriteLine(answer);
        Print(false);
    }
}
