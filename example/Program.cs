// Starts the game as Unity would: `dotnet run --project example [-- SCENE]`, then one command a line on standard input.
using System;

Host.Start(args.Length > 0 ? args[0] : "MainScene");
string line;
while ((line = Console.ReadLine()) != null)
{
    Console.Write(Host.Do(line));
}
