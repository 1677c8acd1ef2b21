// Stands in for the phone: starts the app headless and drives it with commands read from stdin,
// printing the visible screen as text after each (see README.md beside this file).
using System.Globalization;
using Microsoft.Maui.Devices.Sensors;
using Caldelor.Host;

// Flags fill PhoneOptions before the phone is installed and started, since Install reads them;
// each stdin line then runs one verb, screen work on the UI thread, and a thrown exception prints
// its message instead of ending the loop, where a phone crash would close the app.
var options = new PhoneOptions();
for (var i = 0; i < args.Length; i++)
{
    switch (args[i])
    {
        case "--data": options.DataFolder = args[++i]; break;
        case "--mic": options.MicWav = Path.GetFullPath(args[++i]); break;
        case "--remote-config": options.RemoteConfigJson = Path.GetFullPath(args[++i]); break;
        case "--deny-permissions": options.DenyPermissions = true; break;
        case "--extras": options.LaunchExtras = args[++i].Split(',').Select(p => p.Split('=', 2)).ToDictionary(p => p[0], p => p.ElementAtOrDefault(1) ?? ""); break;
        case "--location":
            var latLon = args[++i].Split(',').Select(v => double.Parse(v, CultureInfo.InvariantCulture)).ToArray();
            options.Location = new Location(latLon[0], latLon[1]);
            break;
        default:
            Console.Error.WriteLine("usage: Host [--data <folder>] [--mic <wav>] [--location lat,lon] [--remote-config <json>] [--deny-permissions] [--extras key=value,...]");
            return 2;
    }
}

var phone = Phone.Install(options);
await phone.Start();
await Show();
while (Console.ReadLine()?.Trim() is { } line)
{
    if (line.Length == 0 || line.StartsWith('#')) continue;
    var verb = line.Split(' ')[0];
    var rest = line[verb.Length..].Trim();
    Console.WriteLine($"> {line}");
    try
    {
        var window = phone.Window!;
        switch (verb)
        {
            case "tap": Console.WriteLine(await phone.Ui.Invoke(() => Screen.Tap(window, rest))); break;
            case "check": Console.WriteLine(await phone.Ui.Invoke(() => Screen.Check(window, rest))); break;
            case "type":
                var parts = rest.Split('=', 2);
                if (parts.Length < 2) throw new FormatException("type <entry> = <value>");
                Console.WriteLine(await phone.Ui.Invoke(() => Screen.Type(window, parts[0].Trim(), parts[1].Trim())));
                break;
            case "wait": await Task.Delay(TimeSpan.FromSeconds(double.Parse(rest, CultureInfo.InvariantCulture))); break;
            case "back":
                if (!await phone.Back()) Console.WriteLine("(back not handled: the phone would leave the app)");
                break;
            case "pause": await phone.Pause(); break;
            case "resume": await phone.Resume(); break;
            case "push":
                var message = rest.Split('|', 2);
                await phone.Push(message[0].Trim(), message.ElementAtOrDefault(1)?.Trim() ?? "");
                break;
            case "online" or "offline": await phone.Connectivity.SetOnline(verb == "online"); break;
            case "snapshot":
                foreach (var file in await phone.Snapshot(rest.Length > 0 ? rest : ".")) Console.WriteLine($"saved {file}");
                break;
            case "quit": return 0;
            default: Console.WriteLine($"! unknown command '{verb}' (tap, type, check, wait, back, pause, resume, push, online, offline, snapshot, quit)"); break;
        }
    }
    catch (Exception e) { Console.WriteLine($"! {e.Message}"); }
    await Show();
}
return 0;

async Task Show()
{
    // What a command set going (navigation, bindings) gets a moment to land before the screen is read.
    await Task.Delay(200);
    Console.WriteLine(await phone.Ui.Invoke(() => Screen.Render(phone.Window!)));
}
