/*
 * Integration tests that drive the plug-in's admin pages over HTTP in WebApplicationFactory hosts
 * and read the stored settings back through ISettingService. Each test builds its own host through
 * Host, optionally with a WorkingLanguage setting. They cover what installing at startup stores,
 * which locale texts the configure page shows, how a save and a binding failure change the
 * settings, the licence endpoint, and the controller's static HashCode.
 */
using System.Collections.Generic;
using System.Net;
using System.Net.Http;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Mvc.Testing;
using Microsoft.Extensions.DependencyInjection;
using Nop.Plugin.Payments.VivaWallet;
using Nop.Plugin.Payments.VivaWallet.Controllers;
using Nop.Services.Configuration;
using Xunit;

namespace Nop.Plugin.Payments.VivaWallet.Tests
{
    public class AdminTests
    {
        private const string ConfigureUrl = "/Admin/PaymentVivaWallet/Configure";

        /// <summary>
        /// WorkingLanguage is passed as a host setting, and the Greek test relies on it to choose
        /// which language's texts installation writes.
        /// </summary>
        private static WebApplicationFactory<Program> Host(string workingLanguage = "en-US")
        {
            return new WebApplicationFactory<Program>().WithWebHostBuilder(b => b.UseSetting("WorkingLanguage", workingLanguage));
        }

        private static VivaWalletPaymentSettings Settings(WebApplicationFactory<Program> host)
        {
            return host.Services.GetRequiredService<ISettingService>().LoadSetting<VivaWalletPaymentSettings>();
        }

        [Fact]
        public async Task InstallAtStartSavesDefaultsAndEnglishTexts()
        {
            using var host = Host();
            var page = await host.CreateClient().GetStringAsync(ConfigureUrl);

            // Install stores the same activation code that GetTheLicense answers, and
            // MaxInstallments 0.
            Assert.Equal("0000-0000-0000", Settings(host).ActivationCode);
            Assert.Equal(0, Settings(host).MaxInstallments);
            Assert.Contains("Extra fee", page);
            Assert.Contains("Interest rate", page);
            Assert.Contains("Shared Secret", page);
            // A raw resource key on the page would mean a label had no text, so its absence shows
            // the field labels resolved.
            Assert.DoesNotContain("Plugins.Payments.VivaWallet.Fields", page);
        }

        [Fact]
        public async Task InstallGivesGreekTextsWhenTheWorkingLanguageIsGreek()
        {
            using var host = Host("el-GR");
            // Razor output encodes non-ASCII characters as numeric entities by default, so the
            // page is decoded before the Greek texts are searched for.
            var page = WebUtility.HtmlDecode(await host.CreateClient().GetStringAsync(ConfigureUrl));

            Assert.Contains("Πρόσθετο τελος", page);
            Assert.Contains("Ετιτόκιο", page);
        }

        [Fact]
        public async Task UninstallRemovesTheTextsAndInstallBringsThemBack()
        {
            using var host = Host();
            var client = host.CreateClient();

            // Uninstalling removes the locale texts, so the configure page falls back to the raw
            // resource key, and the plug-in list offers Install again until the next Install post
            // restores the English label.
            await client.PostAsync("/Admin/Plugin/Uninstall", null);
            var page = await client.GetStringAsync(ConfigureUrl);
            Assert.Contains("Plugins.Payments.VivaWallet.Fields.AdditionalFee", page);
            Assert.Contains("Install", await client.GetStringAsync("/Admin/Plugin/List"));

            await client.PostAsync("/Admin/Plugin/Install", null);
            Assert.Contains("Extra fee", await client.GetStringAsync(ConfigureUrl));
        }

        [Fact]
        public async Task ConfigurePageShowsDefaultsAndTheLicenceAnswer()
        {
            using var host = Host();
            var page = await host.CreateClient().GetStringAsync(ConfigureUrl);

            // A fresh install shows the default bank URL and the licence code, and the demo-mode
            // line is what the page shows while LicStatus.Check answers NotActive, as it does for
            // any key.
            Assert.Contains("value=\"https://www.vivapayments.com\"", page);
            Assert.Contains("value=\"0000-0000-0000\"", page);
            Assert.Contains("The Module is working on Demo Mode!!!!", page);
        }

        [Fact]
        public async Task SavingTheConfigurationKeepsEveryField()
        {
            using var host = Host();
            // Every configure field is posted, including the ids: TransactModeId 2 must come back
            // as AuthorizeAndCapture and PaymentTypeId 3 as Maestro, and the rebuilt page marks
            // option 3 selected.
            var form = new Dictionary<string, string>
            {
                ["TransactModeId"] = "2", ["PaymentTypeId"] = "3", ["AdditionalFee"] = "1.5",
                ["MerchantID"] = "5d8e2f4a-0000-4000-8000-000000000001", ["ConfirmationPwd"] = "key",
                ["ShopName"] = "4321", ["BankURL"] = "http://127.0.0.1:5100", ["SharedSecret"] = "secret",
                ["ActivationCode"] = "1111-2222-3333", ["FreeInstallmentsAfter"] = "100",
                ["MaxInstallments"] = "12", ["InterestRate"] = "2.5"
            };
            var response = await host.CreateClient().PostAsync(ConfigureUrl, new FormUrlEncodedContent(form));
            var page = await response.Content.ReadAsStringAsync();

            var settings = Settings(host);
            Assert.Equal(TransactMode.AuthorizeAndCapture, settings.TransactMode);
            Assert.Equal(PaymentType.Maestro, settings.PaymentType);
            Assert.Equal(1.5m, settings.AdditionalFee);
            Assert.Equal("5d8e2f4a-0000-4000-8000-000000000001", settings.MerchantID);
            Assert.Equal("key", settings.ConfirmationPwd);
            Assert.Equal("4321", settings.ShopName);
            Assert.Equal("http://127.0.0.1:5100", settings.BankURL);
            Assert.Equal("secret", settings.SharedSecret);
            Assert.Equal("1111-2222-3333", settings.ActivationCode);
            Assert.Equal(100m, settings.FreeInstallmentsAfter);
            Assert.Equal(12, settings.MaxInstallments);
            Assert.Equal(2.5m, settings.InterestRate);
            Assert.Contains("<option selected=\"selected\" value=\"3\">Maestro</option>", page);
            Assert.Contains("value=\"4321\"", page);
            Assert.Contains("value=\"2.5\"", page);
        }

        [Fact]
        public async Task AValueThatFailsBindingSavesNothing()
        {
            using var host = Host();
            // AdditionalFee abc cannot bind to a decimal, so nothing is saved: ShopName stays null
            // although 4321 was valid, and the page shows the stored defaults rather than the
            // posted values.
            var form = new Dictionary<string, string> { ["AdditionalFee"] = "abc", ["ShopName"] = "4321" };
            var response = await host.CreateClient().PostAsync(ConfigureUrl, new FormUrlEncodedContent(form));
            var page = await response.Content.ReadAsStringAsync();

            Assert.Null(Settings(host).ShopName);
            Assert.DoesNotContain("value=\"4321\"", page);
            Assert.Contains("value=\"https://www.vivapayments.com\"", page);
        }

        [Fact]
        public async Task GetLicenceAnswersTheLicenceClientsCodeAsAnArray()
        {
            using var host = Host();
            // The answer is a JSON array holding the one code that GetTheLicense returns.
            Assert.Equal("[\"0000-0000-0000\"]", await host.CreateClient().GetStringAsync("/Admin/PaymentVivaWallet/GetLicence"));
        }

        [Fact]
        public void HashCodeIsTheBase64OfTheSha1OfTheUtf8Bytes()
        {
            // The expected value is the Base64 form of the standard SHA-1 digest of abc.
            Assert.Equal("qZk+NkcGgWq6PiVxeFDCbJzQ2J0=", PaymentVivaWalletController.HashCode("abc"));
        }
    }
}
