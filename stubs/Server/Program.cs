// Stand-in for the backend: `dotnet run --project stubs/Server -- PORT` serves the directory and the
// web API on 127.0.0.1; a line `notify EMAIL TEXT...` queues a question from the gate for that user.
using System;
using System.IO;
using System.Threading;

public static class Program
{
    public static void Main(string[] args)
    {
        int port = args.Length > 0 ? int.Parse(args[0]) : 5080;
        Servidor servidor = new Servidor(port, Path.Combine(AppContext.BaseDirectory, "users.json"));
        servidor.Start();
        Console.WriteLine("Server stand-in ready on " + servidor.BaseUrl);
        string line;
        while ((line = Console.ReadLine()) != null)
        {
            string[] parts = line.Trim().Split(' ', 3);
            if (parts[0] == "notify" && parts.Length == 3)
            {
                Console.WriteLine("Queued question " + servidor.Notify(parts[1], parts[2]) + " for " + parts[1]);
            }
            else if (parts[0] != "")
            {
                Console.WriteLine("Commands: notify EMAIL TEXT...");
            }
        }
        Thread.Sleep(Timeout.Infinite);
    }
}
