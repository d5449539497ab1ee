/*
 * Runs the whole application in memory through WebApplicationFactory and drives the contract pages
 * over HTTP. Results are checked both in the returned HTML and directly in the database. Each test
 * gets its own SQLite file by overriding the connection string, so tests share no data. Helpers
 * seed a contract, build the Create form and post status changes. WithContext opens a fresh scope
 * whenever the database must be read or written outside a request.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Threading.Tasks;
using birzha_contracts.Models;
using Microsoft.AspNetCore.Mvc.Testing;
using Microsoft.Extensions.DependencyInjection;
using Xunit;

namespace birzha_contracts.Tests
{
    /// <summary>
    /// Each test starts the program itself on a fresh temporary SQLite file.
    /// </summary>
    public class ContractsTests : IDisposable
    {
        /// <summary>
        /// A new GUID is made per class instance, and xUnit creates one instance per test, so every
        /// test starts on an empty database.
        /// </summary>
        private readonly string _databasePath = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".db");
        private readonly WebApplicationFactory<Program> _factory;
        private readonly HttpClient _client;

        public ContractsTests()
        {
            // The setting replaces the configured connection string before Program runs, so
            // EnsureCreated builds the schema in this temporary file.
            _factory = new WebApplicationFactory<Program>().WithWebHostBuilder(builder =>
                builder.UseSetting("ConnectionStrings:MvcContractContext", "Data Source=" + _databasePath));
            // Redirects are not followed, so tests can assert the 302 that successful posts
            // return.
            _client = _factory.CreateClient(new WebApplicationFactoryClientOptions { AllowAutoRedirect = false });
        }

        public void Dispose()
        {
            _factory.Dispose();
            // Pooled SQLite connections keep the file open; clearing the pools first lets the
            // delete succeed.
            Microsoft.Data.Sqlite.SqliteConnection.ClearAllPools();
            File.Delete(_databasePath);
        }

        private T WithContext<T>(Func<MvcContractContext, T> use)
        {
            // Each call uses a fresh scope and context, so reads see what requests committed
            // rather than entities cached by an earlier context.
            using var scope = _factory.Services.CreateScope();
            return use(scope.ServiceProvider.GetRequiredService<MvcContractContext>());
        }

        private async Task<string> GetPage(string url)
        {
            // Razor encodes non-ASCII text as character references, so the page is decoded before
            // it is searched for Cyrillic strings.
            return WebUtility.HtmlDecode(await _client.GetStringAsync(url));
        }

        private Task<HttpResponseMessage> Post(string url, Dictionary<string, string> form)
        {
            return _client.PostAsync(url, new FormUrlEncodedContent(form));
        }

        private int SavedContract()
        {
            return WithContext(context =>
            {
                var contract = new Contract { Supplier = "Уральский ГОК", Organisation = "ООО Биржа" };
                context.Contract.Add(contract);
                context.SaveChanges();
                // The id is filled in by SaveChanges and is the value the Details, Edit and Delete
                // routes expect.
                return contract.Id;
            });
        }

        /// <summary>
        /// Every field as the Create form posts it, CreatingData empty.
        /// </summary>
        private static Dictionary<string, string> CreateForm() => new Dictionary<string, string>
        {
            ["CreatingData"] = "",
            ["Category"] = "4",
            ["Country"] = "2",
            ["Supplier"] = "Кузбассразрезуголь",
            ["Organisation"] = "ООО Биржа",
            ["Volume"] = "5000",
            ["MeasureForVolume"] = "0",
            ["TonnageTolerance"] = "5",
            ["DeliveryForm"] = "4",
            ["WhoPayDelivery"] = "1",
            ["PriceOfTonne"] = "120",
            ["CurrencyForPrice"] = "0",
            ["PaymentForms"] = "1",
            ["Prepayment"] = "0",
            ["PaymentOnLoadingDocuments"] = "1",
            ["PaymentAfterReceiving"] = "2",
            ["DateOfSigningContract"] = "2026-12-20",
            ["PenaltyForOnceLate"] = "1",
            ["PenaltyForMonthLate"] = "3",
            ["PlaceOfSigningContract"] = "Москва",
            ["MonthBegginingEnding"] = "1",
            ["DeliveryStart"] = "2027-01-10T00:00",
            ["DeliveryEnd"] = "2027-02-10T00:00",
            ["ContractStatus"] = "0",
        };

        /// <summary>
        /// An empty resolutionId binds to null on the server and creates a resolution; a real id
        /// updates that row.
        /// </summary>
        private Task<HttpResponseMessage> SetStatus(int id, string resolutionId, string label)
        {
            return Post("/Contracts/Edit", new Dictionary<string, string>
            {
                ["id"] = id.ToString(),
                ["ContractResolution.Id"] = resolutionId,
                ["Resolution"] = label,
            });
        }

        [Fact]
        public async Task IndexListsSavedContract()
        {
            SavedContract();

            var page = await GetPage("/");

            Assert.Contains("Уральский ГОК", page);
            Assert.Contains("ООО Биржа", page);
            Assert.Contains("/Contracts/Create", page);
        }

        [Fact]
        public async Task CreateSavesContractWithServerTime()
        {
            var before = DateTime.Now;
            var response = await Post("/Contracts/Create", CreateForm());

            Assert.Equal(HttpStatusCode.Redirect, response.StatusCode);
            // Single also proves that exactly one contract was saved. The posted numbers map to
            // enum members, e.g. Category 4 to Coking_Coal and PaymentAfterReceiving 2 to
            // Payment._100.
            var contract = WithContext(context => context.Contract.Single());
            Assert.InRange(contract.CreatingData, before, DateTime.Now);
            Assert.Equal(Contract.Categories.Coking_Coal, contract.Category);
            Assert.Equal(Contract.Payment._100, contract.PaymentAfterReceiving);
            Assert.Equal(new DateTime(2027, 1, 10), contract.DeliveryStart);
            Assert.Contains("Кузбассразрезуголь", await GetPage("/"));
        }

        [Fact]
        public async Task CreateWithEmptyFieldReturnsFormAndSavesNothing()
        {
            var form = CreateForm();
            // An empty DeliveryStart cannot bind, so the model is invalid and Create re-renders
            // its form with 200 instead of redirecting.
            form["DeliveryStart"] = "";
            var response = await Post("/Contracts/Create", form);

            Assert.Equal(HttpStatusCode.OK, response.StatusCode);
            Assert.Contains("action=\"/Contracts/Create\"", await response.Content.ReadAsStringAsync());
            Assert.Equal(0, WithContext(context => context.Contract.Count()));
        }

        [Fact]
        public async Task UnknownContractIsNotFound()
        {
            // Id 42 does not exist in the fresh database, so both GET pages return 404.
            Assert.Equal(HttpStatusCode.NotFound, (await _client.GetAsync("/Contracts/Details/42")).StatusCode);
            Assert.Equal(HttpStatusCode.NotFound, (await _client.GetAsync("/Contracts/Delete/42")).StatusCode);
        }

        [Fact]
        public async Task StatusChangesUpdateTheOneResolution()
        {
            var id = SavedContract();
            await SetStatus(id, "", "На подписании");
            // The first call created the row. Its id is then posted back, the way the hidden field
            // on the Details page does it.
            var resolutionId = WithContext(context => context.ContractResolution.Single().Id);
            var response = await SetStatus(id, resolutionId.ToString(), "Завершено");

            Assert.Equal(HttpStatusCode.Redirect, response.StatusCode);
            // Single fails if the second post added a row instead of updating one. The last label,
            // at position 4, must read back as Resolutions.Finished.
            var resolution = WithContext(context => context.ContractResolution.Single());
            Assert.Equal(id, resolution.ContractId);
            Assert.Equal(Resolutions.Finished, resolution.Resolution);
            var page = await GetPage("/Contracts/Details/" + id);
            Assert.Contains("<option selected=\"selected\">Завершено</option>", page);
            Assert.Contains($"name=\"ContractResolution.Id\" value=\"{resolutionId}\"", page);
        }

        [Fact]
        public async Task UnknownStatusLabelIsBadRequest()
        {
            var id = SavedContract();
            // This label is not in the controller's list, so the request fails with 400 and no
            // resolution row is created.
            var response = await SetStatus(id, "", "Готово");

            Assert.Equal(HttpStatusCode.BadRequest, response.StatusCode);
            Assert.Equal(0, WithContext(context => context.ContractResolution.Count()));
        }

        [Fact]
        public async Task DeleteRemovesContractAndResolution()
        {
            var id = SavedContract();
            await SetStatus(id, "", "Остановлено");
            var response = await Post("/Contracts/Delete/" + id, new Dictionary<string, string> { ["Id"] = id.ToString() });

            Assert.Equal(HttpStatusCode.Redirect, response.StatusCode);
            // The sum is zero only if deleting the contract also removed its resolution row.
            Assert.Equal(0, WithContext(context => context.Contract.Count() + context.ContractResolution.Count()));
        }
    }
}
