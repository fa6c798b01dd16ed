using Microsoft.AspNetCore.Mvc.Testing;
using Microsoft.Data.Sqlite;
using Microsoft.Extensions.DependencyInjection;
using System.Net.Http.Json;
using System.Text.Json;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Jalronor.PeerReview.Tests
{
    /// <summary>
    /// The API as its own Program joins it. The stand-ins of stubs/ are started by test.sh, which
    /// hands over the SQLite file of the SQL Server stand-in in STANDIN_DB.
    /// </summary>
    public class Api : WebApplicationFactory<Program>
    {
        public HttpClient Http => CreateClient();

        public T Service<T>() => Services.CreateScope().ServiceProvider.GetRequiredService<T>();

        /// <summary>Puts rows that nothing in the program writes straight into the stand-in's SQLite file.</summary>
        public static void Sql(string sql, params object[] values) => Run(sql, values, command => command.ExecuteNonQuery());

        public static string Token(string email) =>
            (string)Run("SELECT Token FROM PasswordToken WHERE EmailId = $0 ORDER BY rowid DESC LIMIT 1", new object[] { email }, command => command.ExecuteScalar());

        static object Run(string sql, object[] values, Func<SqliteCommand, object> execute)
        {
            using var db = new SqliteConnection("Data Source=" + Environment.GetEnvironmentVariable("STANDIN_DB"));
            db.Open();
            using var command = db.CreateCommand();
            command.CommandText = sql;
            for (int i = 0; i < values.Length; i++)
                command.Parameters.AddWithValue("$" + i, values[i]);
            return execute(command);
        }

        public static string NewEmail() => $"user{Guid.NewGuid():N}@example.org";

        public static int NewId() => Random.Shared.Next(100000, int.MaxValue);

        /// <summary>Registers a user through api/Registration/insert and returns its id.</summary>
        public async Task<int> Register(string email, string firstName = "Ada")
        {
            var http = Http;
            var answer = await http.PostAsJsonAsync("api/Registration/insert", new
            {
                Title = "Dr", FirstName = firstName, LastName = "Example", MobileNo = "5550100", Email = email,
                AccademicDegree = "PhD", country = "91", CountryName = "India"
            });
            Assert.Equal("true", await answer.Content.ReadAsStringAsync());
            return (await http.GetFromJsonAsync<JsonElement>($"api/Registration/Get?EmailId={email}")).GetProperty("id").GetInt32();
        }

        /// <summary>A form body of names and values, as the login and password endpoints take them.</summary>
        public static FormUrlEncodedContent Form(params string[] namesAndValues) =>
            new(namesAndValues.Chunk(2).Select(pair => KeyValuePair.Create(pair[0], pair[1])));

        public static async Task<JsonElement> Json(HttpResponseMessage answer) =>
            JsonDocument.Parse(await answer.Content.ReadAsStringAsync()).RootElement;
    }

    [CollectionDefinition("api")]
    public class ApiCollection : ICollectionFixture<Api> { }
}
