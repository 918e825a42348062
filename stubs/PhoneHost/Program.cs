// The phone stand-in's console: starts the app on a Phone and passes it the lines typed.
using System;
using PhoneHost;

if (Array.IndexOf(args, "--help") >= 0 || Array.IndexOf(args, "-h") >= 0)
{
    Console.WriteLine("PhoneHost [--api URL]: runs the Books Market app on a text phone (server default http://127.0.0.1:9092).");
    Console.WriteLine(Phone.Help);
    return;
}
int api = Array.IndexOf(args, "--api");
Phone.UseServer(api >= 0 && api + 1 < args.Length ? args[api + 1] : "http://127.0.0.1:9092");
using (var phone = new Phone())
{
    Console.Write(phone.Start(() => new BookStore.App()));
    while (!phone.Closed)
    {
        if (!Console.IsInputRedirected) Console.Write("> ");
        var line = Console.ReadLine();
        if (line == null) break;
        if (Console.IsInputRedirected) Console.WriteLine("> " + line);
        Console.Write(phone.Do(line));
    }
}
