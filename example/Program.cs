// Example host: does MelveDex's part, driving the plugin by one command a line from standard input.
using MelveDex.Domain;
using MelveDex.Domain.EFT;
using MelveDex.Plugin.AdyenCom.Cloud;
using System;
using System.Globalization;

var management = new EAManagement("1");
IEFT eft = null;
string line;
while ((line = Console.ReadLine()) != null)
{
    string[] a = line.Split(' ');
    decimal Amount(int i) => decimal.Parse(a[i], CultureInfo.InvariantCulture);
    try
    {
        Console.WriteLine(a[0] switch
        {
            "set" => Set(a[1], a.Length > 2 ? a[2] : ""),
            "validate" => management.ValidateSettings(),
            "connect" => Connect(),
            "pay" => await ((IPED)eft).PayAsync(Amount(1), a[2]),
            "payraw" => await ((IPED)eft).PayRawAsync(Amount(1), a[2]),
            "preauth" => await ((IPreAuth)eft).PreAuthAsync(Amount(1), a[2], a.Length > 3 ? a[3] : null),
            "update" => await ((IUpdatePreAuth)eft).UpdatePreAuthAsync(a[1], Amount(2), a[3]),
            "capture" => await ((IPreAuth)eft).CapturePreAuthAsync(a[1], Amount(2), a[3]),
            "cancel" => await ((ICancelPreAuth)eft).CancelPreAuthAsync(a[1]),
            _ => "Unknown command: " + a[0]
        });
    }
    catch (Exception e)
    {
        Console.WriteLine(e.Message);
    }
}

object Set(string name, string value)
{
    management.GetSettings().SetValue(Enum.Parse<SettingType>(name), value);
    return "OK";
}

object Connect()
{
    management.Initialize();
    eft = management.GetEFT();
    return ((IPayFeatureFlag)eft).IsTokenEFT;
}
