using System;

/// <summary>Starts the pets and reads one command a line until the end of input.</summary>
public static class Program
{
    public static void Main()
    {
        var host = new DesktopPetHost();
        host.Start();
        host.Run(Console.In, Console.Out);
    }
}
