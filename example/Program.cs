// The host, not part of the game: boots the game on the engine stand-in and plays it from typed commands.
using System;

public static class Program
{
    public static void Main()
    {
        Host.Boot();
        Console.WriteLine("commands: wait SECONDS | click NAME | drag DX DY | status | objects");
        string line;
        while ((line = Console.ReadLine()) != null)
        {
            Console.WriteLine("> " + line);
            Console.WriteLine(Host.Command(line));
        }
    }
}
