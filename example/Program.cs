// Example host: does MelveDex's part, driving the plugin by one command a line from standard input.
using MelveDex.Domain;
using MelveDex.Domain.EFT;
using MelveDex.Plugin.AdyenCom.Cloud;
using System;
using System.Globalization;

var management = new EAManagement("1");
// Null until a connect command runs; a payment command before then calls a method on null, and the
// catch below prints the error.
IEFT eft = null;
string line;
while ((line = Console.ReadLine()) != null)
{
    // An empty line gives one empty word, which falls to the unknown-command arm.
    string[] words = line.Split(' ');
    // Uses the invariant culture, so amounts are written like 12.50 on any machine.
    decimal Amount(int i) => decimal.Parse(words[i], CultureInfo.InvariantCulture);
    try
    {
        Console.WriteLine(words[0] switch
        {
            "set" => Set(words[1], words.Length > 2 ? words[2] : ""),
            "validate" => management.ValidateSettings(),
            "connect" => Connect(),
            "pay" => await ((IPED)eft).PayAsync(Amount(1), words[2]),
            "payraw" => await ((IPED)eft).PayRawAsync(Amount(1), words[2]),
            "preauth" => await ((IPreAuth)eft).PreAuthAsync(Amount(1), words[2], words.Length > 3 ? words[3] : null),
            "update" => await ((IUpdatePreAuth)eft).UpdatePreAuthAsync(words[1], Amount(2), words[3]),
            "capture" => await ((IPreAuth)eft).CapturePreAuthAsync(words[1], Amount(2), words[3]),
            "cancel" => await ((ICancelPreAuth)eft).CancelPreAuthAsync(words[1]),
            _ => "Unknown command: " + words[0]
        });
    }
    catch (Exception e)
    {
        // A missing word, an unparsable amount or an interface the EFT lacks lands here, and the
        // loop goes on to the next line.
        Console.WriteLine(e.Message);
    }
}

object Set(string name, string value)
{
    // An unknown name makes Enum.Parse throw, and the match is case-sensitive.
    management.GetSettings().SetValue(Enum.Parse<SettingType>(name), value);
    return "OK";
}

object Connect()
{
    management.Initialize();
    eft = management.GetEFT();
    return ((IPayFeatureFlag)eft).IsTokenEFT;
}
