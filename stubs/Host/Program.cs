// The start: `dotnet run --project stubs/Host [-- --data DIR] [--offline]`, then commands on stdin.
using System;
using System.IO;
using MotonQasida.Host;

string data = Environment.GetEnvironmentVariable("MOTON_DATA")
    ?? Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "MotonQasida");
for (int i = 0; i < args.Length; i++)
{
    if (args[i] == "--data" && i + 1 < args.Length) data = args[++i];
    else if (args[i] == "--offline") Environment.SetEnvironmentVariable("MOTON_OFFLINE", "1");
}
Console.OutputEncoding = System.Text.Encoding.UTF8;
var output = Console.Out;
Console.SetOut(TextWriter.Null); // the app's own Console lines are a phone's log, not its screen
// Offline, no server stand-in runs, so the app's addresses lead to no server.
var app = AppHost.Start(data, Environment.GetEnvironmentVariable("MOTON_OFFLINE") == "1" ? null
    : Environment.GetEnvironmentVariable("MOTON_SERVER_CONTENT") ?? MotonQasida.Server.QasidaServer.DefaultContentFolder);
output.Write(app.Screen);
string line;
while ((line = Console.ReadLine()) != null && line.Trim() != "quit")
{
    if (Console.IsInputRedirected) output.WriteLine("> " + line);
    output.Write(app.Run(line));
}
