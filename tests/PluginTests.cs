using MelveDex.Domain;
using MelveDex.Domain.EFT;
using MelveDex.Domain.ExternalAccessoryManagement;
using MelveDex.Plugin.AdyenCom.Cloud;
using System.Threading.Tasks;
using Xunit;

public class PluginTests
{
    /// <summary>
    /// Sixteen digits: the reference form the stub hands out and that its Modify accepts as an
    /// original reference.
    /// </summary>
    private const string Psp = "^[0-9]{16}$";

    private static EAManagement Management()
    {
        var management = new EAManagement("t");
        // ApiKey and MerchantId are the two settings that InitializeChecksSettings shows
        // Initialize demanding.
        management.GetSettings().SetValue(SettingType.ApiKey, "k1");
        management.GetSettings().SetValue(SettingType.MerchantId, "ShopA");
        return management;
    }

    private static EFT Connected()
    {
        EAManagement management = Management();
        management.Initialize();
        return (EFT)management.GetEFT();
    }

    [Fact]
    public void SettingsHaveDefaultsAndRefuseBadValues()
    {
        ISettingsService settings = new EAManagement("t").GetSettings();
        Assert.Equal("https://terminal-api-test.adyen.com/sync", settings.GetValueString(SettingType.TerminalAPIEndpoint));
        Assert.Equal("", settings.GetValueString(SettingType.MerchantId));
        Assert.Equal("", settings.GetValueString(SettingType.POIID));
        // Messages are compared exactly, so any change to the validators' wording must be made
        // here too.
        Assert.Equal("API Key must be set.", Assert.Throws<EAException>(() => settings.SetValue(SettingType.ApiKey, "")).Message);
        Assert.Equal("Value ID must be set.", Assert.Throws<EAException>(() => settings.SetValue(SettingType.MerchantId, "")).Message);
        Assert.Throws<EAException>(() => settings.SetValue(SettingType.Description, "x"));
        Assert.Throws<EAException>(() => settings.SetValue(SettingType.PluginModificationEndpoint, "not a url"));
    }

    [Fact]
    public void ValidateSettingsNeedsApiKey()
    {
        Assert.True(Management().ValidateSettings());
        Assert.Equal("API key is missing", Assert.Throws<EAException>(() => new EAManagement("t").ValidateSettings()).Message);
    }

    [Fact]
    public void InitializeChecksSettings()
    {
        var management = new EAManagement("t");
        Assert.StartsWith("API key is missing", Assert.Throws<EAException>(management.Initialize).Message);
        management.GetSettings().SetValue(SettingType.ApiKey, "k1");
        Assert.StartsWith("Merchant ID is missing", Assert.Throws<EAException>(management.Initialize).Message);
        // Reassigns management to a fresh valid one so the earlier failures don't carry over.
        ISettingsService settings = (management = Management()).GetSettings();
        settings.SetValue(SettingType.PluginModificationEndpoint, "https://pal-live.adyen.com");
        settings.SetValue(SettingType.MerchantAccount, "");
        // A live modification endpoint with an empty MerchantAccount is refused; setting
        // "1234-Shop" lets Initialize pass.
        Assert.StartsWith("Live endpoint", Assert.Throws<EAException>(management.Initialize).Message);
        settings.SetValue(SettingType.MerchantAccount, "1234-Shop");
        management.Initialize();
    }

    [Fact]
    public async Task PayOnTerminal()
    {
        EFT eft = Connected();
        Assert.True(eft.IsTokenEFT);
        Assert.Matches(Psp, await eft.PayAsync(12.5m, "EUR"));
        // The stub refuses amounts of 0 or less, so PayAsync surfaces its "Refusal" as the
        // message.
        Assert.Equal("Refusal", (await Assert.ThrowsAsync<EFTException>(() => eft.PayAsync(0, "EUR"))).Message);
        // The raw answer is JSON text, so the stub's "ok" arrives with its quotes.
        Assert.Equal("\"ok\"", await eft.PayRawAsync(3, "EUR"));
    }

    [Fact]
    public async Task PreAuthLife()
    {
        EFT eft = Connected();
        string reference = await eft.PreAuthAsync(100, "EUR", "tok-1");
        Assert.Matches(Psp, await eft.UpdatePreAuthAsync(reference, 120, "EUR"));
        Assert.Matches(Psp, await eft.CapturePreAuthAsync(reference, 120, "EUR"));
        Assert.Matches(Psp, await eft.CancelPreAuthAsync(await eft.PreAuthAsync(40, "EUR", "tok-2")));
        await Assert.ThrowsAsync<EFTException>(() => eft.PreAuthAsync(40, "EUR", null));
        var log = new System.IO.StringWriter();
        // Captures standard error, where the log lines carrying each request's JSON go; the
        // asserts below read the amounts sent from it.
        System.Console.SetError(log);
        await eft.PreAuthAsync(1500, "JPY", "tok-3");
        await eft.CapturePreAuthAsync(reference, 1.0005m, "KWD");
        // JPY has no minor unit, so 1500 stays 1500; KWD is ×1000, so 1000.5 rounds away from zero
        // to 1001.
        Assert.Contains("\"JPY\",\"Value\":1500}", log.ToString());
        Assert.Contains("\"KWD\",\"Value\":1001}", log.ToString());
    }

    [Fact]
    public async Task FailuresBecomeEFTExceptions()
    {
        // "NOPE" fails the stub's 16-digit check; its InvalidOperationException must reach the
        // caller as an EFTException.
        await Assert.ThrowsAsync<EFTException>(() => Connected().CancelPreAuthAsync("NOPE"));
        var dal = new DAL();
        dal.InitializeConnection(Management().GetSettings());
        // A plain object is no known modification request, so the DAL must refuse it with
        // OperationError.
        EFTException e = await Assert.ThrowsAsync<EFTException>(() => dal.ProcessModificationRequestAsync(new object()));
        Assert.Equal(EFTException.EFTErrorCode.OperationError, e.ErrorCode);
        Assert.Equal("Could not parse the request", e.Message);
    }
}
