using System;
using System.IO;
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
        private readonly string _databasePath = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".db");
        private readonly WebApplicationFactory<Program> _factory;
        private readonly HttpClient _client;

        public ContractsTests()
        {
            _factory = new WebApplicationFactory<Program>().WithWebHostBuilder(builder =>
                builder.UseSetting("ConnectionStrings:MvcContractContext", "Data Source=" + _databasePath));
            _client = _factory.CreateClient();
        }

        public void Dispose()
        {
            _factory.Dispose();
            Microsoft.Data.Sqlite.SqliteConnection.ClearAllPools();
            File.Delete(_databasePath);
        }

        private T WithContext<T>(Func<MvcContractContext, T> use)
        {
            using var scope = _factory.Services.CreateScope();
            return use(scope.ServiceProvider.GetRequiredService<MvcContractContext>());
        }

        private async Task<string> GetPage(string url)
        {
            return WebUtility.HtmlDecode(await _client.GetStringAsync(url));
        }

        [Fact]
        public async Task IndexListsSavedContract()
        {
            WithContext(context =>
            {
                context.Contract.Add(new Contract { Supplier = "Уральский ГОК", Organisation = "ООО Биржа" });
                return context.SaveChanges();
            });

            var page = await GetPage("/");

            Assert.Contains("Уральский ГОК", page);
            Assert.Contains("ООО Биржа", page);
            Assert.Contains("/Contracts/Create", page);
        }
    }
}
