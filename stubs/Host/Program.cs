// Stands in for the phone: starts the app headless and drives it with commands read from stdin,
// printing the visible screen as text after each (see README.md beside this file).
using System.Globalization;
using Microsoft.Maui.Devices.Sensors;
using Caldelor.Host;

var inv = CultureInfo.InvariantCulture;
var options = new PhoneOptions();
for (var i = 0; i < args.Length; i++)
{
    switch (args[i])
    {
        case "--data": options.DataFolder = args[++i]; break;
        case "--mic": options.MicWav = Path.GetFullPath(args[++i]); break;
        case "--remote-config": options.RemoteConfigJson = Path.GetFullPath(args[++i]); break;
        case "--deny-permissions": options.DenyPermissions = true; break;
        case "--location":
            var latLon = args[++i].Split(',');
            options.Location = new Location(double.Parse(latLon[0], inv), double.Parse(latLon[1], inv));
            break;
        default:
            Console.Error.WriteLine("usage: Host [--data <folder>] [--mic <wav>] [--location lat,lon] [--remote-config <json>] [--deny-permissions]");
            return 2;
    }
}

var phone = Phone.Install(options);
await phone.Start();
await Show();

while (Console.ReadLine() is { } line)
{
    line = line.Trim();
    if (line.Length == 0 || line.StartsWith('#')) continue;
    var space = line.IndexOf(' ');
    var (verb, rest) = space < 0 ? (line, "") : (line[..space], line[(space + 1)..].Trim());
    Console.WriteLine($"> {line}");
    try
    {
        switch (verb)
        {
            case "tap": Console.WriteLine(await phone.Ui.Invoke(() => Screen.Tap(phone.Window!, rest))); break;
            case "check": Console.WriteLine(await phone.Ui.Invoke(() => Screen.Check(phone.Window!, rest))); break;
            case "type":
                var eq = rest.IndexOf('=');
                if (eq < 0) throw new FormatException("type <entry> = <value>");
                Console.WriteLine(await phone.Ui.Invoke(() => Screen.Type(phone.Window!, rest[..eq].Trim(), rest[(eq + 1)..].Trim())));
                break;
            case "wait": await Task.Delay(TimeSpan.FromSeconds(double.Parse(rest, inv))); break;
            case "back":
                if (!await phone.Back()) Console.WriteLine("(back not handled: the phone would leave the app)");
                break;
            case "pause": await phone.Pause(); break;
            case "resume": await phone.Resume(); break;
            case "push":
                var bar = rest.Split('|', 2);
                await phone.Push(bar[0].Trim(), bar.Length > 1 ? bar[1].Trim() : "");
                break;
            case "online": await phone.Connectivity.SetOnline(true); break;
            case "offline": await phone.Connectivity.SetOnline(false); break;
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
    // What a tap set going (navigation, bindings) gets a moment to land before the screen is read.
    await Task.Delay(200);
    Console.WriteLine(await phone.Ui.Invoke(() => Screen.Render(phone.Window!)));
}
